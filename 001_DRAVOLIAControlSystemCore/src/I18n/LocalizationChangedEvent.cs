using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.I18n
{
    /// <summary>
    /// Raised when localized texts change, so that shown texts are looked up again.
    /// </summary>
    public class LocalizationChangedEvent : EventBase
    {
    }
}
