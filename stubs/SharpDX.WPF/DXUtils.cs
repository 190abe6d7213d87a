// Stand-in for SharpDX.WPF's DXUtils and DisposeGroup: vertex buffer creation and a group that
// disposes what was added to it, last first.
using System;
using System.Collections.Generic;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;

namespace SharpDX.WPF
{
    public static class DXUtils
    {
        public static Buffer CreateBuffer<T>(Device device, T[] vertices) where T : struct
        {
            return Buffer.Create(device, BindFlags.VertexBuffer, vertices);
        }
    }

    public class DisposeGroup : IDisposable
    {
        private readonly Stack<IDisposable> items = new Stack<IDisposable>();

        public T Add<T>(T item) where T : IDisposable
        {
            items.Push(item);
            return item;
        }

        public void Dispose()
        {
            while (items.Count > 0)
                items.Pop()?.Dispose();
        }
    }
}
