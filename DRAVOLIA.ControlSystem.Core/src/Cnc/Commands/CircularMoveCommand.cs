/*
 * Arc move to a target point with a radius and a rotation direction. The parser sets the direction
 * to clockwise for G2 and counter-clockwise for G3, and takes the radius from the RC value.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    using DRAVOLIA.Geometry;

    public class CircularMoveCommand : MoveCommand
    {
        public DRAVOLIA.Geometry.Angle.Direction Direction { get; }

        public double Radius { get; }

        public CircularMoveCommand(long n, Vector3 pos, double radius, DRAVOLIA.Geometry.Angle.Direction dir) : base(n, pos)
        {
            Radius = radius;
            Direction = dir;
        }

        public override string ToString()
        {
            return base.ToString() + " Radius=" + Radius + " " + Direction;
        }
    }
}
