/*
 * Turns a cnc program definition into straight segments and reports them to a receiver. Linear
 * moves pass as one segment, arcs are split by the Linearizer into cut segments, and M commands
 * are forwarded. Target positions are first mapped through the optional start configuration. The
 * first move command of a run only sets the start position. Each segment end carries a fractional
 * command id, so a receiver can tell how far through a command a point lies.
 */
using System;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
	public class CncProgramDiscretization {


		/// <summary>
		/// Every callback does nothing by default, so subclasses override only what they need; the
		/// discretizer keeps LastPosition up to date.
		/// </summary>
		public abstract class DiscretizationReceiver {
			public virtual Vector3 LastPosition { get; internal set; }

			public virtual void Movement(PositionInfo from, PositionInfo to, MoveType moveType) {
			}

			public virtual void MCommand(MCommand command) {
			}

		}

		public class PositionInfo {
			public Vector3 Position { get; set; }
			public float Id { get; set; }
		}

		public Linearizer Linearizer { get; set; } = new Linearizer();

		private bool moved;
		private Vector3 currPos;
		private float currCommandId = -1f;
		private float nextCommandId = -1f;

		DiscretizationReceiver receiver;
		StartConfiguration startConfig;

		public void BuildPath(CncProgramDefinition cncProgram, DiscretizationReceiver receiver, StartConfiguration startConfig = null) {
			this.receiver = receiver;
			this.startConfig = startConfig;

			moved = false;

			ProcessCommands(cncProgram);
		}

		private void ProcessCommands(CncProgramDefinition cncProgram) {
			foreach (var cmd in cncProgram.Commands) {
				try {
					ProcessCommand(cmd);
				} catch (Exception e) {
					throw new MalformedCncException($"Exception during processing cnc command N{cmd.N}!", e);
				}
			}
		}

		private void ProcessCommand(CommandBase command) {
			currCommandId = command.Id;

			// The first move, linear or circular, only seeds currPos and LastPosition; no segment
			// is reported for it.
			if (!moved && command is MoveCommand) {
				moved = true;
				currPos = ProcessPosition(((MoveCommand)command).TargetPosition);
				receiver.LastPosition = currPos;
			} else if (command is LinearMoveCommand) {
				var cmd = (LinearMoveCommand)command;
				var targetPos = ProcessPosition(cmd.TargetPosition);
				nextCommandId = currCommandId + 1f;
				Move(targetPos, cmd.MoveType);
			} else if (command is CircularMoveCommand) {
				var cmd = (CircularMoveCommand)command;
				var radius = cmd.Radius;
				var direction = cmd.Direction;
				var targetPos = ProcessPosition(cmd.TargetPosition);
				var crc = Circle.FromBeginEndRadius(currPos, targetPos, radius, direction);
				var points = Linearizer.LinearizeArc(crc, currPos, targetPos, direction);
				// Ids step evenly through the arc: with 4 points and id 5, the segments run 5 to
				// 5.25, 5.25 to 5.5, 5.5 to 5.75 and 5.75 to 6.
				var dist = 1f / points.Count;
				nextCommandId = currCommandId + dist;

				foreach (var pt in points) {
					// Arc points are 2D; Z is kept from the current position.
					Move(new Vector3(pt, currPos.Z), MoveType.Cut);
					currCommandId = nextCommandId;
					nextCommandId += dist;
				}
			} else if (command is MCommand) {
				receiver.MCommand((MCommand)command);
			}
		}

		private Vector3 ProcessPosition(Vector3 pos) {
			if (startConfig != null)
				pos = startConfig.TransformPoint(pos);

			return pos;
		}

		private void Move(Vector3 to, MoveType moveType) {
			receiver.Movement(new PositionInfo() { Position = currPos, Id = currCommandId }, new PositionInfo() { Position = to, Id = nextCommandId }, moveType);
			receiver.LastPosition = to;
			currPos = to;
		}
	}
}
