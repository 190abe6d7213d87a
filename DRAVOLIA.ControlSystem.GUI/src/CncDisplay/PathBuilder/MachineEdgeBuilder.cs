/*
 * Sends the twelve edges of the machine's working box to the callback as segments. The box runs
 * from the origin corner to WorkingDimensions: a bottom rectangle, a top rectangle, and four
 * vertical edges joining them.
 */
using System;
using System.ComponentModel.Composition;

using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder
{
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class MachineEdgeBuilder
	{
		private readonly Machine machine;

		[ImportingConstructor]
		public MachineEdgeBuilder(Machine machine)
		{
			this.machine = machine;
		}

		public void BuildPath(Action<Vector3, Vector3> addLineAction)
		{
			var dimensions = machine.WorkingDimensions;

			var o = new Vector3(Vector2.Zero, 0);
			var x = new Vector3(dimensions.X, 0, 0);
			var y = new Vector3(0, dimensions.Y, 0);
			var dXy = new Vector3(dimensions.X, dimensions.Y, 0);
			var z = new Vector3(0, 0, dimensions.Z);
			var dXz = new Vector3(dimensions.X, 0, dimensions.Z);
			var dYz = new Vector3(0, dimensions.Y, dimensions.Z);
			var dXyz = dimensions;

			// Bottom rectangle at z = 0; for dimensions (100, 50, 20) it goes (0,0,0) → (0,50,0) →
			// (100,50,0) → (100,0,0) → back to the origin.
			addLineAction(o, y);
			addLineAction(y, dXy);
			addLineAction(dXy, x);
			addLineAction(x, o);

			// The same rectangle lifted to z = dimensions.Z.
			addLineAction(z, dYz);
			addLineAction(dYz, dXyz);
			addLineAction(dXyz, dXz);
			addLineAction(dXz, z);

			// Vertical edges join each bottom corner to the top corner above it.
			addLineAction(o, z);
			addLineAction(y, dYz);
			addLineAction(dXy, dXyz);
			addLineAction(x, dXz);
		}
	}
}
