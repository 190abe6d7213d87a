/*
 * Contract for a configuration view that receives the CNC program and a call before saving.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.GUI.WPF;
using DRAVOLIA.ControlSystem.GUI.WPF.View;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration
{
    public interface ICncConfiguration
    {
        void SetCurrentCncProgram(CncProgram program);

        void PreSave();
    }
}
