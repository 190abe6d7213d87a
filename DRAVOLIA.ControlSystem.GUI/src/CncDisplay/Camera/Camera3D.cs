/*
 * Orthographic camera for the CNC display. Position, look and up directions build the view matrix.
 * The zoom scale, in window pixels per world unit, divides the window size to build the
 * projection. Each setter of these values clears the matching cached matrix in CameraBase, so the
 * next read rebuilds it.
 */
using System;
using DRAVOLIA.Geometry;
using Matrix = SharpDX.Matrix;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera
{
    public class Camera3D : CameraBase
    {
        private Vector3 position = new Vector3(0, 0, 0);
        private Vector3 lookAtDir = new Vector3(0, 0, -1);
        private Vector3 upDir = new Vector3(0, 1, 0);
        /// <summary>
        /// Window pixels per world unit; written only through ZoomScale, which clamps it.
        /// </summary>
        private float zoomScale;
        private float zNear = 0f;
        private float zFar = 1f;

        public float ZoomAmount { get; set; } = 1.5f;
        public Vector2 ZoomConstraints { get; set; } = new Vector2(0.075, 50);

        public Camera3D()
        {
            Reset();
        }

        protected Vector3 Position
        {
            get { return position; }
            set
            {
                position = value;
                InvalidateView();
            }
        }

        protected Vector3 LookAtDir
        {
            get { return lookAtDir; }
            set
            {
                lookAtDir = value;
                InvalidateView();
            }
        }

        protected Vector3 UpDir
        {
            get { return upDir; }
            set
            {
                upDir = value;
                InvalidateView();
            }
        }

        public float ZNear
        {
            get { return zNear; }
            set
            {
                zNear = value;
                InvalidateProjection();
            }
        }

        public float ZFar
        {
            get { return zFar; }
            set
            {
                zFar = value;
                InvalidateProjection();
            }
        }

        public float ZoomScale
        {
            get { return zoomScale; }
            protected set
            {
                // The constraints can be set to null; then the zoom is unbounded. X is the
                // minimum and Y the maximum.
                if (ZoomConstraints != null)
                    zoomScale = (float)Math.Max(Math.Min(value, ZoomConstraints.Y), ZoomConstraints.X);
                else
                    zoomScale = value;
                InvalidateProjection();
            }
        }

        public enum ZoomType
        {
            Out = 0,
            In = 1
        }
        /// <summary>
        /// Steps in exponent space: at ZoomAmount 1.5 and ZoomScale 1 the log is 0, so Zoom(2)
        /// gives 2.25 and a later Zoom(-1) gives 1.5, each passing the clamp.
        /// </summary>
        public void Zoom(float zoomAmount)
        {
            var pow = Math.Log(ZoomScale, ZoomAmount);
            pow += zoomAmount;
            ZoomScale = (float)Math.Pow(ZoomAmount, pow);
        }

        /// <summary>
        /// Clears zoom and position only; look and up directions keep their values.
        /// </summary>
        public void Reset()
        {
            ResetZoom();
            Position = Vector3.Zero;
        }

        public void ResetZoom()
        {
            ZoomScale = 1;
        }

        public enum Coordinates
        {
            World = 0,
            Screen = 1
        }
        /// <summary>
        /// Screen deltas are pixels, so they are divided by zoom: 30 pixels at ZoomScale 2 move 15
        /// world units.
        /// </summary>
        public void Move(double deltaX, double deltaY, double deltaZ, Coordinates coordinates)
        {
            if (coordinates == Coordinates.Screen)
            {
                deltaX /= ZoomScale;
                deltaY /= ZoomScale;
                deltaZ /= ZoomScale;
            }

            Position += new Vector3(deltaX, deltaY, deltaZ);
        }

        /// <summary>
        /// Right is LookAtDir crossed with UpDir; the vectors are not normalised, so distances are
        /// exact only for unit-length directions.
        /// </summary>
        public void MoveLocal(double right, double up, double front, Coordinates coordinates)
        {
            if (coordinates == Coordinates.Screen)
            {
                right /= ZoomScale;
                up /= ZoomScale;
                front /= ZoomScale;
            }

            Position += LookAtDir * front;
            Position += UpDir * up;
            Position += LookAtDir.Cross(UpDir) * right;
        }

        public void SetRotation(Vector3 lookAtDir, Vector3 upDir)
        {
            LookAtDir = lookAtDir;
            UpDir = upDir;
        }

        protected override void OnWindowSizeChanged()
        {
            InvalidateProjection();
        }

        protected override Matrix RecalculateView()
        {
            // The target is one LookAtDir ahead of Position, so only the direction of LookAtDir
            // matters.
            return Matrix.LookAtRH((Position).ToSharpdxVec(), ((Position) + LookAtDir).ToSharpdxVec(), UpDir.ToSharpdxVec());
        }

        protected override Matrix RecalculateProjection()
        {
            // A window of 800 by 600 pixels at ZoomScale 2 shows 400 by 300 world units.
            return Matrix.OrthoRH(WindowWidth / ZoomScale, WindowHeight / ZoomScale, ZNear, ZFar);
        }

        /// <summary>
        /// Maps a pixel to world XY relative to the window centre: window 800 by 600, mouse (500,
        /// 300), ZoomScale 2 and Position (10, 20) give (60, 20).
        /// </summary>
        public Vector2 GetCoordinatesForMousePosition(Vector2 mousePos)
        {
            double midX = WindowWidth / 2.0;
            double midY = WindowHeight / 2.0;

            Vector2 xyDif = mousePos - new Vector2(midX, midY);
            return (Vector2)Position + xyDif / ZoomScale;
        }

        public virtual void Focus(Rectangle2D rec, float percentFill)
        {
            Position = new Vector3(rec.Center, 0);
            ZoomToFocus(rec.Size, percentFill);
        }

        /// <summary>
        /// Uses the smaller axis ratio so the whole size fits: window 800 by 600 and size 200 by
        /// 100 give ratios 4 and 6, so percentFill 0.9 yields 3.6.
        /// </summary>
        protected void ZoomToFocus(Vector2 size, float percentFill)
        {
            var xZoom = WindowWidth / (float) size.X;
            var yZoom = WindowHeight / (float) size.Y;

            var finalZoom = Math.Min(xZoom, yZoom);
            ZoomScale = finalZoom * percentFill;
        }
    }
}
