using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Immutable from outside: X and Y only have private setters, and operators always return new
    /// instances.
    /// </summary>
    [PublicAPI]
    public class Vector2 : VectorBase
    {
        public const int ELEMENT_COUNT = 2;

        public double X { get; private set; }

        public double Y { get; private set; }

        /// <summary>
        /// Construct a new instance of <see cref="Vector2"/>
        /// </summary>
        public Vector2() : this(0)
        { }

        /// <summary>
        /// Constructs a new vector with same X and Y values
        /// </summary>
        /// <param name="value">The value for X and Y components of this vector</param>
        public Vector2(double value) : this(value, value)
        { }

        /// <summary>
        /// Construct a new instance of <see cref="Vector2"/>
        /// </summary>
        /// <param name="x">The X component of this vector</param>
        /// <param name="y">The Y component of this vector</param>
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Reads only the first two elements; a shorter array throws.
        /// </summary>
        public Vector2(double[] vals)
        {
            X = vals[0];
            Y = vals[1];
        }

        public override string ToString(string format)
        {
            return X + "," + Y;
        }

        public override object Clone()
        {
            return new Vector2(X, Y);
        }

        public override VectorBase Clone(double[] els)
        {
            return new Vector2(els);
        }

        public override bool Equals(object obj)
        {
            var asVec = obj as Vector2;
            // Exact comparison, unlike the tolerant Angle equality; use the precision overload for
            // near matches.
            return asVec != null &&
                   X.Equals(asVec.X) &&
                   Y.Equals(asVec.Y);
        }

        public virtual bool Equals(Vector2 other, double prec)
        {
            // Strictly less than, so a distance exactly equal to the precision is not equal.
            return DistanceTo(other) < prec;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by an odd prime before XOR keeps (a,b) and (b,a) from hashing alike.
                return (X.GetHashCode()*397) ^ Y.GetHashCode();
            }
        }

        public override int ElementCount => ELEMENT_COUNT;

        public Angle AngleTo(Vector2 other)
        {
            Vector2 delta = other - this;
            // Direction from this point to the other, normalized to 0 up to 360; for identical
            // points Atan2(0,0) gives 0.
            return Angle.FromRad(Math.Atan2(delta.Y, delta.X)).Normalize();
        }

        /// <summary>
        /// Add two vectors together
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static Vector2 operator +(Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.X + v2.X, v1.Y + v2.Y);
        }

        /// <summary>
        /// Subtract two vectors together
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static Vector2 operator -(Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.X - v2.X, v1.Y - v2.Y);
        }

        /// <summary>
        /// Multiply a <see cref="Vector2"/> instance with a scalar
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        public static Vector2 operator *(Vector2 v1, double scalar)
        {
            return new Vector2(v1.X * scalar, v1.Y * scalar);
        }

        /// <summary>
        /// Divide a <see cref="Vector2"/> instance by a scalar
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        public static Vector2 operator /(Vector2 v1, double scalar)
        {
            return new Vector2(v1.X / scalar, v1.Y / scalar);
        }

        public override double this[int index]
        {
            get
            {
                if (index == 0)
                    return X;
                if (index == 1)
                    return Y;
                throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public static Vector2 Zero => new Vector2();

        /// <summary>
        /// Calculate the bounding box vectors from a collection of input vectors
        /// </summary>
        /// <param name="vectors">Collection of input vectors</param>
        /// <returns>Two vectors describing the bounding box defining the input dataset</returns>
        public static Tuple<Vector2, Vector2> CalculateBoundingBox(IEnumerable<Vector2> vectors)
        {
            return CalculateBoundingBox(vectors.ToList());
        }

        /// <summary>
        /// Calculate the bounding box vectors from a collection of input vectors
        /// </summary>
        /// <param name="vectors">Collection of input vectors</param>
        /// <returns>Two vectors describing the bounding box defining the input dataset</returns>
        public static Tuple<Vector2, Vector2> CalculateBoundingBox(IList<Vector2> vectors)
        {
            // Min and Max throw on an empty list, so at least one vector is required.
            var xvalues = vectors.Select(v => v.X).ToList();
            double minx = xvalues.Min();
            double maxx = xvalues.Max();
            var yvalues = vectors.Select(v => v.Y).ToList();
            double miny = yvalues.Min();
            double maxy = yvalues.Max();
            return new Tuple<Vector2, Vector2>(new Vector2(minx, miny), new Vector2(maxx, maxy));
        }
    }
}
