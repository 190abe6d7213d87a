/*
 * Adds a notifying Z to Vector2Mutable, with implicit conversions that copy all three components
 * to and from Vector3.
 */
using DRAVOLIA.Geometry;

namespace DRAVOLIA.WPFUtil
{
    /// <summary>
    /// Editable, notifying counterpart of <see cref="Vector3"/>; converts to and from it.
    /// </summary>
    public class Vector3Mutable : Vector2Mutable
    {
        private double z;

        public double Z
        {
            get { return z; }
            set { SetProperty(ref z, value); }
        }

        public Vector3Mutable() { }

        /// <summary>
        /// The base constructor sets X and Y, and z is set here, all without notification.
        /// </summary>
        public Vector3Mutable(double x, double y, double z) : base(x, y)
        {
            this.z = z;
        }

        public static implicit operator Vector3(Vector3Mutable v) => new Vector3(v.X, v.Y, v.Z);

        public static implicit operator Vector3Mutable(Vector3 v) => new Vector3Mutable(v.X, v.Y, v.Z);
    }
}
