using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// Localized resources exported for the localization service: the cultures they offer and the
    /// priority they are asked in, the lowest first.
    /// </summary>
    public class LocalizationDictionary
    {
        private readonly ResourceManager resourceManager;
        public IReadOnlyList<CultureInfo> AvailableCultures { get; }
        public int Priority { get; }

        private LocalizationDictionary(ResourceManager resourceManager, IReadOnlyList<CultureInfo> availableCultures, int priority)
        {
            this.resourceManager = resourceManager;
            AvailableCultures = availableCultures;
            Priority = priority;
        }

        /// <summary>
        /// Null when the resources hold no such key.
        /// </summary>
        public object GetObject(string key, CultureInfo culture)
        {
            return resourceManager.GetObject(key, culture);
        }

        public class Builder
        {
            private readonly ResourceManager resourceManager;

            public CultureInfo[] AvailableCultures { get; set; } = new CultureInfo[0];
            public int Priority { get; set; }

            public Builder(ResourceManager resourceManager)
            {
                this.resourceManager = resourceManager;
            }

            public LocalizationDictionary Build()
            {
                return new LocalizationDictionary(resourceManager, AvailableCultures, Priority);
            }
        }
    }
}
