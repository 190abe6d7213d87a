/*
 * Turns circles and arcs into point lists whose chords stay within MaxError of the curve.
 * Position-based arcs are converted to angles about the center, then the angle overload picks a
 * step count from the radius and walks the arc.
 */
using System;
using System.Collections.Generic;

namespace DRAVOLIA.Geometry
{
    public class Linearizer
    {
        public double MaxError { get; set; } = MaxErrorDefault;
        public static double MaxErrorDefault { get; set; } = 0.03;

        public Linearizer()
        {
        }

        public IList<Vector2> LinearizeCircle(Circle circle)
        {
            IList<Vector2> lPoints = LinearizeArc(circle, Angle.Zero, Angle.Full, Angle.Direction.Ccw);
            var output = new List<Vector2>(lPoints.Count + 1);
            // The angle overload leaves out its start point, so the 0° point is added first; the
            // last generated point lands back on it at 360°.
            output.Add(new Vector2(circle.Center.X + circle.Radius, circle.Center.Y));
            output.AddRange(lPoints);
            return output;
        }

        public IList<Vector2> LinearizeArc(Circle circle, Vector2 startPosition, Vector2 endPosition, Angle.Direction dir)
        {
            Angle startAngle = circle.Center.AngleTo(startPosition);
            Angle endAngle = circle.Center.AngleTo(endPosition);
            return LinearizeArc(circle, startAngle, endAngle, dir);
        }

        public IList<Vector2> LinearizeArc(Circle circle, Angle startAngle, Angle endAngle, Angle.Direction dir)
        {
            // Equal start and end angles give a zero distance, so no points are produced.
            Angle deltaAngle = startAngle.DistanceTo(endAngle, dir);
            Angle samplingAngle = MyMath.GetSamplingForMaxError(circle.Radius, MaxError);
            double samples = deltaAngle.Degrees/samplingAngle.Degrees;
            // Rounding up keeps the real step at or below the allowed one; e.g. a 90° arc with a
            // 25° limit gives 4 steps of 22.5°.
            int sampleCount = (int) Math.Ceiling(samples);
            Angle realSamplingAngle = deltaAngle/sampleCount;
            System.Diagnostics.Debug.Assert(MyMath.GetCircleSamplingError(circle.Radius, realSamplingAngle) <= MaxError, "Sampling error is bigger than intended!");
            // Clockwise walks toward decreasing angles.
            if (dir == Angle.Direction.Cw)
                realSamplingAngle *= -1;
            Angle curAngle = startAngle;
            var retVal = new Vector2[sampleCount];
            for (int i = 0; i < sampleCount; i++)
            {
                curAngle += realSamplingAngle;
                Vector2 v = circle.GetPointOnCircle(curAngle);
                retVal[i] = v;
            }
            return retVal;
        }
    }
}
