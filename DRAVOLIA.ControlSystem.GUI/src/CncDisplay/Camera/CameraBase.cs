/*
 * Lazily cached view and projection matrices: each getter computes its matrix once through the
 * subclass's Recalculate method and reuses it until an Invalidate call clears it. SetWindowSize
 * stores the new dimensions before calling OnWindowSizeChanged, so the hook already sees them.
 */
using SharpDX;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera
{
    public interface ICamera
    {
        Matrix Projection
        {
            get;
        }

        Matrix View
        {
            get;
        }

        void SetWindowSize(int w, int h);
    }

    public abstract class CameraBase : ICamera
    {
        public int WindowWidth { get; protected set; }
        public int WindowHeight { get; protected set; }

        private Matrix? view;
        public Matrix View
        {
            get
            {
                if (!view.HasValue)
                    view = RecalculateView();
                return view.Value;
            }
            // A matrix set here is returned as is until the next InvalidateView.
            protected set
            {
                view = value;
            }
        }

        private Matrix? projection;
        public virtual Matrix Projection
        {
            get
            {
                if (!projection.HasValue)
                    projection = RecalculateProjection();
                return projection.Value;
            }
            protected set
            {
                projection = value;
            }
        }

        protected CameraBase() { }

        public void SetWindowSize(int w, int h)
        {
            WindowWidth = w;
            WindowHeight = h;
            OnWindowSizeChanged();
        }

        protected abstract void OnWindowSizeChanged();

        protected abstract Matrix RecalculateView();

        protected abstract Matrix RecalculateProjection();

        /// <summary>
        /// Only clears the cache; the rebuild waits for the next View read, so several changes cost
        /// one recalculation.
        /// </summary>
        protected void InvalidateView() => view = null;

        protected void InvalidateProjection() => projection = null;
    }
}
