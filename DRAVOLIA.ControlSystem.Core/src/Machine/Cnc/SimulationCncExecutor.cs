/*
 * Simulates running a cnc program by moving the virtual machine's first head in fixed 16 ms ticks.
 * ExecuteCncProgram builds an execution state and a MoveTask, then drives the task through a
 * PeriodicTaskExecutor. Stop, Pause and Continue steer that executor and the execution state
 * together. Each state change goes through SetExecutionState, which publishes an event and keeps
 * the machine state in step. The task reports progress as a command index plus the fraction of
 * that command done, and calls OnFinish after the last command.
 */
using System;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using DRAVOLIA.Util.Time;
using UnitsNet.Units;
using Commands = DRAVOLIA.ControlSystem.Core.Cnc.Commands;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc {
	
	/// <summary>
	/// Simulates CNC program execution.
	/// </summary>
	[Export(typeof(ICncExecutor))]
	[Simulation]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SimulationCncExecutor : ICncExecutor {
		/// <summary>
		/// Number of milliseconds per update tick.
		/// </summary>
		private const double TICK_MS = 16;

		/// <summary>
		/// Represents the virtual machine simulated.
		/// </summary>
		protected readonly Machine machine;
		/// <summary>
		/// Event dispatcher;
		/// </summary>
		protected readonly IEventDispatcher eventDispatcher;

		/// <summary>
		/// Clears an idle ProgramExecution whenever the current program changes, so a stale execution
		/// state is not reported for a different program; a running or paused one is kept to be stopped.
		/// </summary>
		private DelegateEventListener<CurrentCncProgramChangedEvent> programChangedListener;

		/// <summary>
		/// Gets current cnc program execution state.
		/// </summary>
		public CncProgramExecutionState ProgramExecution { get; private set; }


		/// <summary>
		/// Gets current execution state.
		/// </summary>
		private CncProgramExecutionState.ExecutionState ExecutionState => ProgramExecution?.CurrentState ?? CncProgramExecutionState.ExecutionState.Idle;

		/// <summary>
		/// This starts as PeriodicTaskExecutor.Empty so that the Stop call at the start of an
		/// execution has an executor to act on before any program has run.
		/// </summary>
		private PeriodicTaskExecutor periodicTask = PeriodicTaskExecutor.Empty;

		[ImportingConstructor]
		public SimulationCncExecutor(Machine machine, IEventDispatcher eventDispatcher) {
			this.machine = machine;
			this.eventDispatcher = eventDispatcher;

			programChangedListener = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher, e => {
				if (ExecutionState == CncProgramExecutionState.ExecutionState.Idle) ProgramExecution = null;
			});
		}

		public void ExecuteCncProgram(CncProgram cncProgram, StartConfig.StartConfiguration startConfiguration) {
			// The program runs only when both the machine and any previous execution are idle;
			// otherwise the call is ignored without notice.
			if (machine.CurrentState != MachineState.Idle) {
				return;
			}

			if (ProgramExecution != null && ProgramExecution.CurrentState != CncProgramExecutionState.ExecutionState.Idle) {
				return;
			}

			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), $"Executing CNC program [{cncProgram.Name}]"));

			periodicTask.Stop();
			ProgramExecution = new CncProgramExecutionState(cncProgram, startConfiguration);
			SetExecutionState(CncProgramExecutionState.ExecutionState.Executing);
			// The task calls NextCommand in its constructor, so if the program has no commands
			// OnFinish runs here and the state returns to Idle, and the executor is not started.
			var task = new MoveTask(machine, cncProgram.Config.BasicConfiguration.Speed, cncProgram, startConfiguration, OnFinish, ProgramExecution);
			periodicTask = new PeriodicTaskExecutor(task, TimeSpan.FromMilliseconds(TICK_MS));

			if (ExecutionState != CncProgramExecutionState.ExecutionState.Idle)
				periodicTask.Run();
		}

		public TimeSpan CalculateDuration(CncProgram cncProgram) {
			return TimeSpan.Zero;
		}

		public void Stop() {
			// Stopping from either Executing or Paused halts the executor and returns both the
			// execution and the machine to Idle.
			if (ExecutionState == CncProgramExecutionState.ExecutionState.Idle) {
				return;
			}

			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), "Stopping CNC program"));

			periodicTask.Stop();
			SetExecutionState(CncProgramExecutionState.ExecutionState.Idle);
		}

		public void Pause() {
			// Only an executing program can pause, and only a paused one can continue; all other
			// calls are ignored.
			if (ExecutionState != CncProgramExecutionState.ExecutionState.Executing) {
				return;
			}
			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), "Pausing CNC program"));

			periodicTask.Pause();
			SetExecutionState(CncProgramExecutionState.ExecutionState.Paused);
		}

		public void Continue() {
			if (ExecutionState != CncProgramExecutionState.ExecutionState.Paused) {
				return;
			}
			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), "Continuing CNC program"));

			SetExecutionState(CncProgramExecutionState.ExecutionState.Executing);
			periodicTask.Continue();
		}

		/// <summary>
		/// The task calls this when it runs past the last command, either from its constructor or
		/// from a tick.
		/// </summary>
		private void OnFinish() {
			periodicTask.Stop();
			SetExecutionState(CncProgramExecutionState.ExecutionState.Idle);
		}

		/// <summary>
		/// Requires ProgramExecution to be non-null. The machine state follows it: Idle maps to
		/// Idle, and both Executing and Paused map to CncProgram.
		/// </summary>
		private void SetExecutionState(CncProgramExecutionState.ExecutionState state) {
			ProgramExecution.CurrentState = state;
			// The event goes out before the machine state changes, so listeners see the new
			// execution state while the machine still reports the old one.
			eventDispatcher.DispatchEvent(new CncExecutionStateChangedEvent(ProgramExecution));
			machine.CurrentState = ProgramExecution.CurrentState == CncProgramExecutionState.ExecutionState.Idle ? MachineState.Idle : MachineState.CncProgram;
		}

		/// <summary>
		/// Walks the program's commands tick by tick: a move or piercing takes one or more ticks,
		/// and any other command is skipped at once. It reads and writes the head position
		/// directly.
		/// </summary>
		private class MoveTask : PeriodicTaskBase {
			private readonly Machine machine;
			private readonly UnitsNet.Speed desiredSpeed;
			private readonly CncProgram cncProgram;
			private readonly StartConfig.StartConfiguration startConfiguration;
			private readonly Action onFinish;
			private readonly CncProgramExecutionState programState;

			public MoveTask(Machine machine, UnitsNet.Speed desiredSpeed, CncProgram cncProgram, StartConfig.StartConfiguration startConfiguration, Action onFinish, CncProgramExecutionState programState) {
				this.machine = machine;
				this.desiredSpeed = desiredSpeed;
				this.cncProgram = cncProgram;
				this.startConfiguration = startConfiguration;
				this.onFinish = onFinish;
				this.programState = programState;

				// Field initializers, including a currentCommandIndex of -1, run before this body,
				// so this call selects command 0 or finishes at once on an empty program.
				NextCommand();
			}

			private int currentCommandIndex = -1;
			private Commands.CommandBase currentCommand;
			private double currCommandPart = 0.0D;
			private double currSpeed = 0.0D;
			private bool piercing = false;
			private double piercingTime = 0.0D;

			private DateTime lastTickTime = DateTime.Now;

			/// <summary>
			/// Resetting the clock here and in OnContinue keeps time spent before the start or
			/// during a pause out of TimeElapsed.
			/// </summary>
			public override void OnStart() {
				lastTickTime = DateTime.Now;
			}

			public override void Tick() {
				ProcessElapsedTime();
				// Within one tick, the loop skips every command that is neither a move nor a
				// piercing, and stops after handling one move or piercing.
				while (currentCommand != null) {
					if (currentCommand is Commands.MoveCommand) {
						ProcessMoveCommand((Commands.MoveCommand)currentCommand);
					} else if (currentCommand is Commands.PiercingCommand) {
						ProcessPiercing((Commands.PiercingCommand)currentCommand);
					} else {
						NextCommand();
						continue;
					}

					break;
				}
			}

			private void ProcessElapsedTime() {
				var now = DateTime.Now;
				var timeDelta = now - lastTickTime;

				programState.TimeElapsed += timeDelta;
				lastTickTime = now;
			}

			public override void OnContinue() {
				lastTickTime = DateTime.Now;
			}

			private void ProcessMoveCommand(Commands.MoveCommand command) {
				var distanceCanGo = DistanceCanGo();

				Vector3 headPos = HeadPos;
				Vector3 targetPos = startConfiguration.TransformPoint(command.TargetPosition);

				if (command is Commands.LinearMoveCommand) {
					var cmd = (Commands.LinearMoveCommand)command;

					if (cmd.MoveType == Commands.MoveType.QuickMove) {
						// Quick moves ignore the program speed and use the X component of the
						// machine's maximum speeds, scaled to one tick.
						distanceCanGo = MaxDistanceToGo();
					}

					double distToTarget = headPos.DistanceTo(targetPos);
					// Speed here is a distance per tick. GetSpeed ramps it toward the wanted
					// value, and the step is then cut to the remaining distance so the head lands
					// exactly on the target.
					double speed = GetSpeed(distanceCanGo, distToTarget);
					if (distToTarget < speed) {
						speed = distToTarget;
					}

					machine.Heads[0].Position += headPos.DirectionTo(targetPos) * speed;
					// Fraction of the command done so far, from 0 to 1. If the command started on
					// its target, it is done at once and ends below.
					double commandLength = initialPos.DistanceTo(targetPos);
					currCommandPart = DoubleComparer.IsZero(commandLength) ? 1 : initialPos.DistanceTo(HeadPos) / commandLength;
				} else if (command is Commands.CircularMoveCommand) {
					var cmd = (Commands.CircularMoveCommand)command;

					Circle circle = Circle.FromBeginEndRadius(headPos, targetPos, cmd.Radius, cmd.Direction);

					Angle angleToGo = circle.GetAngleDistanceBetweenPoints(headPos, targetPos, cmd.Direction);

					double lengthToGo = circle.LengthFromAngleDistance(angleToGo);

					// Arcs have no ramp: the head advances the full per-tick distance, or reaches
					// the target if less remains. For clockwise arcs the angle is negated before
					// it is added to the head's current angle.
					if (lengthToGo > distanceCanGo) {
						angleToGo = circle.AngleDistanceFromLength(distanceCanGo);
					}

					if (cmd.Direction == Angle.Direction.Cw)
						angleToGo *= -1;

					Angle currAngle = circle.GetAngle(headPos) + angleToGo;

					Vector2 currPos = circle.GetPointOnCircle(currAngle);

					machine.Heads[0].Position = new Vector3(currPos, headPos.Z);

					var initialAngleToGo = circle.GetAngleDistanceBetweenPoints(initialPos, targetPos, cmd.Direction);
					var initialLengthToGo = circle.LengthFromAngleDistance(initialAngleToGo);

					currCommandPart = 1.0 - lengthToGo / initialLengthToGo;
					// currSpeed takes the chord just travelled, so a following linear move ramps
					// from about the arc's speed.
					currSpeed = headPos.DistanceTo(HeadPos);
				}

				// A move ends only when the head is on the target within DoubleComparer tolerance;
				// the next command is then processed from the following tick.
				if (DoubleComparer.IsZero(HeadPos.DistanceTo(targetPos)))
					NextCommand();

				UpdateState();
			}

			private void ProcessPiercing(Commands.PiercingCommand command) {
				// The first tick of a piercing sets a 1000 ms dwell and stops the head. Each later
				// tick takes off 16, so the dwell ends on the 63rd of them, when 1000 - 63 * 16 =
				// -8 first drops below zero. The dwell counts ticks, not wall-clock time.
				if (!piercing) {
					currSpeed = 0;
					piercing = true;
					piercingTime = 1000;
				} else {
					piercingTime -= TICK_MS;
					if (piercingTime < 0) {
						piercing = false;
						NextCommand();
					}
				}
			}

			private Vector3 initialPos;
			/// <summary>
			/// initialPos records where the head is as the command begins, which is the base for
			/// its done fraction. The while acts as an if: it takes the command at the new index
			/// when there is one. Otherwise onFinish runs and currentCommand becomes null, which
			/// ends the loop in Tick.
			/// </summary>
			private void NextCommand() {
				currentCommandIndex++;

				initialPos = HeadPos;

				var commands = cncProgram.Definition.Commands;
				while (currentCommandIndex < commands.Count) {
					currentCommand = commands[currentCommandIndex];
					currCommandPart = 0;
					UpdateState();

					return;
				}

				onFinish();
				currentCommand = null;
			}

			private void UpdateState() {
				programState.UpdateState(currentCommandIndex, (float)currCommandPart);
			}

			/// <summary>
			/// Distance the head is able to go within the current time tick
			/// </summary>
			/// <returns></returns>
			private double DistanceCanGo() {
				// Converts the program speed to millimetres per tick: 100 mm/s gives 1.6 mm.
				return desiredSpeed.MillimetersPerSecond * (TICK_MS / 1000D);
			}

			/// <summary>
			/// Maximum movement distance in quick move
			/// </summary>
			/// <returns></returns>
			private double MaxDistanceToGo() {
				return (machine.MaxSpeeds * (TICK_MS / 1000D)).X;
			}

			/// <summary>
			/// Maximum acceleration over one time tick
			/// </summary>
			/// <returns></returns>
			private double MaxAcceleration() {
				// The per-tick speed may change by at most 30 / 1000 * 16 = 0.48 each tick.
				return 30D / 1000 * TICK_MS;
			}

			/// <summary>
			/// Moves currSpeed toward the wanted value by at most MaxAcceleration and stores it.
			/// From rest with 1.6 wanted, the steps are 0.48, 0.96, 1.44, then 1.6.
			/// </summary>
			private double GetSpeed(double desiredSpeed, double distanceToGo) {
				double maxAcceleration = MaxAcceleration();

				double speed = desiredSpeed;
				if (currSpeed < desiredSpeed) {
					speed = Math.Min(desiredSpeed, currSpeed + maxAcceleration);
				} else if (currSpeed > desiredSpeed) {
					speed = Math.Max(desiredSpeed, currSpeed - maxAcceleration);
				}

				currSpeed = speed;
				return speed;
			}

			private Vector3 HeadPos => machine.Heads[0].Position;
		}
	}
}
