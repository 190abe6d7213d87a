/*
 * Resolves GUI text keys through the core localization service and relays culture changes from the
 * event dispatcher to WPF listeners. The static Instance picks DesignLocalizationProvider when
 * running in a designer, or else the container's exported LocalizationProvider, and caches
 * whichever it gets. Change handlers are attached through WeakEventManager, so subscribing here
 * does not keep a listener alive.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.GUI.Properties;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.Localization
{
    [Export]
    public class LocalizationProvider : ILocalizationProvider
    {
        protected static ILocalizationProvider instance;

        public static ILocalizationProvider Instance
        {
            get
            {
                if(instance == null)
                {
                    // The new DependencyObject exists only as the argument the designer-mode check
                    // needs.
                    if(DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
                    {
                        instance = new DesignLocalizationProvider();
                    }
                    else
                    {
                        instance = ContainerService.GetExportedValue<LocalizationProvider>();
                    }
                }

                return instance;
            }
        }

        private readonly ILocalizationService localizationService;
        private DelegateEventListener<LocalizationChangedEvent> cultureChangedEventListener;

        public event EventHandler<EventArgs> LocalizationChanged;

        [ImportingConstructor]
        public LocalizationProvider(ILocalizationService localizationService, 
            IEventDispatcher eventDispatcher)
        {
            this.localizationService = localizationService;
            ContainerService.SatisfyImportsOnce(this);

            // Kept in a field for the provider's lifetime; every LocalizationChangedEvent from the
            // dispatcher raises LocalizationChanged.
            cultureChangedEventListener = new DelegateEventListener<LocalizationChangedEvent>(
                eventDispatcher,
                ev => OnLocalizationChanged());
        }

        protected void OnLocalizationChanged()
        {
            LocalizationChanged.InvokeSafe(this, EventArgs.Empty);
        }
        
        public object GetLocalizedObject(string key)
        {
            // A null from the service becomes a visible marker, so a missing key "Save" shows as
            // KEY_NOT_FOUND[Save] rather than an empty label.
            return localizationService.Localize(key, null) ?? String.Format("KEY_NOT_FOUND[{0}]", key);
        }

        public void AddChangedHandler(EventHandler<EventArgs> handler)
        {
            // The event is named by string, so renaming LocalizationChanged breaks this
            // subscription only at run time.
            System.Windows.WeakEventManager<LocalizationProvider, EventArgs>.AddHandler(this, "LocalizationChanged", handler);
        }
    }
}
