/*
 * Adds at most one segment, from the current position of the first machine head to the target of
 * the program's first move command.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;

using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder
{
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class PathToStartBuilder
	{
		private readonly Machine machine;

		[ImportingConstructor]
		public PathToStartBuilder(Machine machine)
		{
			this.machine = machine;
		}

		public void BuildPath(CncProgramDefinition cncProgram, Action<Vector3, Vector3> addLineAction)
		{
			// FirstOrDefault gives null when no command is a MoveCommand, so the cast yields null
			// and nothing is added.
			var firstMove = (MoveCommand) cncProgram.Commands.FirstOrDefault(c => c is MoveCommand);
			if (firstMove != null)
			{
				// Only Heads[0] is read, so the machine must have at least one head.
				addLineAction(machine.Heads[0].Position, firstMove.TargetPosition);
			}
		}
	}
}
