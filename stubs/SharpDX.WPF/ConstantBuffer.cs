// Stand-in for SharpDX.WPF's ConstantBuffer: a Direct3D constant buffer holding one struct value,
// marshalled (so structs with fixed-size arrays work) and padded to a multiple of 16 bytes.
using System;
using System.Runtime.InteropServices;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;

namespace SharpDX.WPF
{
    public class ConstantBuffer<T> : IDisposable where T : struct
    {
        private readonly Device device;
        private readonly int size;

        public Buffer Buffer { get; }

        public ConstantBuffer(Device device)
        {
            this.device = device;
            size = (Marshal.SizeOf(typeof(T)) + 15) / 16 * 16;
            Buffer = new Buffer(device, size, ResourceUsage.Default, BindFlags.ConstantBuffer,
                CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        }

        public T Value
        {
            set
            {
                IntPtr data = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.StructureToPtr(value, data, false);
                    device.ImmediateContext.UpdateSubresource(new DataBox(data), Buffer);
                }
                finally
                {
                    Marshal.FreeHGlobal(data);
                }
            }
        }

        public void Dispose()
        {
            Buffer.Dispose();
        }
    }
}
