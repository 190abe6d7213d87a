using System.Globalization;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// Carries the culture the localization service has switched to.
    /// </summary>
    public class CultureChangedEvent : EventBase
    {
        public CultureInfo CurrentCulture { get; }

        public CultureChangedEvent(CultureInfo currentCulture)
        {
            CurrentCulture = currentCulture;
        }
    }

    /// <summary>
    /// Localized texts may have changed: the culture switched or dictionaries came or went.
    /// </summary>
    public class LocalizationChangedEvent : EventBase
    {
    }
}
