using System;
using System.Runtime.InteropServices;

namespace CalreVex.IO
{
    /// <summary>
    /// Takes in a structure and produces the in and out buffers used
    /// by DeviceIoControl.&nbsp;This is mostly just marshalling and pinning helpers,
    /// but it still fairly handy, as we support null buffers, which is hard to do
    /// manually.
    /// </summary>
    internal sealed partial class DeviceBuffers : SafeHandle
    {
        // Local data:
        private GCHandle inBufferObj;
        /// <summary>
        /// GCHandle is a struct; left unallocated, it stands for no buffer and yields a zero
        /// address and size.
        /// </summary>
        private GCHandle outBufferObj;

        /// <summary>
        /// Pins each buffer that is not null; a null buffer stays unallocated.
        /// </summary>
        public DeviceBuffers(Object inBuffer, Object outBuffer)
            : base(IntPtr.Zero, true)
        {
            if (inBuffer != null)
            {
                inBufferObj = GCHandle.Alloc(inBuffer, GCHandleType.Pinned);
            }
            if (outBuffer != null)
            {
                outBufferObj = GCHandle.Alloc(outBuffer, GCHandleType.Pinned);
            }
        }

        /// <summary>
        /// Frees the pinned input and output buffers.
        /// </summary>
        protected override Boolean ReleaseHandle()
        {
            // GCHandle.Free throws on an unallocated handle, so each side is freed only if it was
            // pinned.
            if (inBufferObj.IsAllocated)
            {
                inBufferObj.Free();
            }
            if (outBufferObj.IsAllocated)
            {
                outBufferObj.Free();
            }
            // true tells the SafeHandle that the release succeeded.
            return true;
        }

        /// <summary>
        /// Returns false if either buffer is allocated.
        /// </summary>
        public override Boolean IsInvalid
        {
            // SafeHandle calls ReleaseHandle only while IsInvalid is false, so a pair with nothing
            // pinned is never released.
            get { return !(inBufferObj.IsAllocated || outBufferObj.IsAllocated); }
        }

        /// <summary>
        /// Returns the pointer/address of the pinned input object.
        /// </summary>
        /// <param name="buffer">The input object to return the address of.</param>
        private static IntPtr AddressOf(GCHandle buffer)
        {
            // No buffer gives a zero address, paired with a size of 0 from ObjectSize.
            if (!buffer.IsAllocated)
            {
                return IntPtr.Zero;
            }
            // The handle must be pinned. For an array this is the address of element 0.
            return buffer.AddrOfPinnedObject();
        }

        /// <summary>
        /// Returns the target object of the pinned input object.
        /// </summary>
        /// <param name="buffer">The input object to return the target object of.</param>
        private static Object TargetOf(GCHandle buffer)
        {
            if (!buffer.IsAllocated)
            {
                return null;
            }
            return buffer.Target;
        }

        /// <summary>
        /// Determines the size of the object.
        /// </summary>
        /// <param name="buffer">The object to determine the size of.</param>
        private static Int32 ObjectSize(GCHandle buffer)
        {
            // For an array the size is Length × marshalled element size, e.g. 4 Int32 elements
            // give 16 bytes. A single struct uses Marshal.SizeOf of its boxed value, and no buffer
            // gives 0.
            if (!buffer.IsAllocated)
            {
                return 0;
            }
            // Check if the target object is an array:
            if (buffer.Target.GetType().IsArray)
            {
                // Cast it to an array type:
                Array arr = (Array)buffer.Target;
                // Get the size
                return arr.Length * Marshal.SizeOf(arr.GetType().GetElementType());
            }
            // Not an array, so just marshal down the type
            return Marshal.SizeOf(buffer.Target);
        }

        /// <summary>
        /// Input buffer.
        /// </summary>
        public IntPtr InBufferAddr { get { return AddressOf(inBufferObj); } }

        /// <summary>
        /// Input buffer's target object.
        /// </summary>
        public Object InBufferTarget  { get { return TargetOf(inBufferObj); } }

        /// <summary>
        /// Input buffer's remaining size.
        /// </summary>
        public Int32 InBufferSize { get { return ObjectSize(inBufferObj); } }

        /// <summary>
        /// Output buffer
        /// </summary>
        public IntPtr OutBufferAddr { get { return AddressOf(outBufferObj); } }

        /// <summary>
        /// Output buffer target object.
        /// </summary>
        public Object OutBufferTarget { get { return TargetOf(outBufferObj); } }

        /// <summary>
        /// Output buffer's remaining size.
        /// </summary>
        public Int32 OutBufferSize { get { return ObjectSize(outBufferObj); } }
    }
}
