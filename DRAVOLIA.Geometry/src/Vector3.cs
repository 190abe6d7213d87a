/*
 * Three-component vector built on Vector2. X and Y stay in the base, Z is set once by the
 * constructor, and the indexer, element count, equality, hash, string form and cloning each extend
 * the base's handling of X and Y with Z. The operators return new vectors and leave both operands
 * unchanged. DirectionTo chains subtraction, the base's Length and division.
 */
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// A <see cref="Vector2"/> with a Z component; immutable like its base.
    /// </summary>
    [PublicAPI]
    public class Vector3 : Vector2
    {
        /// <summary>
        /// Hides the base constant, so code that reads Vector2.ELEMENT_COUNT by name still gets the
        /// base value, while the virtual ElementCount reports 3 through any reference.
        /// </summary>
        public new const int ELEMENT_COUNT = 3;

        public double Z { get; private set; }

        public Vector3(double x, double y, double z) : base(x, y)
        {
            Z = z;
        }

        public Vector3(Vector2 xy, double z) : this(xy.X, xy.Y, z)
        { }

        public Vector3() : this(0, 0, 0)
        { }

        public new static Vector3 Zero => new Vector3(0, 0, 0);

        public override int ElementCount => ELEMENT_COUNT;

        /// <summary>
        /// Only index 2 is answered here; every other index, out-of-range ones included, goes to
        /// the base indexer.
        /// </summary>
        public override double this[int index] => index == 2 ? Z : base[index];

        /// <summary>
        /// The unit vector pointing from this point to the other one; the zero vector to itself.
        /// </summary>
        public Vector3 DirectionTo(Vector3 other)
        {
            Vector3 delta = other - this;
            double length = delta.Length();
            // A length of exactly zero returns Zero instead of dividing 0 by 0, which would fill
            // every component with NaN.
            return length == 0 ? Zero : delta / length;
        }

        public Vector3 Cross(Vector3 other)
        {
            // For example, (1,0,0) × (0,1,0) gives X = 0*0 − 0*1 = 0, Y = 0*0 − 1*0 = 0 and Z =
            // 1*1 − 0*0 = 1, so (0,0,1).
            return new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        public override string ToString(string format)
        {
            // The format is passed only to the base; Z is appended with its default formatting.
            return base.ToString(format) + "," + Z;
        }

        public override object Clone()
        {
            return new Vector3(X, Y, Z);
        }

        public override VectorBase Clone(double[] els)
        {
            // Reads only els[0] to els[2]: a shorter array throws IndexOutOfRangeException, and
            // extra elements are ignored.
            return new Vector3(els[0], els[1], els[2]);
        }

        public override bool Equals(object obj)
        {
            // obj must itself be a Vector3, so a Vector2 with equal X and Y never equals a
            // Vector3.
            return obj is Vector3 other && base.Equals(other) && Z.Equals(other.Z);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The base hash is multiplied by 397 before the XOR so that Z is mixed in apart
                // from X and Y; unchecked lets the product wrap instead of throwing.
                return (base.GetHashCode()*397) ^ Z.GetHashCode();
            }
        }

        public static Vector3 operator +(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }

        public static Vector3 operator -(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        public static Vector3 operator *(Vector3 v1, double scalar)
        {
            return new Vector3(v1.X * scalar, v1.Y * scalar, v1.Z * scalar);
        }

        public static Vector3 operator /(Vector3 v1, double scalar)
        {
            return new Vector3(v1.X / scalar, v1.Y / scalar, v1.Z / scalar);
        }
    }
}
