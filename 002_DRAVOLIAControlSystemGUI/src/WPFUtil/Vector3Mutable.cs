using DRAVOLIA.Geometry;
using DRAVOLIA.Util;

namespace DRAVOLIA.WPFUtil
{
    /// <summary>
    /// Editable, notifying counterpart of <see cref="Vector3"/>; converts to and from it.
    /// </summary>
    public class Vector3Mutable : NotifyBase
    {
        private double x;
        private double y;
        private double z;

        public double X
        {
            get { return x; }
            set { SetProperty(ref x, value); }
        }

        public double Y
        {
            get { return y; }
            set { SetProperty(ref y, value); }
        }

        public double Z
        {
            get { return z; }
            set { SetProperty(ref z, value); }
        }

        public Vector3Mutable() { }

        public Vector3Mutable(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector3Mutable v) => new Vector3(v.X, v.Y, v.Z);

        public static implicit operator Vector3Mutable(Vector3 v) => new Vector3Mutable(v.X, v.Y, v.Z);
    }
}
