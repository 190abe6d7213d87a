/*
 * Tracks one overlapped device I/O request and reports its outcome through the AsyncResult base.
 * Pack pins the buffers and registers the completion callback. The callback frees the native
 * overlapped, completes with a Win32Exception or the output value, then disposes the buffers.
 * EndArray or EndObject cast the result.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using CalreVex.Threading.AsyncProgModel;

namespace CalreVex.IO
{
    internal sealed class DeviceAsyncResult<T> : AsyncResult<object> 
        where T : struct
    {
        public DeviceAsyncResult(DeviceBuffers buffers, AsyncCallback cb, object state)
            : base(cb, state)
        {
            m_buffers = buffers;
        }

        public unsafe NativeOverlapped* Pack()
        {
            var overlapped = new Overlapped(0, 0, IntPtr.Zero, this);
            // Passing both buffer targets pins them while the request is pending, so native code
            // can write into them.
            return overlapped.Pack(IOCompletionCallback,
                                    new object[] { m_buffers.InBufferTarget, m_buffers.OutBufferTarget  });                
        }

        unsafe void IOCompletionCallback(uint errorCode, uint numBytesWritten, NativeOverlapped* pOVERLAP)
        {
            // Freed before the try, so it is released whatever completion does.
            Overlapped.Free(pOVERLAP);
            try
            {
                if (errorCode != 0)
                {
                    SetAsCompleted(new Win32Exception((int)errorCode), false);
                    return;
                }
                object val = m_buffers.OutBufferTarget;
                Type type = val.GetType();
                if (type.IsArray)
                {
                    // Adjust buffer size if smaller than requested
                    T[] array = (T[])val;                    
                    // Shrinks the array to the elements actually written: 10 bytes with a 4-byte T
                    // gives 2 elements, and a partial element is dropped.
                    Array.Resize<T>(ref array, (int)numBytesWritten / Marshal.SizeOf(array.GetType().GetElementType()));
                    val = array;
                }
                SetAsCompleted(val, false);
            }
            finally
            {
                // Clean up
                m_buffers.Dispose();
                m_buffers = null;
            }
        }

        public T[] EndArray()
        {
            return (T[])EndInvoke();
        }

        public T EndObject()
        {
            return (T)EndInvoke();
        }

        private DeviceBuffers m_buffers;
    }
}
