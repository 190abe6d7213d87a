/*
 * Straight move to a target point. MoveType is the G number cast to the enum, so G0 gives value 0
 * and G1 gives value 1.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    using DRAVOLIA.Geometry;

    public class LinearMoveCommand : MoveCommand
    {
        public MoveType MoveType { get; }

        public LinearMoveCommand(long n, Vector3 pos, MoveType moveType) : base(n, pos)
        {
            this.MoveType = moveType;
        }

        public override string ToString()
        {
            return base.ToString() + " MoveType: " + MoveType;
        }
    }
}
