/*
 * Tracks which start configuration is current and announces it with
 * CurrentStartConfigurationChangedEvent. The event fires both when a different configuration is
 * chosen and when the current one is edited. The service starts on the first configuration; if the
 * current one is removed from the collection, it falls back to the first one left.
 */
using DRAVOLIA.ControlSystem.Core.Event;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;

namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig
{
	[Export(typeof(ICurrentStartConfigurationService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CurrentStartConfigurationService : ICurrentStartConfigurationService
	{
		public StartConfiguration Current
		{
			get => current;
			set
			{
				// Assigning the current value again fires no event.
				if(value == current)
					return;

				current = value;
				FireChangedEvent();
			}
		}

		private readonly IStartConfigurationService startConfigService;
		private readonly IEventDispatcher eventDispatcher;

		private StartConfiguration current;

		[ImportingConstructor]
		public CurrentStartConfigurationService(IStartConfigurationService startConfigService, IEventDispatcher eventDispatcher)
		{
			this.startConfigService = startConfigService;
			this.eventDispatcher = eventDispatcher;

			// First() requires at least one configuration; StartConfigurationService creates
			// defaults when the store is empty.
			Current = startConfigService.Configurations.First();
			startConfigService.ConfigurationChanged += StartConfigService_ConfigurationChanged;
			((INotifyCollectionChanged)startConfigService.Configurations).CollectionChanged += CurrentStartConfiguration_CollectionChanged;
		}

		private void CurrentStartConfiguration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only removals of the current configuration matter here; if none remain,
			// FirstOrDefault sets Current to null.
			StartConfiguration deleted = e.OldItems?.Cast<StartConfiguration>().SingleOrDefault(c => c == Current);
			if(deleted != null)
				Current = startConfigService.Configurations.FirstOrDefault();
		}

		private void StartConfigService_ConfigurationChanged(object sender, StartConfiguration e)
		{
			// Edits to configurations other than the current one are not announced.
			if(e == Current)
				FireChangedEvent();
		}

		private void FireChangedEvent()
		{
			eventDispatcher.DispatchEvent(new CurrentStartConfigurationChangedEvent(current));
		}
	}
}
