/*
 * Base for moves to a target point. The parser always sets Z to 0, and ToString prints only X and
 * Y.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    using DRAVOLIA.Geometry;

    public abstract class MoveCommand : CommandBase
    {
        public Vector3 TargetPosition { get; }

        protected MoveCommand(long n, Vector3 pos) : base(n)
        {
            TargetPosition = pos;
        }

        public override string ToString()
        {
            return base.ToString() + " X=" + TargetPosition.X + " Y=" + TargetPosition.Y;
        }
    }
}
