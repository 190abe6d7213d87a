// Stand-in for SharpDX.WPF's D3D11 renderer: owns a Direct3D 11 device and an off-screen render
// target of the host's size; RenderScene binds that target and its viewport for the derived
// renderer to draw into.
using System;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Device = SharpDX.Direct3D11.Device;

namespace SharpDX.WPF
{
    public class D3D11
    {
        public Device Device { get; }

        public Texture2D RenderTarget { get; private set; }

        public RenderTargetView RenderTargetView { get; private set; }

        public D3D11(FeatureLevel minLevel)
        {
            Device = new Device(DriverType.Hardware, DeviceCreationFlags.BgraSupport, minLevel);
        }

        /// <summary>
        /// Replaces the render target with one of the given size.
        /// </summary>
        public virtual void Reset(int width, int height)
        {
            RenderTargetView?.Dispose();
            RenderTarget?.Dispose();
            RenderTarget = new Texture2D(Device, new Texture2DDescription
            {
                Width = Math.Max(1, width),
                Height = Math.Max(1, height),
                MipLevels = 1,
                ArraySize = 1,
                Format = Format.B8G8R8A8_UNorm,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
            });
            RenderTargetView = new RenderTargetView(Device, RenderTarget);
        }

        public virtual void RenderScene(DrawEventArgs args)
        {
            var description = RenderTarget.Description;
            Device.ImmediateContext.OutputMerger.SetRenderTargets(RenderTargetView);
            Device.ImmediateContext.Rasterizer.SetViewport(new RawViewportF
            {
                Width = description.Width,
                Height = description.Height,
                MinDepth = 0,
                MaxDepth = 1,
            });
        }
    }

    public class DrawEventArgs : EventArgs
    {
    }
}
