// Stand-in for SharpDX.WPF's DXElement: hosts a D3D11 renderer, resizes it with the element, lets
// it draw on every WPF frame and shows the rendered target, read back into a bitmap.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpDX.Direct3D11;

namespace SharpDX.WPF
{
    public class DXElement : FrameworkElement
    {
        private D3D11 renderer;
        private Texture2D readBack;
        private WriteableBitmap bitmap;

        public D3D11 Renderer
        {
            get => renderer;
            set
            {
                renderer = value;
                ResetRenderer();
            }
        }

        public DXElement()
        {
            Loaded += (s, e) => CompositionTarget.Rendering += OnRendering;
            Unloaded += (s, e) => CompositionTarget.Rendering -= OnRendering;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ResetRenderer();
        }

        private void ResetRenderer()
        {
            if (renderer == null)
                return;
            int width = Math.Max(1, (int) ActualWidth);
            int height = Math.Max(1, (int) ActualHeight);
            renderer.Reset(width, height);

            readBack?.Dispose();
            var description = renderer.RenderTarget.Description;
            description.Usage = ResourceUsage.Staging;
            description.BindFlags = BindFlags.None;
            description.CpuAccessFlags = CpuAccessFlags.Read;
            readBack = new Texture2D(renderer.Device, description);
            bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
        }

        private void OnRendering(object sender, EventArgs e)
        {
            if (renderer == null || bitmap == null)
                return;
            renderer.RenderScene(new DrawEventArgs());

            var context = renderer.Device.ImmediateContext;
            context.CopyResource(renderer.RenderTarget, readBack);
            var box = context.MapSubresource(readBack, 0, MapMode.Read, MapFlags.None);
            try
            {
                bitmap.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight),
                    box.DataPointer, box.RowPitch * bitmap.PixelHeight, box.RowPitch);
            }
            finally
            {
                context.UnmapSubresource(readBack, 0);
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The transparent rectangle makes the whole element take mouse and touch input.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (bitmap != null)
                drawingContext.DrawImage(bitmap, new Rect(RenderSize));
        }
    }
}
