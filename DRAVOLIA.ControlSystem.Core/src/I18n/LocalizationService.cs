/*
 * Resolves localization keys against the imported dictionaries, for a given culture or else the
 * current one, taking the first non-null answer in rising Priority order. Setting a new current
 * culture dispatches a culture-changed event, then a localization-changed event. Each time the
 * container supplies dictionaries, their cultures are added to AvailableCultures and a
 * localization-changed event follows, so listeners can look up their texts again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// Answers from the exported LocalizationDictionary parts, the lowest priority first, for the
    /// current culture, which starts as the mainCulture setting.
    /// </summary>
    [Export(typeof(ILocalizationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LocalizationService : ILocalizationService, IPartImportsSatisfiedNotification
    {
        private readonly IEventDispatcher eventDispatcher;
        /// <summary>
        /// Read from the setting once, when the shared instance is created; later changes go only
        /// through CurrentCulture.
        /// </summary>
        private CultureInfo currentCulture = new CultureInfo(Settings.Default.mainCulture);

        /// <summary>
        /// AllowRecomposition lets the container replace this sequence when modules add
        /// dictionaries later; until the first import it is empty, so Localize returns null.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<LocalizationDictionary> dictionaries = Enumerable.Empty<LocalizationDictionary>();

        public ObservableCollection<CultureInfo> AvailableCultures { get; } = new ObservableCollection<CultureInfo>();

        [ImportingConstructor]
        public LocalizationService(IEventDispatcher eventDispatcher)
        {
            this.eventDispatcher = eventDispatcher;
        }

        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                // Setting the culture already in use dispatches no event, so listeners don't
                // reload for nothing.
                if (Equals(currentCulture, value))
                    return;

                currentCulture = value;
                eventDispatcher.DispatchEvent(new CultureChangedEvent(value));
                eventDispatcher.DispatchEvent(new LocalizationChangedEvent());
            }
        }

        public object Localize(string key, CultureInfo culture = null)
        {
            // The ordering is redone on each call, and dictionaries after the first hit are never
            // asked. Example: with priorities 0 and 10, if the priority 0 dictionary gives null
            // for the key, the priority 10 value is returned; if neither has it, the result is
            // null.
            return dictionaries.OrderBy(d => d.Priority).Select(d => d.GetObject(key, culture ?? CurrentCulture)).FirstOrDefault(o => o != null);
        }

        public bool HasLocalization(string key)
        {
            // Checks the current culture only.
            return Localize(key) != null;
        }

        /// <summary>
        /// Runs again whenever modules bring their dictionaries.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Only cultures not yet listed are added, so repeated imports add no duplicates;
            // cultures of dictionaries that go away stay listed.
            dictionaries.SelectMany(d => d.AvailableCultures).Distinct().Where(c => !AvailableCultures.Contains(c)).ToList().ForEach(AvailableCultures.Add);
            eventDispatcher.DispatchEvent(new LocalizationChangedEvent());
        }
    }

    /// <summary>
    /// The application's own messages, the descriptions of its settings among them.
    /// </summary>
    public class CoreLocalizationDictionaryExport
    {
        [Export]
        public LocalizationDictionary Messages => new LocalizationDictionary.Builder(Properties.Messages.ResourceManager)
        {
            AvailableCultures = new[] { new CultureInfo("en") },
        }.Build();
    }
}
