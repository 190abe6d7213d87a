/*
 * Keeps the saved start configurations, gives each one an Index and saves edits automatically. An
 * empty store gets three default configurations; otherwise new indexes continue after the highest
 * stored one. Deleting a configuration reindexes the rest from 0, and edits are passed on through
 * ConfigurationChanged.
 */
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.Util;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig
{
	[Export(typeof(IStartConfigurationService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class StartConfigurationService : EntityService<StartConfiguration>, IStartConfigurationService
	{
		public ReadOnlyObservableCollection<StartConfiguration> Configurations => Entities;

		public event EventHandler<StartConfiguration> ConfigurationChanged;

		private const int DEFAULT_CONFIG_COUNT = 3;

		private int lastConfigIndex = 0;

		[ImportingConstructor]
		internal StartConfigurationService(IDatabaseService databaseService) : base(databaseService)
		{
			// Entity edits go to UpdateEntity and are then raised as ConfigurationChanged, which
			// CurrentStartConfigurationService listens to.
			this.changeTracker = new AutoSaveEntityHandler<StartConfiguration>(Entities, UpdateEntity);
			changeTracker.EntityChanged += (sender, config) => ConfigurationChanged.InvokeSafe(this, config);
			LoadConfigurations();
		}

		private void LoadConfigurations()
		{
			if(Configurations.IsEmpty())
			{
				LoopUtil.UpTo(0, DEFAULT_CONFIG_COUNT).Do(i => AddConfiguration(new StartConfiguration()));
			}
			else
				lastConfigIndex = Configurations.Max(c => c.Index) + 1;
		}

		public void DeleteConfiguration(StartConfiguration startConfig)
		{
			// The last configuration cannot be deleted, so the current selection has one to fall
			// back on.
			if(Entities.Count == 1)
				throw new InvalidOperationException("Cannot delete last configuration!");

			int index = Entities.IndexOf(startConfig);
			// A configuration not in the list is ignored.
			if(index < 0)
				return;

			DeleteEntity(startConfig);

			ReindexConfigurations();
		}

		private void ReindexConfigurations()
		{
			lastConfigIndex = 0;
			// For example, deleting index 1 from 0, 1, 2 leaves 0, 1, and the next configuration
			// added gets index 2.
			Configurations.ForEach(c => c.Index = lastConfigIndex++);
		}

		public void AddConfiguration(StartConfiguration startConfiguration)
		{
			startConfiguration.Index = lastConfigIndex++;
			AddEntity(startConfiguration);
		}
	}
}
