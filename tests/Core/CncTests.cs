/*
 * Runs CNC programs through the Core services. ICncLoader parses a program file and writes its
 * .conf beside it, and CncProgramService makes a program current and announces the change by
 * event. CommandExecutor drives the controller through start, pause, continue and stop, and the
 * effects are read back from ToolChainCore and shared memory. A simulation executor moves the
 * machine's head along the program and returns the machine to Idle. Load stores a speed in the
 * .conf and reloads, so durations can be checked against SPEED_MM_MIN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using Connection = DRAVOLIA.ControlSystem.Core.SharedMemory.Connection;
using DRAVOLIA.Geometry;
using TG.CNC;
using Angle = DRAVOLIA.Geometry.Angle;
using Speed = UnitsNet.Speed;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;
using ExecutionState = DRAVOLIA.ControlSystem.Core.Machine.Cnc.CncProgramExecutionState.ExecutionState;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class CncTests
    {
        /// <summary>
        /// The feed in mm/min that Load writes into each program's configuration; the expected
        /// durations below are lengths divided by it.
        /// </summary>
        private const double SPEED_MM_MIN = 6000;

        [Fact]
        public void ProgramIsParsedItsConfFileCreatedAndItIsSetCurrent()
        {
            // Seven lines give six commands: the last line yields none, and M193 becomes a
            // PiercingCommand with its MODE value.
            var path = Write("N1 G00 X0 Y0", "N2 M193 MODE=2", "N3 G01 X100 Y0", "N4 G02 X100 Y50 RC25", "N5 M7", "N6 ECHO \"text\"", "no command");
            var program = Get<ICncLoader>().LoadCncProgram(path, "Cnc886");
            var changes = new List<CurrentCncProgramChangedEvent>();
            using (Listen(changes))
                Get<CncProgramService>().SetCncProgram(program);

            var commands = program.Definition.Commands;
            Assert.Equal(new[] { typeof(LinearMoveCommand), typeof(PiercingCommand), typeof(LinearMoveCommand), typeof(CircularMoveCommand), typeof(MCommand), typeof(EchoCommand) },
                commands.Select(c => c.GetType()));
            Assert.Equal(MoveType.QuickMove, ((LinearMoveCommand)commands[0]).MoveType);
            Assert.Equal(2, ((PiercingCommand)commands[1]).Mode);
            Assert.Equal(Angle.Direction.Cw, ((CircularMoveCommand)commands[3]).Direction);
            Assert.Equal("text", ((EchoCommand)commands[5]).Message);
            // The program's name comes from the file name plate.cnc, without its extension.
            Assert.Equal("plate", program.Name);
            // Loading created the .conf file next to the program, with the basic configuration
            // section in it.
            Assert.Contains(BasicCncConfiguration.SECTION_NAME, File.ReadAllText(Path.ChangeExtension(path, ".conf")));
            Assert.Same(program, changes.Single().CurrentProgram);
        }

        [Theory]
        [InlineData("N3 G01 X100")]
        [InlineData("N3 G01 X Y0")]
        public void SyntaxErrorNamesTheFileAndTheLine(string faulty)
        {
            // The empty second line still counts, so the faulty line is the third one in the file.
            var path = Write("N1 G00 X0 Y0", "", faulty);

            var error = Assert.Throws<CncParseException>(() => Get<ICncLoader>().LoadCncProgram(path, "Cnc886"));
            Assert.Equal(path, error.FileName);
            // LineNumber counts from zero, 2 for the third line, while the message counts from
            // one.
            Assert.Equal(2, error.LineNumber);
            Assert.Contains("on line 3", error.Message);
        }

        [Fact]
        public void CommandsStartPauseContinueAndStopTheProgramOnTheController()
        {
            var program = Load("N1 G00 X0 Y0", "N2 G01 X100 Y0", "N3 G02 X100 Y0 RC25");
            Get<CncProgramService>().SetCncProgram(program);
            // The start offset, 100, 200 and 30 degrees, is what the controller's shared memory
            // should hold after Start.
            Get<ICurrentStartConfigurationService>().Current = new StartConfiguration(new Vector3(100, 200, 0), Angle.FromDeg(30));
            var commands = Get<CommandExecutor>();
            var states = new List<ExecutionState>();
            var listener = new DelegateEventListener<CncExecutionStateChangedEvent>(Get<IEventDispatcher>(), e => states.Add(e.ProgramExecution.CurrentState));
            // The duration is taken before starting, so the check after Start shows that running
            // does not change it.
            var duration = Get<ICncExecutor>().CalculateDuration(program);
            Assert.NotEqual(TimeSpan.Zero, duration);

            commands.ExecuteCommand(new StartCommand());
            Assert.Equal(duration, Get<ICncExecutor>().CalculateDuration(program));
            Assert.True(ToolChainCore.GetCoreState(0).Running);
            Assert.Equal(MachineState.CncProgram, Get<Machine>().CurrentState);
            // The controller receives the program rewritten: line N3 carries X, Y and Z, then G02,
            // with R25 in place of RC25.
            Assert.Contains("N3 X100 Y0 Z0 G02 R25", ToolChainCore.GetCoreState(0).Program);
            var start = Get<Connection>().SharedMemory.startConfiguration;
            Assert.Equal(new[] { 100d, 200, 30 }, new[] { start.x, start.y, start.rotDeg });
            commands.ExecuteCommand(new PauseCommand());
            // Pause sets the relative feed to 0; Continue restores it to the program's speed,
            // 6000.
            Assert.Equal(0, ToolChainCore.GetCoreState(0).RelFeed);
            commands.ExecuteCommand(new ContinueCommand());
            Assert.Equal(SPEED_MM_MIN, ToolChainCore.GetCoreState(0).RelFeed);
            // a program set current while one runs leaves the running one to be stopped
            Get<CncProgramService>().SetCncProgram(program);
            commands.ExecuteCommand(new StopCommand());
            // The listener is disposed before the asserts, so no later event adds to states.
            listener.Dispose();

            Assert.False(ToolChainCore.GetCoreState(0).Running);
            // One state per command, in the order start, pause, continue and stop.
            Assert.Equal("Executing Paused Executing Idle", string.Join(" ", states));
            Assert.Equal(MachineState.Idle, Get<Machine>().CurrentState);
            // A single straight 1000 mm G01 move takes 1000 / 6000 minutes, that is 10 seconds.
            Assert.Equal(TimeSpan.FromMinutes(1000 / SPEED_MM_MIN), Get<ICncExecutor>().CalculateDuration(Load("N1 G01 X0 Y1000")));
        }

        [Fact]
        public void SimulationMovesTheHeadThroughTheProgramAtItsSpeedAndReturnsToIdle()
        {
            var program = Load("N1 G01 X10 Y0", "N2 G01 X10 Y20");
            // The simulation executor is picked by type out of all exported ICncExecutor parts.
            var simulation = Container.GetExportedValues<ICncExecutor>().OfType<SimulationCncExecutor>().Single();
            var machine = Get<Machine>();
            var start = new StartConfiguration(new Vector3(5, 5, 0), Angle.Zero);
            // Path length: from the head's current position to the first target, (10,0) shifted by
            // the start offset to (15,5), then 20 mm on to (15,25).
            var length = machine.Heads[0].Position.DistanceTo(new Vector3(15, 5, 0)) + 20;

            simulation.ExecuteCncProgram(program, start);
            Assert.Equal(MachineState.CncProgram, machine.CurrentState);
            // The simulation runs on after the call returns, so the test waits until the machine
            // is back to Idle.
            WaitUntil(() => machine.CurrentState == MachineState.Idle);

            Assert.True(machine.Heads[0].Position.DistanceTo(new Vector3(15, 25, 0)) < 1e-9);
            // Elapsed time must reach length / speed, less 50 ms of slack for timer granularity.
            Assert.True(simulation.ProgramExecution.TimeElapsed >= TimeSpan.FromMinutes(length / SPEED_MM_MIN) - TimeSpan.FromMilliseconds(50));
            // The first target is where the head stands now.
            simulation.ExecuteCncProgram(program, new StartConfiguration(new Vector3(5, 25, 0), Angle.Zero));
            WaitUntil(() => machine.CurrentState == MachineState.Idle);
            Assert.True(machine.Heads[0].Position.DistanceTo(new Vector3(15, 45, 0)) < 1e-9);
            // The program is started again and stopped at once, to check that Stop returns the
            // machine to Idle immediately.
            simulation.ExecuteCncProgram(program, start);
            Get<CncProgramService>().SetCncProgram(program);
            simulation.Stop();
            Assert.Equal(MachineState.Idle, machine.CurrentState);
        }

        internal static string Write(params string[] lines)
        {
            // Every program is written as plate.cnc, inside the directory TempDirectory returns.
            var path = Path.Combine(TempDirectory().FullName, "plate.cnc");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Loads the program once more after its .conf file is given the speed.
        /// </summary>
        internal static CncProgram Load(params string[] lines)
        {
            var path = Write(lines);
            var program = Get<ICncLoader>().LoadCncProgram(path, "Cnc886");
            // The speed is set on the loaded configuration and saved to the .conf file; the second
            // load then reads the program with that speed.
            program.Config.BasicConfiguration.Speed = Speed.FromMillimetersPerMinutes(SPEED_MM_MIN);
            program.Config.Save();
            return Get<ICncLoader>().LoadCncProgram(path, "Cnc886");
        }
    }
}
