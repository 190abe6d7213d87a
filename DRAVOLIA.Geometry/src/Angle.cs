using System;
using JetBrains.Annotations;
using DRAVOLIA.Util;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Represents an angle along with utility functions
    /// </summary>
    [PublicAPI]
    public sealed class Angle : FormattableBase
    {
        /// <summary>
        /// The symbol for the degree character appended on degree output
        /// </summary>
        public const string DEGREE_SYMBOL = "°";
        /// <summary>
        /// The symbol for radians
        /// </summary>
        public const string RADIAN_SYMBOL = "rad";

        /// <summary>
        /// Degrees of this angle
        /// </summary>
        public double Degrees { get; private set; } = 0;

        /// <summary>
        /// Construct a new instance of <see cref="Angle"/>
        /// </summary>
        private Angle() { }

        /// <summary>
        /// Construct a new instance of <see cref="Angle"/> from the specified value of degrees
        /// </summary>
        /// <param name="degrees">Degrees of the angle</param>
        private Angle(double degrees)
        {
            // Stored exactly as given; any value, including negative or above 360, is kept until
            // Normalize is called.
            Degrees = degrees;
        }
        /// <summary>
        /// Radians of this angle
        /// </summary>
        public double Radians => MyMath.DegToRad(Degrees);

        /// <summary>
        /// Is this angle normalized?
        /// </summary>
        public bool IsNormalized()
        {
            // Half-open range: 0 counts as normalized but 360 does not, so a full turn normalizes
            // to 0.
            return Degrees >= 0 && Degrees < 360;
        }

        /// <summary>
        /// Normalize this angle between 0 and a full angle
        /// </summary>
        public Angle Normalize()
        {
            // Rounding to five decimals first keeps values such as 359.999999999 from staying just
            // below 360 and lets tiny negatives collapse to 0.
            double val = Math.Round(Degrees, 5);
            // Floor-based wrap also handles negatives, e.g. -30 gives -30 - (-1*360) = 330 and 725
            // gives 725 - 2*360 = 5.
            val -= Math.Floor(val / 360) * 360;
            var retVal = new Angle(val);
            System.Diagnostics.Debug.Assert(retVal.IsNormalized());
            return retVal;
        }

        /// <summary>
        /// Calculate the distance between this angle and another
        /// </summary>
        /// <param name="other">The other angle</param>
        /// <param name="dir">The direction in which the distance should be calculated</param>
        /// <returns>The angle difference</returns>
        public Angle DistanceTo(Angle other, Direction dir)
        {
            // Neither input is normalized here, so the result stays within 0 to 360 only when both
            // angles already lie in that range.
            double dt = Degrees;
            double de = other.Degrees;
            double retVal;
            if (dir == Direction.Cw)
            {
                // Clockwise runs from this angle down to the other, e.g. 10 to 350 clockwise gives
                // 370 - 350 = 20.
                if (dt < de)
                    dt += 360;
                retVal = dt - de;
            }
            else
            {
                // Counterclockwise runs from this angle up to the other, e.g. 350 to 10 gives 370
                // - 350 = 20; equal angles give 0, not a full turn.
                if (other.Degrees < Degrees)
                    de += 360;
                retVal = de - dt;
            }
            return new Angle(retVal);
        }

        public override string ToString(string format)
        {
            // The format argument is ignored; output is always the raw degree value followed by
            // the degree symbol.
            return Degrees + DEGREE_SYMBOL;
        }

        public override bool Equals(object obj)
        {
            var asAngle = obj as Angle;
            // Equality uses the tolerance in DoubleComparer.Accuracy, and 0 and 360 are not equal
            // because no normalization happens.
            return asAngle != null && Degrees.IsEqual(asAngle.Degrees);
        }

        /// <summary>
        /// Sine of this angle
        /// </summary>
        public double Sin() => Math.Sin(Radians);

        /// <summary>
        /// Cosine of this angle
        /// </summary>
        public double Cos() => Math.Cos(Radians);

        public override int GetHashCode()
        {
            // Hashing the exact degrees means two angles that are Equal within tolerance can still
            // hash differently.
            return Degrees.GetHashCode();
        }

        /// <summary>
        /// Direction of rotation for angle calculations
        /// </summary>
        public enum Direction
        {
            Cw,
            Ccw
        }

        /// <summary>
        /// Add two angles
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator +(Angle a, Angle b)
        {
            return new Angle(a.Degrees + b.Degrees);
        }

        /// <summary>
        /// Subtract two angles
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator -(Angle a, Angle b)
        {
            return new Angle(a.Degrees - b.Degrees);
        }

        /// <summary>
        /// Distance ratio between two angles
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator /(Angle a, Angle b)
        {
            // Dividing degrees by degrees yields a plain ratio wrapped in an Angle, e.g. 90 / 360
            // gives an Angle of 0.25.
            return new Angle(a.Degrees / b.Degrees);
        }

        /// <summary>
        /// Divide a angle by a given value
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator /(Angle a, double b)
        {
            return new Angle(a.Degrees / b);
        }

        /// <summary>
        /// Multiply two angles
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator*(Angle a, Angle b)
        {
            // Multiplies raw degree values, e.g. 2 * 3 gives 6 degrees.
            return new Angle(a.Degrees * b.Degrees);
        }

        /// <summary>
        /// Multiply a given value by an angle
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Angle operator*(Angle a, double b)
        {
            return new Angle(a.Degrees * b);
        }

        /// <summary>
        /// Check if a given angle is greater then another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(Angle a, Angle b)
        {
            // Compares raw degrees without normalizing, so 370 counts as greater than 20.
            return a.Degrees > b.Degrees;
        }

        /// <summary>
        /// Check if a given angle is less then another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(Angle a, Angle b)
        {
            return a.Degrees < b.Degrees;
        }

        /// <summary>
        /// Construct an angle from a given number of degrees
        /// </summary>
        /// <param name="degrees">The degree value</param>
        /// <returns></returns>
        public static Angle FromDeg(double degrees)
        {
            return new Angle(degrees);
        }

        /// <summary>
        /// Construct an angle from a given number of radians
        /// </summary>
        /// <param name="rad">The radian value</param>
        /// <returns></returns>
        public static Angle FromRad(double rad)
        {
            // The result is not normalized; a negative input gives negative degrees.
            return new Angle(MyMath.RadToDeg(rad));
        }

        /// <summary>
        /// Get an angle zero in value
        /// </summary>
        public static Angle Zero => new Angle(0);

        /// <summary>
        /// Get an angle related to a full circle
        /// </summary>
        public static Angle Full => new Angle(360);

        /// <summary>
        /// Get an angle related to a half circle
        /// </summary>
        public static Angle Half => new Angle(180);

        /// <summary>
        /// Get an angle related to a quarter of a circle
        /// </summary>
        public static Angle Quarter => new Angle(90);

        /// <summary>
        /// Get an angle related to three quarters of a circle
        /// </summary>
        public static Angle ThreeQuarters => new Angle(270);
    }
}
