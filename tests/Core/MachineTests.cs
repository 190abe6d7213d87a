/*
 * Drives the machine services of the shared container and checks their effect both in the
 * controller's shared memory and in the in-process Machine model. The movement tests read the
 * command back through Connection.SharedMemory. The layout test reads raw ZM0 byte offsets through
 * ReadWrite, which the private Int and Double helpers wrap. The simulation and head tests watch
 * Machine's state and head position, polling with WaitUntil where the change happens in the
 * background. The closing test checks that Machine cancels PreviewApplicationClosingEvent while it
 * is not Idle and shows a warning.
 */
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Diagnostics;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.SharedMemory;
using DRAVOLIA.Geometry;
using TG.Communication;
using Connection = DRAVOLIA.ControlSystem.Core.SharedMemory.Connection;
using TG.Communication.Enums;
using UnitsNet;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;
using MovementType = DRAVOLIA.ControlSystem.Core.SharedMemory.ManualMovementCommand.MovementType;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class MachineTests
    {
        [Fact]
        public void JogAndMoveToLandInTheControllersSharedMemory()
        {
            var movement = Get<IManualMovementService>();
            var command = Get<Connection>().SharedMemory.movementCommand;

            movement.MoveTo(new Vector3(1, 2, 3), Speed.FromMillimetersPerMinutes(500));
            Assert.Equal(MovementType.MoveToPosition, command.movementType);
            Assert.Equal(new[] { 1d, 2, 3 }, new[] { command.x, command.y, command.z });
            // Precision 6 compares to six decimal places, so 500 mm/min must arrive in memory as
            // 500.
            Assert.Equal(500, command.speed, 6);
            // A jog along y only: the command switches to MoveSpeed and y carries the -10 as
            // given.
            movement.StartMovement(new Vector3(0, -10, 0));
            Assert.Equal(MovementType.MoveSpeed, command.movementType);
            Assert.Equal(-10, command.y);
            movement.StopMovement();
            Assert.Equal(MovementType.CancelMovement, command.movementType);
        }

        /// <summary>
        /// ZM0 begins with five ints and the control enum, then the movement command: its type
        /// and four doubles.
        /// </summary>
        [Fact]
        public void SharedMemoryLayoutIsReadBackAfterAWrite()
        {
            var memory = Get<Connection>().SharedMemory;

            memory.control = Control.ManualMovement;
            memory.movementCommand = new ManualMovementCommand { movementType = MovementType.MoveSpeed, x = 1.5, y = 2.5, z = 3.5, speed = 4.5 };

            Assert.Equal(Control.ManualMovement, memory.control);
            // Five 4-byte ints come first, so the control enum sits at byte 20 and the command
            // type at 24. The four doubles follow at 28, 36, 44 and 52, eight bytes apart.
            Assert.Equal(new[] { (int)Control.ManualMovement, (int)MovementType.MoveSpeed }, new[] { 20, 24 }.Select(Int));
            Assert.Equal(new[] { 1.5, 2.5, 3.5, 4.5 }, new[] { 28, 36, 44, 52 }.Select(Double));
        }

        [Fact]
        public void SimulatedMoveToAndJogMoveTheHead()
        {
            // Filtering to SimulationManualMovementService makes Single fail unless exactly one
            // such export is present.
            var simulation = Container.GetExportedValues<IManualMovementService>().OfType<SimulationManualMovementService>().Single();
            var machine = Get<Machine>();

            simulation.MoveTo(new Vector3(20, 30, 0), Speed.FromMillimetersPerSecond(500));
            // WaitUntil polls up to 500 times at 10 ms, about five seconds, for the move to finish
            // and the state to return to Idle before the position is compared.
            WaitUntil(() => machine.CurrentState == MachineState.Idle);
            Assert.True(machine.Heads[0].Position.DistanceTo(new Vector3(20, 30, 0)) < 1e-9);
            simulation.StartMovement(new Vector3(100, 0, 0));
            Assert.Equal(MachineState.Manual, machine.CurrentState);
            // The head starts at x = 20 from the previous move, so passing 25 shows the jog along
            // +x is moving it.
            WaitUntil(() => machine.Heads[0].Position.X > 25);
            simulation.StopMovement();
            // The machine must be Idle as soon as StopMovement returns, with no waiting.
            Assert.Equal(MachineState.Idle, machine.CurrentState);
        }

        /// <summary>
        /// The axes follow the movement command and the start configuration: x, y and z each
        /// hold their position, reference offset, error and five settings.
        /// </summary>
        [Fact]
        public void HeadFollowsTheAxisPositionsInSharedMemory()
        {
            // Writes 12, 34 and 5 as doubles at three offsets 60 bytes apart, which the assertion
            // expects to come back as the head's x, y and z.
            ReadWrite.Write_Double(MemoryType.ZM0, 92, 12);
            ReadWrite.Write_Double(MemoryType.ZM0, 152, 34);
            ReadWrite.Write_Double(MemoryType.ZM0, 212, 5);

            // Called directly, so the positions are copied into the head before the assertion
            // reads them.
            Get<HeadService>().UpdateHeadPositions();

            Assert.Equal(new Vector3(12, 34, 5), Get<Machine>().Heads[0].Position);
        }

        [Fact]
        public void ClosingIsCancelledWhileTheMachineIsNotIdle()
        {
            var machine = Get<Machine>();
            var busy = new PreviewApplicationClosingEvent();
            var idle = new PreviewApplicationClosingEvent();

            // Each event is dispatched right after its state change, so busy is judged while the
            // machine is in Manual and idle while it is in Idle.
            machine.CurrentState = MachineState.Manual;
            Get<IEventDispatcher>().DispatchEvent(busy);
            machine.CurrentState = MachineState.Idle;
            Get<IEventDispatcher>().DispatchEvent(idle);

            Assert.True(busy.CancelRequested);
            Assert.False(idle.CancelRequested);
            // The refusal is also shown to the user; the Messaging stub in CoreContainer records
            // it in Messages.
            Assert.Equal(Severity.Warning, Messages.Last().Severity);
        }

        [Fact]
        public void HeadSpeedRightAfterTheStartIsZero()
        {
            // A DiagnosticsService created over the shared Machine must report 0 mm/s before it
            // has seen any movement.
            Assert.Equal(0, new DiagnosticsService(Get<Machine>()).HeadSpeed().MillimetersPerSecond);
        }

        /// <summary>
        /// Reads the 32-bit int at the given byte offset of ZM0; the layout test maps offsets to
        /// values with it.
        /// </summary>
        private static int Int(int offset)
        {
            ReadWrite.Read_I32(MemoryType.ZM0, offset, out var value);
            return value;
        }

        /// <summary>
        /// Reads the 8-byte double at the given byte offset of ZM0.
        /// </summary>
        private static double Double(int offset)
        {
            ReadWrite.Read_Double(MemoryType.ZM0, offset, out var value);
            return value;
        }
    }
}
