using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// A source of localized texts for the localization service: a resource manager, the cultures
    /// it offers and its priority among the exported dictionaries.
    /// </summary>
    public class LocalizationDictionary
    {
        public ResourceManager ResourceManager { get; }

        public IReadOnlyList<CultureInfo> AvailableCultures { get; }

        public int Priority { get; }

        private LocalizationDictionary(ResourceManager resourceManager, IReadOnlyList<CultureInfo> availableCultures, int priority)
        {
            ResourceManager = resourceManager;
            AvailableCultures = availableCultures;
            Priority = priority;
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

            public LocalizationDictionary Build() => new LocalizationDictionary(resourceManager, AvailableCultures, Priority);
        }
    }
}
