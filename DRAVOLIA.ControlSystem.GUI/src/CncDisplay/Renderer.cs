/*
 * A Direct3D 11 renderer that clears to a fixed blue and asks an IRenderable to draw with the
 * camera's view and projection. A RenderDirector decides on each frame whether to draw, is told
 * about resizes and is notified after each draw. The default AlwaysRenderDirector draws every
 * frame.
 */
using DRAVOLIA.ControlSystem.GUI.CncDisplay.Camera;
using SharpDX;
using SharpDX.WPF;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    internal class Renderer : D3D11
    {
        public Color4 ClearColor { get; set; } = new Color4(0.30f, 0.525f, 0.8f, 1.0f);

        public Camera3D Camera { get; set; } = new Camera3D();

        public RenderDirector RenderDirector { get; set; } = new AlwaysRenderDirector();

        protected readonly IRenderable renderable;

        public Renderer(IRenderable renderable) : base(SharpDX.Direct3D.FeatureLevel.Level_11_0)
        {
            this.renderable = renderable;
        }

        public override void Reset(int width, int height)
        {
            base.Reset(width, height);

            // The camera gets the new window size so its projection matches the resized target.
            Camera.SetWindowSize(width, height);
            RenderDirector.ScreenResized();
        }

        public override void RenderScene(DrawEventArgs args)
        { 
            // When the director declines, nothing is drawn, not even the clear.
            if (RenderDirector.ShouldRender())
            {
                base.RenderScene(args);

                Device.ImmediateContext.ClearRenderTargetView(RenderTargetView, ClearColor);

                renderable.Render(Camera.View, Camera.Projection);

                RenderDirector.Rendered();
            }
        }

        public class AlwaysRenderDirector : RenderDirector
        {
            public override bool ShouldRender()
            {
                return true;
            }
        }
    }
}
