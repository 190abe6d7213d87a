using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace CalreVex.IO
{
    /// <summary>
    /// Very cool class for performing IO on a USB device.&nbsp;A straight C# port of the
    /// C++ WINUSBIO API.
    /// </summary>
    public class DeviceIO
    {
        /// <summary>
        /// CharSet.Auto picks CreateFileW on Windows NT, so device paths are passed as UTF-16.
        /// </summary>
        [DllImport("Kernel32", SetLastError = true, CharSet=CharSet.Auto)]
        private static extern SafeFileHandle CreateFile(
            string filename,
            FileAccess desiredAccess,
            FileShare shareMode,
            IntPtr attributes,
            FileMode creationDisposition,
            FileOptions flags,
            IntPtr templateFile);

        /// <summary>
        /// A null overlapped pointer makes the call synchronous; a non-null one lets it return
        /// pending on a handle opened for overlapped IO.
        /// </summary>
        [DllImport("Kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern unsafe Boolean DeviceIoControl(
            SafeFileHandle device,
            Int32 ioControlCode,
            IntPtr inBufferAddr,
            Int32 inBufferSize,
            IntPtr outBufferAddr,
            Int32 outBufferSize,
            out Int32 returned,
            NativeOverlapped* overlapped);


        [DllImport("Kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern unsafe bool CancelIoEx(
            SafeFileHandle device,
            NativeOverlapped* overlapped);

        /// <summary>
        /// Creates a handle to a USB device that can be used in the Get&lt;T&gt; and Set methods of
        /// this class to communicate with a USB device.
        /// </summary>
        /// <param name="deviceName">PathName of the device.&nbsp;This can be retrieved from the
        /// `DevicePathName' property of the device path building call after receiving an 
        /// appropriate device event.</param>
        /// <param name="access">STandard Win32 access requests (GENERIC_READ, GENERIC_WRITE,
        /// GENERIC_EXECUTE, or GENERIC_ALL.</param>
        /// <param name="share">Win32-style share mode.</param>
        /// <param name="useAsync">Specifies if the system should use asynchronous file IO.&nbsp;If
        /// set to true, the system will use FILE_FLAG_OVERLAPPED in the Win32 CreateFile() call, and
        /// both synchronous and asynchronous calls can be used.&nbsp;If set to false, then only
        /// synchronous calls can be made on the returned file handle.</param>
        public static SafeFileHandle OpenDevice(String deviceName, FileAccess access, 
            FileShare share, Boolean useAsync)
        {
            // FileMode.Open requires an existing device. A failed open does not throw here; the
            // returned handle's IsInvalid is true and the code is in Marshal.GetLastWin32Error.
            // FileOptions.Asynchronous maps to FILE_FLAG_OVERLAPPED.
            return CreateFile(deviceName, access, share, IntPtr.Zero, FileMode.Open, 
                useAsync ? FileOptions.Asynchronous : 0, IntPtr.Zero);
        }

        /// <summary>
        /// Cancels any pending IO for a device's file handle.
        /// </summary>
        /// <param name="handle">File handle that was used to create the device, as returned
        /// by OpenDevice().</param>
        /// <returns>True if successful, false if an error occurred.</returns>
        public static unsafe Boolean CancelIo(SafeFileHandle handle)
        {
            // A null overlapped pointer cancels every pending request that this process has issued
            // on the handle, from any thread.
            return CancelIoEx(handle, null);
        }

        /// <summary>
        /// Performs an IOCTL to a device, without sending an input or output buffer.
        /// </summary>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        public static void Set(SafeFileHandle device, DeviceControlCode deviceControlCode)
        {
            Set(device, deviceControlCode, null);
        }

        /// <summary>
        /// Performs an IOCTL on a device.&nbsp;The call carries in input data but provides no output
        /// data.
        /// </summary>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        public static void Set(SafeFileHandle device, DeviceControlCode deviceControlCode, Object inBuffer)
        {
            Int32 returned;
            // The using block unpins both buffers once the synchronous call has returned.
            using (DeviceBuffers buffers = new DeviceBuffers(inBuffer, null))
            {
                // Output size is always 0 here, so any data the device would return is not
                // received.
                Set(device, deviceControlCode, buffers.InBufferAddr, buffers.InBufferSize,
                    buffers.OutBufferAddr, 0, out returned);
            }
        }

        /// <summary>
        /// Performs an IOCTL on a device.&nbsp;The call carries out output data but has no
        /// input data.
        /// </summary>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        public static void GetVoid(SafeFileHandle device, DeviceControlCode deviceControlCode)
        {
            GetVoid(device, deviceControlCode, null);
        }

        /// <summary>
        /// Performs an IOCTL on a device.&nbsp;The input and output portions of the calll are
        /// described by the object type.&nbsp;This method is useful for calling IOCTLs
        /// that either have no input or no output.
        /// </summary>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        public static void GetVoid(SafeFileHandle device, DeviceControlCode deviceControlCode, Object inBuffer)
        {
            // With zero elements the output buffer has zero size and the returned array is
            // discarded.
            GetArray<Byte>(device, deviceControlCode, inBuffer, 0);
        }

        /// <summary>
        /// Performs an asynchronous IOCTL on a device.&nbsp;The input and output portions of the call
        /// are described by the object type.&nbsp;This method is uesful for calling IOCTLs that either
        /// have no input or no output.
        /// </summary>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        /// <param name="cb">User supplied callback delegate to invoke when the device IO has been
        /// completed.</param>
        /// <param name="state">User-supplied state object.</param>
        public static IAsyncResult BeginGetVoid(SafeFileHandle device, DeviceControlCode deviceControlCode,
            Object inBuffer, AsyncCallback cb, Object state)
        {
            // Zero elements means a zero-size output buffer.
            return BeginGetArray<Byte>(device, deviceControlCode, inBuffer, 0, cb, state);
        }

        /// <summary>
        /// Completes an asynchronous call to GetObject.
        /// </summary>
        /// <param name="result">IAsyncResult result object returned from the initiating
        /// BeginGetVoid call.</param>
        public static void EndGetVoid(IAsyncResult result)
        {
            // Byte must match the type used in BeginGetVoid, or the cast inside EndGetArray
            // throws.
            EndGetArray<Byte>(result);
        }

        /// <summary>
        /// Performs an IOCTL on the device without an input object, retrieving
        /// an output object.
        /// </summary>
        /// <typeparam name="T">Type of object retrieved.</typeparam>
        /// <param name="device">Device to communicate with.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <returns>Constructed object of type T, initialized with the data written to
        /// the output buffer by DeviceIoControl(...).</returns>
        public static T GetObject<T>(SafeFileHandle device, DeviceControlCode deviceControlCode) where T : struct
        {
            return GetObject<T>(device, deviceControlCode, null);
        }

        /// <summary>
        /// Performs an IOCTL on the device, passing in a specific object and retrieving
        /// and output object.
        /// </summary>
        /// <typeparam name="T">Type of object retrieved.&nbsp;No default constructor is
        /// required.</typeparam>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        /// <returns>Constructed object of type T, initialized with the data written to
        /// the output buffer by DeviceIoControl(...).&nbsp;This object does not need
        /// a default constructor.&nbsp;If the size of the device's output does not exactly
        /// match the size of T, an ArgumentException is thrown.</returns>
        public static T GetObject<T>(SafeFileHandle device, DeviceControlCode deviceControlCode,
            Object inBuffer) where T : struct
        {
            Int32 returned;
            // The default value supplies the output buffer's size, Marshal.SizeOf(T).
            T ret = new T();
            // ret is boxed when passed as Object, so the device writes into the pinned box, not
            // into the local ret.
            using (DeviceBuffers buffers = new DeviceBuffers(inBuffer, ret))
            {
                Set(device, deviceControlCode, buffers.InBufferAddr, buffers.InBufferSize,
                    buffers.OutBufferAddr, buffers.OutBufferSize, out returned);
                // The result must be read back from the box; ret itself still holds the default
                // value.
                ret = (T)buffers.OutBufferTarget;
            }
            return ret;
        }

        /// <summary>
        /// Performs an IOCTL on the device, passing in a specific object and retrieving
        /// and output object.
        /// </summary>
        /// <typeparam name="T">Type of object retrieved.&nbsp;No default constructor is
        /// required.</typeparam>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        /// <param name="cb">User supplied callback delegate to invoke when the device IO has been
        /// completed.</param>
        /// <param name="state">User-supplied state object.</param>
        /// <returns>IAsyncResult that is used to provide the result to the end call 
        /// (EndGetObject).</returns>
        public unsafe static IAsyncResult BeginGetObject<T>(SafeFileHandle device,
            DeviceControlCode deviceControlCode, Object inBuffer, 
            AsyncCallback cb, Object state) where T : struct
        {

            // Not disposed here unless the call fails at once, because the buffers must stay
            // pinned until the device completes the request; they are handed to the result object.
            DeviceBuffers buffers = new DeviceBuffers(inBuffer, new T());
            DeviceAsyncResult<T> result = new DeviceAsyncResult<T>(buffers, cb, state);
            // Packed before the call because DeviceIoControl needs the overlapped pointer, and the
            // request may still be writing to it after this method returns.
            NativeOverlapped* nativeOverlapped = result.Pack();
            Int32 returned;
            try
            {
                Set(device, deviceControlCode, buffers.InBufferAddr, buffers.InBufferSize,
                    buffers.OutBufferAddr, buffers.OutBufferSize, out returned, nativeOverlapped);
            }
            catch
            {
                // A request that fails at once never completes, so nothing else would free the
                // overlapped or unpin the buffers.
                Overlapped.Free(nativeOverlapped);
                buffers.Dispose();
                throw;
            }
            return result;
        }

        /// <summary>
        /// Completes an asynchronous call to GetObject.
        /// </summary>
        /// <typeparam name="T">Type of object retrieved.&nbsp;No default constructor is
        /// required.</typeparam>
        /// <param name="result">IAsyncResult result object returned from the initiating
        /// BeginGetObject&lt;T&gt; call.</param>
        /// <returns>Constructed object of type T, initialized with the data written to
        /// the output buffer by DeviceIoControl(...) or GetOverlappedResult().</returns>
        public static T EndGetObject<T>(IAsyncResult result) where T : struct
        {
            // The cast needs the same T used in BeginGetObject; a different T throws
            // InvalidCastException.
            return ((DeviceAsyncResult<T>)result).EndObject();
        }

        /// <summary>
        /// Performs and IOCTL on the device, supplying an input object and retrieving
        /// an output array.
        /// </summary>
        /// <typeparam name="T">Output element type.</typeparam>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        /// <param name="maxElements">Maximum elements to return.&nbsp;For some requests
        /// this cannot be determined by the call to DeviceIoControl, and must be preset by
        /// the user.&nbsp;If the parameter has a value of greater or equal to zero, then this class
        /// will remove excess elements.&nbsp;If maxElements equals zero, the array will be
        /// completely empty.&nbsp;This technically means you could call this method
        /// with a type T of Object, a maxElements of zero, and ignore the entire transaction.
        /// If maxElements is less than zero, it will be ignored.</param>
        /// <returns>Array of objects, constructed from the returned data.&nbsp;An ArgumentException
        /// will be thrown if T does not evenly divide the amount of returned data.</returns>
        public static T[] GetArray<T>(SafeFileHandle device, DeviceControlCode deviceControlCode,
            Object inBuffer, Int32 maxElements) where T : struct
        {
            Int32 returned;
            // maxElements sets the output capacity: for Int32 and 8 elements the device gets a
            // 32-byte buffer. A negative value is rejected by array creation.
            T[] ret = new T[maxElements];
            using (DeviceBuffers buffers = new DeviceBuffers(inBuffer, ret))
            {
                // The array is a reference type, so the device writes into ret directly. returned
                // counts the bytes written, and the array is then cut to returned / element size:
                // 12 bytes of Int32 leaves 3 of 8 elements, and integer division drops a partial
                // element.
                Set(device, deviceControlCode, buffers.InBufferAddr, buffers.InBufferSize,
                    buffers.OutBufferAddr, buffers.OutBufferSize, out returned);
            }
            // Resize the array to fit!
            Array.Resize<T>(ref ret, returned / Marshal.SizeOf(typeof(T)));
            return ret;
        }

        /// <summary>
        /// Performs an asynchronous IOCTL on the device, supplying an input object and
        /// retrieving an output array.
        /// </summary>
        /// <typeparam name="T">Output element type.</typeparam>
        /// <param name="device">Device to communicate with.&nbsp;This is returned to
        /// the caller of the TryOpenDevice(...) method.</param>
        /// <param name="deviceControlCode">Device control code that specifies the operation to
        /// be performed.</param>
        /// <param name="inBuffer">Input data to the system;&nbsp;must be a struct, array of structs,
        /// or null.</param>
        /// <param name="maxElements">Maximum elements to return.&nbsp;For some requests
        /// this cannot be determined by the call to DeviceIoControl, and must be preset by
        /// the user.&nbsp;If the parameter has a value of greater or equal to zero, then this class
        /// will remove excess elements.&nbsp;If maxElements equals zero, the array will be
        /// completely empty.&nbsp;This technically means you could call this method
        /// with a type T of Object, a maxElements of zero, and ignore the entire transaction.
        /// If maxElements is less than zero, it will be ignored.</param>
        /// <param name="cb">User supplied callback delegate to invoke when the device IO has been
        /// completed.</param>
        /// <param name="state">User-supplied state object.</param>
        /// <returns>IAsyncResult that is used to provide the result to the end call
        /// (EndGetArray).</returns>
        public unsafe static IAsyncResult BeginGetArray<T>(SafeFileHandle device,
            DeviceControlCode deviceControlCode, Object inBuffer, Int32 maxElements,
            AsyncCallback cb, Object state) where T : struct
        {
            // Capacity is fixed here, as in GetArray, and the buffers stay pinned after return
            // because the request may still be running.
            T[] arr = new T[maxElements];
            DeviceBuffers buffers = new DeviceBuffers(inBuffer, arr);
            DeviceAsyncResult<T> result = new DeviceAsyncResult<T>(buffers, cb, state);
            NativeOverlapped* nativeOverlapped = result.Pack();
            Int32 returned;
            try
            {
                Set(device, deviceControlCode, buffers.InBufferAddr, buffers.InBufferSize,
                    buffers.OutBufferAddr, buffers.OutBufferSize, out returned, nativeOverlapped);
            }
            catch
            {
                // A request that fails at once never completes, so nothing else would free the
                // overlapped or unpin the buffers.
                Overlapped.Free(nativeOverlapped);
                buffers.Dispose();
                throw;
            }
            return result;
        }

        /// <summary>
        /// Completes an asynchronous call to GetArray.
        /// </summary>
        /// <typeparam name="T">Output element type.</typeparam>
        /// <param name="result">IAsyncResult result object returned from the initiating
        /// BeginGetArray&lt;T&gt; call.</param>
        /// <returns>Array of objects, constructed from the returned data.&nbsp;An ArgumentException
        /// will be thrown if T does not evenly divide the amount of returned data.</returns>
        public static T[] EndGetArray<T>(IAsyncResult result) where T : struct
        {
            // The cast needs the same T used in BeginGetArray; a different T throws
            // InvalidCastException.
            return ((DeviceAsyncResult<T>)result).EndArray();
        }

        /// <summary>
        /// Implements the public Set method, discarding the count of returned bytes.
        /// </summary>
        /// <param name="device">Device to operate on.</param>
        /// <param name="deviceControlCode">IOCTL to perform.</param>
        /// <param name="inBufferAddr">Address of the input buffer memory.</param>
        /// <param name="inBufferSize">Size of the input buffer memory.</param>
        /// <param name="outBufferAddr">Address of the output buffer memory.</param>
        /// <param name="outBufferSize">Size of the output buffer memory.</param>
        private static void Set(SafeFileHandle device, DeviceControlCode deviceControlCode,
            IntPtr inBufferAddr, Int32 inBufferSize, IntPtr outBufferAddr, Int32 outBufferSize)
        {
            Int32 returned;
            Set(device, deviceControlCode, inBufferAddr, inBufferSize, outBufferAddr,
                outBufferSize, out returned);
        }

        /// <summary>
        /// Implements the public Set method (sans the object return), usually called
        /// by the Get&lt;T&gt; methods that retrieve an actual object.
        /// </summary>
        /// <param name="device">Device to operate on.</param>
        /// <param name="deviceControlCode">IOCTL to perform.</param>
        /// <param name="inBufferAddr">Address of the input buffer memory.</param>
        /// <param name="inBufferSize">Size of the input buffer memory.</param>
        /// <param name="outBufferAddr">Address of the output buffer memory.</param>
        /// <param name="outBufferSize">Size of the output buffer memory.</param>
        /// <param name="returned">Returned bytes from DeviceIoControl(...).</param>
        private static unsafe void Set(SafeFileHandle device, DeviceControlCode deviceControlCode,
            IntPtr inBufferAddr, Int32 inBufferSize, IntPtr outBufferAddr, Int32 outBufferSize, out Int32 returned)
        {
            // A null overlapped pointer keeps this path synchronous, so returned is final when the
            // call returns.
            Set(device, deviceControlCode, inBufferAddr, inBufferSize, outBufferAddr,
                outBufferSize, out returned, null);
        }

        /// <summary>
        /// Implements the public Set method, which can be both synchronous or
        /// asynchronous.
        /// </summary>
        /// <param name="device">Device to operate on.</param>
        /// <param name="deviceControlCode">IOCTL to perform.</param>
        /// <param name="inBufferAddr">Address of the input buffer memory.</param>
        /// <param name="inBufferSize">Size of the input buffer memory.</param>
        /// <param name="outBufferAddr">Address of the output buffer memory.</param>
        /// <param name="outBufferSize">Size of the output buffer memory.</param>
        /// <param name="returned">Returned bytes from DeviceIoControl(...).</param>
        private static unsafe void Set(SafeFileHandle device, DeviceControlCode deviceControlCode,
            IntPtr inBufferAddr, Int32 inBufferSize, IntPtr outBufferAddr, Int32 outBufferSize, 
            out Int32 returned, NativeOverlapped* overlapped)
        {
            if (!DeviceIoControl(device, deviceControlCode.Code, inBufferAddr, inBufferSize,
                outBufferAddr, outBufferSize, out returned, overlapped))
            {
                // Read right after the call, before any other call can overwrite the thread's last
                // error.
                Int32 lastError = Marshal.GetLastWin32Error();
                // Any failure other than a queued overlapped request throws Win32Exception.
                if (lastError != 997) // NOT 'ERROR_IO_PENDING'
                    throw new Win32Exception(lastError);
            }
        }
    }
}
