/*
 * Keeps CurrentLanguage and the localization service's culture in step in both directions. Writing
 * the property pushes the culture to the service. A CultureChangedEvent from the event dispatcher
 * writes the event's culture back into the property, which raises the notifications that bindings
 * see.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Localization
{
    [Export]
    public class ApplicationLanguageViewModel : NotifyStorage
    {
        private readonly ILocalizationService localizationService;

        private readonly DelegateEventListener<CultureChangedEvent> eventListener;

        public CultureInfo CurrentLanguage
        {
            get { return Get<CultureInfo>(); }
            // Only a Set that returns true forwards the culture to the service. An event that
            // carries back a culture the property already holds therefore depends on that result
            // not to push it again.
            set { if (Set(value)) localizationService.CurrentCulture = value; }
        }

        [ImportingConstructor]
        public ApplicationLanguageViewModel(ILocalizationService localizationService, IEventDispatcher eventDispatcher)
        {
            this.localizationService = localizationService;
            // This runs before the listener exists, so changes made during construction are not
            // received here.
            CurrentLanguage = localizationService.CurrentCulture;
            // The listener is held in a field for the view model's whole lifetime.
            eventListener = new DelegateEventListener<CultureChangedEvent>(eventDispatcher, CultureChanged);
        }

        private void CultureChanged(CultureChangedEvent ev)
        {
            CurrentLanguage = ev.CurrentCulture;
        }
    }
}
