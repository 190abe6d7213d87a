/*
 * Holds X and Y in properties that notify through NotifyBase's SetProperty, for two-way binding.
 * Implicit conversions copy the values to and from the immutable Vector2.
 */
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;

namespace DRAVOLIA.WPFUtil
{
    /// <summary>
    /// Editable, notifying counterpart of <see cref="Vector2"/>; converts to and from it.
    /// </summary>
    public class Vector2Mutable : NotifyBase
    {
        private double x;
        private double y;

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

        public Vector2Mutable() { }

        /// <summary>
        /// Writes the fields directly, so construction raises no change notification.
        /// </summary>
        public Vector2Mutable(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Each conversion builds a new object, so later edits to one side don't reach the other.
        /// </summary>
        public static implicit operator Vector2(Vector2Mutable v) => new Vector2(v.X, v.Y);

        public static implicit operator Vector2Mutable(Vector2 v) => new Vector2Mutable(v.X, v.Y);
    }
}
