using System;
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Numeric algorithm and utility methods
    /// </summary>
    [PublicAPI]
    public static class MyMath
    {
        /// <summary>
        /// Square of a double precision float
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Sqr(double x)
        {
            return x * x;
        }

        /// <summary>
        /// Square of a single precision float
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Sqr(float x)
        {
            return x * x;
        }

        /// <summary>
        /// Utility method to swap two lvalues
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }

        /// <summary>
        /// Convert an input value of degrees into a radian value
        /// </summary>
        /// <param name="x">A value with degree semantics</param>
        public static double DegToRad(double x)
        {
            return ((x / 360) * Math.PI * 2);
        }

        /// <summary>
        /// Convert an input value of radians into a degree value
        /// </summary>
        /// <param name="x">A value with radian semantics</param>
        public static double RadToDeg(double x)
        {
            // Example: pi radians gives (pi / 2pi) * 360 = 180.
            return ((x / (Math.PI * 2)) * 360);
        }

        /// <summary>
        /// Calculate the maximum error when sampling a circle with a certain sampling angle
        /// </summary>
        /// <param name="radius">Radius of the circle in specified measurement units</param>
        /// <param name="samplingAngle">The sampling angle</param>
        public static double GetCircleSamplingError(double radius, Angle samplingAngle)
        {
            var p1 = new Vector2(radius, 0);
            var p2 = new Vector2(Math.Cos(samplingAngle.Radians) * radius, Math.Sin(samplingAngle.Radians) * radius);
            Vector2 mp = (p1 + p2) / 2;
            // Sagitta: distance from the chord midpoint to the arc, e.g. radius 1 and 90 degrees
            // give 1 - 0.7071 = 0.293.
            double error = radius - mp.Length();
            return error;
        }

        /// <summary>
        /// Calculate the optimal sampling angle which provides up to the maximum error specified for a circle with the given radius
        /// </summary>
        /// <param name="radius">Radius of the circle parameter</param>
        /// <param name="maxError">The maximum error between sample points. Supposed to have the same units as radius</param>
        public static Angle GetSamplingForMaxError(double radius, double maxError)
        {
            double me = maxError;
            double r = radius;
            // Inverts the sagitta formula, giving cos(angle) = 1 - 4e/r + 2e^2/r^2 = (r - 2e)^2 /
            // r^2 - 2e^2/r^2 + ... ; for r = 1, e = 0.03 the value is 0.8818.
            double n = (2*Sqr(me) - 4*me*r + Sqr(r))/Sqr(r);
            // From a max error of the radius on, any step up to half a turn keeps within it; the
            // value above would leave -1 to 1 there (Acos NaN once the radius is below half the error).
            return me >= r ? Angle.Half : Angle.FromRad(Math.Acos(n));
        }

        public static Vector2 RotateVector2(Vector2 vec, Angle angle)
        {
            double sin = Math.Sin(angle.Radians);
            double cos = Math.Cos(angle.Radians);
            // Counterclockwise rotation about the origin, e.g. (1,0) by 90 degrees gives (0,1).
            return new Vector2(vec.X*cos - vec.Y*sin, vec.X*sin + vec.Y*cos);
        }

        /// <summary>
        /// Clamp a value between a minimum and a maximum
        /// </summary>
        /// <typeparam name="T">Type of value parameter</typeparam>
        /// <param name="val">The value</param>
        /// <param name="min">The minimum</param>
        /// <param name="max">The maximum</param>
        /// <returns>The final value after clamping</returns>
        public static T Clamp<T>(T val, T min, T max) where T : IComparable<T>
        {
            // Assumes min is not above max; otherwise a value below min returns min even though it
            // exceeds max.
            if (val.CompareTo(min) < 0)
                return min;
            if (val.CompareTo(max) > 0)
                return max;
            return val;
        }
    }
}
