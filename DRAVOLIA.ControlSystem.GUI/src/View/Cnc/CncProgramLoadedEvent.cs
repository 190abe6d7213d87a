/*
 * Declares an empty event type that CncLoadManager dispatches after a program load.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    public class CncProgramLoadedEvent : EventBase
    {
    }
}
