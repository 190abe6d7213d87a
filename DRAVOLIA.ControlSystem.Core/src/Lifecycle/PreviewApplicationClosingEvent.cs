using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    /// <summary>
    /// Dispatched before the application closes; a listener calls Cancel to keep it open.
    /// </summary>
    public class PreviewApplicationClosingEvent : EventBase {
        public bool CancelRequested { get; private set; }

        public void Cancel() {
            CancelRequested = true;
        }
    }
}
