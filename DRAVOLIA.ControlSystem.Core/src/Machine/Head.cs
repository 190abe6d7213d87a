/*
 * One machine head, with a 1-based index, a position and an active flag, all set only inside this
 * assembly.
 */
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	public class Head
    {
		public int Index { get; internal set; }
		public Vector3 Position { get; internal set; } = Vector3.Zero;
		public bool Active { get; internal set; } = true;
	}
}
