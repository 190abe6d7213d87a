/*
 * Camera that remembers the last focused size, a one-unit square at first, and refits it whenever
 * the window resizes or PercentFill changes, with zoom unbounded.
 */
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera
{
    public class Camera3DAutofocus : Camera3D
    {
        private float percentFill = 0.9f;
        private Vector2 focusSize = new Vector2(1);
        public float PercentFill
        {
            get { return percentFill; }
            set
            {
                percentFill = value;
                ZoomToFocus(focusSize, percentFill);
            }
        }

        public Camera3DAutofocus() : base()
        {
            LookAtDir = new Vector3(0, 0, -1);
            UpDir = new Vector3(0, 1, 0);
            // Null removes the clamp; Camera3D's constructor has already reset zoom to 1 under the
            // default bounds.
            ZoomConstraints = null;
        }

        public void Focus(Rectangle2D rec)
        {
            Focus(rec, percentFill);
        }

        /// <summary>
        /// Stores the size but not percentFill, so later refits use the PercentFill field.
        /// </summary>
        public override void Focus(Rectangle2D rec, float percentFill)
        {
            focusSize = rec.Size;
            base.Focus(rec, percentFill);
        }

        protected override void OnWindowSizeChanged()
        {
            base.OnWindowSizeChanged();
            ZoomToFocus(focusSize, percentFill);
        }
    }
}
