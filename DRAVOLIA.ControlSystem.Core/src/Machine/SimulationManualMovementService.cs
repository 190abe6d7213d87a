/*
 * Simulates manual movement by moving the first head on a timer instead of sending commands to the
 * controller. MoveTo and StartMovement build a MoveAction and pass it to Move, which sets the
 * machine to Manual and runs the action every 16 ms. OnFinish stops the timer and returns the
 * machine to Idle, either when a MoveTo reaches its target or on StopMovement.
 */
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util.Time;
using System;
using System.ComponentModel.Composition;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(IManualMovementService))]
	[Simulation]
	public class SimulationManualMovementService : IManualMovementService
	{
		protected readonly Machine machine;

		/// <summary>
		/// Starts as Empty rather than null, so Stop can be called on it before any movement
		/// without a null check.
		/// </summary>
		private PeriodicTaskExecutor periodicTask = PeriodicTaskExecutor.Empty;

		[ImportingConstructor]
		public SimulationManualMovementService(Machine machine)
		{
			this.machine = machine;
		}

		public void MoveTo(Vector3 targetPosition, Speed speed)
		{
			// Movement starts only from Idle, so a second move is refused while one is running
			// until StopMovement is called.
			if(machine.CurrentState != MachineState.Idle)
				return;

			// With a zero speed the per-tick step would be 0 and the target would never be
			// reached, so the request is refused.
			if(speed.MillimetersPerSecond.IsZero())
				return;

			LogEntry entry = new LogEntry(Severity.Info, LogSource.Application(),
				$"Moving to {targetPosition} with speed {speed}");
			LoggingUtils.Log(entry);

			Move(new MoveToAction(machine, speed.MillimetersPerSecond, targetPosition, OnFinish));
		}

		public void StartMovement(Vector3 speeds)
		{
			if(machine.CurrentState != MachineState.Idle)
				return;

			if(speeds.Length().IsZero())
				return;

			LogEntry entry = new LogEntry(Severity.Info, LogSource.Application(),
				$"Starting movement with speeds {speeds}");
			LoggingUtils.Log(entry);

			Move(new ConstantMoveAction(machine, speeds));
		}

		private void Move(MoveAction moveAction)
		{
			machine.CurrentState = MachineState.Manual;
			// Must match the 16 ms period below, giving 62.5 ticks per second, so the per-tick
			// steps add up to the requested speed per second.
			moveAction.TicksPerSecond = 1000.0 / 16;
			periodicTask.Stop();
			periodicTask = new PeriodicTaskExecutor(moveAction, TimeSpan.FromMilliseconds(16));
			periodicTask.Run();
		}

		public void StopMovement()
		{
			if(machine.CurrentState != MachineState.Manual)
				return;

			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), "Stopping movement"));

			OnFinish();
		}

		private void OnFinish()
		{
			periodicTask.Stop();
			machine.CurrentState = MachineState.Idle;
		}

		private abstract class MoveAction : PeriodicTaskBase
		{
			protected readonly Machine machine;
			public double TicksPerSecond { protected get; set; }

			protected MoveAction(Machine machine)
			{
				this.machine = machine;
			}

			public override void Tick()
			{
				Move();
			}

			public abstract void Move();
		}

		private class ConstantMoveAction : MoveAction
		{
			private readonly Vector3 speed;

			public ConstantMoveAction(Machine machine, Vector3 speed) : base(machine)
			{
				this.speed = speed;
			}

			public override void Move()
			{
				// For example, speeds of (10, 0, 0) move the head 0.16 along X on each tick, and
				// movement continues until StopMovement.
				machine.Heads[0].Position += speed / TicksPerSecond;
			}
		}

		private class MoveToAction : MoveAction
		{
			private readonly double speed;
			private readonly Vector3 to;
			private readonly Action onFinish;

			public MoveToAction(Machine machine, double speed, Vector3 to, Action onFinish) : base(machine)
			{
				this.speed = speed;
				this.to = to;
				this.onFinish = onFinish;
			}

			public override void Move()
			{
				var tickSpeed = speed / TicksPerSecond;
				double distance = machine.Heads[0].Position.DistanceTo(to);
				// Snaps to the target once less than one step remains, so the head never
				// overshoots; at 100 mm/s one step is 1.6.
				if(distance < tickSpeed)
				{
					machine.Heads[0].Position = to;
					onFinish();
				}
				else
					machine.Heads[0].Position += machine.Heads[0].Position.DirectionTo(to) * tickSpeed;
			}
		}
	}
}
