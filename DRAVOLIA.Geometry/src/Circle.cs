using System;
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Value type whose only public constructor rejects a zero or negative radius; the default
    /// value still has radius 0 and no center.
    /// </summary>
    [PublicAPI]
    public struct Circle
    {
        /// <summary>
        /// The center of this circle
        /// </summary>
        public Vector2 Center { get; }

        /// <summary>
        /// The radius of this circle
        /// </summary>
        public double Radius { get; }

        /// <summary>
        /// The circumference of this circle
        /// </summary>
        public double Circumference => 2*Math.PI*Radius;

        /// <summary>
        /// Construct a new instance of <see cref="Circle"/> struct
        /// </summary>
        /// <param name="center">Circle's center</param>
        /// <param name="radius">The circle's radius</param>
        public Circle(Vector2 center, double radius)
        {
            // A positive radius keeps Circumference non-zero, which the length/angle conversions
            // divide by.
            if (radius <= 0)
                throw new ArgumentException($"{nameof(radius)} cannot be zero or negative");
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// Calculate the angle between two points on the circle
        /// </summary>
        /// <param name="p1">The first point</param>
        /// <param name="p2">The second point</param>
        /// <param name="dir">The direction which this angle should be calculated to</param>
        /// <returns>The calculated angle</returns>
        public Angle GetAngleDistanceBetweenPoints(Vector2 p1, Vector2 p2, Angle.Direction dir)
        {
            var ang1 = GetAngle(p1);
            var ang2 = GetAngle(p2);
            return ang1.DistanceTo(ang2, dir);
        }

        /// <summary>
        /// Calculate the angle of a specified point related to this circle
        /// </summary>
        /// <param name="pointOnCircle">The point of circle</param>
        /// <returns>The calculated angle</returns>
        public Angle GetAngle(Vector2 pointOnCircle)
        {
            Vector2 vec = pointOnCircle - Center;
            Angle ang = Angle.FromRad(Math.Atan2(vec.Y, vec.X));
            // Atan2 returns -180 to 180 degrees; adding a full turn to negatives maps the result
            // to 0 to 360, e.g. -90 becomes 270.
            return ang.Degrees >= 0 ? ang : ang + Angle.Full;
        }

        /// <summary>
        /// Calculate a point on the circle
        /// </summary>
        /// <param name="angle">The point's angle</param>
        /// <returns>The calculated point</returns>
        public Vector2 GetPointOnCircle(Angle angle)
        {
            return new Vector2(Center.X + Math.Cos(angle.Radians)*Radius,
                Center.Y + Math.Sin(angle.Radians)*Radius);
        }

        /// <summary>
        /// Calculate angle distance from specified length on circle
        /// </summary>
        /// <param name="length">The length</param>
        /// <returns>The angle corresponding to that length</returns>
        public Angle AngleDistanceFromLength(double length)
        {
            // Example: for radius 1 the circumference is about 6.283, so length 3.1416 gives 180
            // degrees.
            return Angle.FromDeg(360.0*(length/Circumference));
        }

        /// <summary>
        /// Calculate distance from a specified angle along the circle
        /// </summary>
        /// <param name="angle">The angle of distance</param>
        /// <returns>The distance through the circle</returns>
        public double LengthFromAngleDistance(Angle angle)
        {
            // Not limited to one turn; 720 degrees gives twice the circumference.
            return (angle.Degrees/360)*Circumference;
        }

        /// <summary>
        /// Construct a new circle from beginning and end points and a radius
        /// </summary>
        /// <param name="begin">Starting point of the circle</param>
        /// <param name="end">End point of the circle</param>
        /// <param name="radius">Circle's radius</param>
        /// <param name="direction">The direction of circle's rotation</param>
        /// <returns>An circle instance</returns>
        /// <remarks>
        /// This formula used is from sourceforge.net "A simple Javascript arcCircle()
        /// function that takes you from a pair of X-Y coordinates to the next".
        /// A radius that is smaller than half the chord only within the comparison
        /// accuracy is raised to half the chord.
        /// </remarks>
        public static Circle FromBeginEndRadius(Vector2 begin, Vector2 end, double radius, Angle.Direction direction)
        {
            Vector2 diff = end - begin;
            double chord = diff.Length();
            double mr = chord/2;
            // Only radii short of half the chord by more than the comparison accuracy are
            // rejected.
            if (radius.IsLessThan(mr))
                throw new ArgumentException("Radius of circle is too small!");
            // Raising a radius that is slightly short up to half the chord keeps the square root
            // below from seeing a negative argument.
            if (radius < mr)
                radius = mr;
            double rsq = MyMath.Sqr(radius);
            double mrsq = MyMath.Sqr(mr);
            // Distance from chord midpoint to center, e.g. radius 5 and chord 8 give sqrt(25 - 16)
            // = 3.
            double d = Math.Sqrt(rsq - mrsq);
            // Perpendicular to the chord, scaled to length d; coincident begin and end points make
            // chord 0 and this division undefined.
            Vector2 normd = new Vector2(d*(-diff.Y/chord), d*(diff.X/chord));
            Vector2 mp = (begin + end)/2.0;
            // The side of the chord where the center lies selects which way the arc turns from
            // begin to end.
            Vector2 retCenter = direction == Angle.Direction.Cw ? mp - normd : mp + normd;
            return new Circle(retCenter, radius);
        }
    }
}
