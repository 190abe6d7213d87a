using System.Globalization;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// Raised when the localization service's current culture changes.
    /// </summary>
    public class CultureChangedEvent : EventBase
    {
        public CultureInfo CurrentCulture { get; }

        public CultureChangedEvent(CultureInfo currentCulture)
        {
            CurrentCulture = currentCulture;
        }
    }
}
