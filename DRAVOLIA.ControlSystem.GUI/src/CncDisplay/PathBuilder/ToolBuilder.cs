/*
 * Draws the tool outline. The constructor linearises a circle of the tool's radius in millimetres
 * at Z 0 once. BuildPath then hands each consecutive point pair, offset by each machine head's
 * position, to the callback.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.PathBuilder
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class ToolBuilder
    {
        protected readonly Machine machine;
        protected readonly IList<Vector3> lines;
        protected readonly Linearizer linearizer = new Linearizer();

        [ImportingConstructor]
        public ToolBuilder(Machine machine)
        {
            this.machine = machine;
            lines = linearizer.LinearizeCircle(new Circle(Vector2.Zero, machine.ToolDiameter.Millimeters / 2)).Select(v2 => new Vector3(v2, 0)).ToList();
        }

        public void BuildPath(System.Action<Vector3, Vector3> addLineAction)
        {
            foreach (var head in machine.Heads)
            {
                // Starts at 1 so n points give n - 1 segments.
                for (int i = 1; i < lines.Count; i++)
                addLineAction(head.Position + lines[i - 1], head.Position + lines[i]);
            }
        }
    }
}
