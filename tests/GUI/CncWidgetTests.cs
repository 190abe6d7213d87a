/*
 * Drives the CNC widget view model only through dispatcher events and checks which buttons it
 * enables and which commands it sends. Events walk the machine through idle, program loaded,
 * running, paused and manual, and after each step the test asserts the widget's enabled flags.
 * Commands the widget raises are captured by a listener on the same dispatcher. The last assertion
 * expects start, pause, then continue, so the second Start, pressed while paused, must come out as
 * a continue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using DRAVOLIA.ControlSystem.GUI.View.Cnc;
using DRAVOLIA.Tests.Core;
using Xunit;

namespace DRAVOLIA.Tests.GUI
{
    public class CncWidgetTests
    {
        [Fact]
        public void ButtonsFollowTheMachineAndStartContinuesAPausedProgram()
        {
            // The widget is composed over the same core container, so events sent through this
            // dispatcher reach it.
            var dispatcher = CoreContainer.Container.GetExportedValue<IEventDispatcher>();
            var widget = GuiParts.Compose(typeof(CncWidgetViewModel)).GetExportedValue<CncWidgetViewModel>();
            var commands = new List<MachineCommand>();
            var listener = new DelegateEventListener<MachineCommandEvent>(dispatcher, e => commands.Add(e.Command));
            // The Guid keeps the temporary program file name unique between runs.
            var path = Path.Combine(Path.GetTempPath(), "DRAVOLIA.Tests." + Guid.NewGuid() + ".cnc");
            File.WriteAllText(path, "N1 G00 X0 Y0\nN2 G01 X100 Y0\n");
            var program = CoreContainer.Container.GetExportedValue<ICncLoader>().LoadCncProgram(path, "Cnc886");

            dispatcher.DispatchEvent(new MachineStateChangedEvent(MachineState.Idle));
            // Idle with no program loaded does not yet enable Start.
            Assert.False(widget.StartEnabled);
            dispatcher.DispatchEvent(new CurrentCncProgramChangedEvent(program));
            Assert.Equal(program.Name, widget.ProgramName);
            Assert.True(widget.StartEnabled && widget.LoadEnabled && widget.ConfigurationEnabled);

            widget.Start.Execute(null);
            var execution = new CncProgramExecutionState(program, null) { CurrentState = CncProgramExecutionState.ExecutionState.Executing };
            dispatcher.DispatchEvent(new MachineStateChangedEvent(MachineState.CncProgram));
            dispatcher.DispatchEvent(new CncExecutionStateChangedEvent(execution));
            Assert.True(widget.PauseEnabled);
            Assert.False(widget.StartEnabled || widget.LoadEnabled);

            widget.Pause.Execute(null);
            // The same execution object is changed to paused and dispatched again.
            execution.CurrentState = CncProgramExecutionState.ExecutionState.Paused;
            dispatcher.DispatchEvent(new CncExecutionStateChangedEvent(execution));
            Assert.True(widget.StartEnabled);
            widget.Start.Execute(null);

            dispatcher.DispatchEvent(new MachineStateChangedEvent(MachineState.Manual));
            Assert.False(widget.StartEnabled || widget.PauseEnabled);

            Assert.Collection(commands,
                c => Assert.IsType<StartCommand>(c),
                c => Assert.IsType<PauseCommand>(c),
                c => Assert.IsType<ContinueCommand>(c));
            // The listener is not used after creation, so this keeps it reachable until every
            // event has been dispatched.
            GC.KeepAlive(listener);
        }
    }
}
