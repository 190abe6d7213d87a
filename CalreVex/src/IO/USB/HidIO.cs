using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace CalreVex.IO.USB
{
    /// <summary>
    /// Interface for HID device (embedded in USB firmware)
    /// </summary>
    public class HidIO : IDisposable
    {
        /// <summary>
        /// Create HID device interface from device path name (from device
        /// management)
        /// </summary>
        /// <param name="devPathName"></param>
        /// <param name="isAsync"></param>
        public HidIO(string devPathName, bool isAsync = true)
        {
            DevicePathName = devPathName;
            SafeFileHandle handle = 
                DeviceIO.OpenDevice(devPathName, 
                                    FileAccess.ReadWrite, 
                                    FileShare.ReadWrite, 
                                    isAsync);
            // On an invalid handle the constructor returns without throwing. Attributes and
            // capabilities stay zero, Handle is null, and writes and Flush raise
            // ObjectDisposedException.
            if (!handle.IsInvalid)
            {
                try
                {
                    m_hidAttributes = new NativeMethods.HIDD_ATTRIBUTES();
                    // Size must be set before the call, because the API uses it to check the
                    // structure.
                    m_hidAttributes.Size = 
                        Marshal.SizeOf(m_hidAttributes);
                    if (!NativeMethods.HidD_GetAttributes(handle, ref m_hidAttributes))
                    {
                        throw new Win32Exception();
                    }

                    // Extract capabilities
                    IntPtr preparsedData = new IntPtr();
                    // Preparsed data is allocated by the driver and must be released with
                    // HidD_FreePreparsedData once the capabilities are copied out.
                    if (NativeMethods.HidD_GetPreparsedData(handle, ref preparsedData))
                    {
                        int rc = NativeMethods.HidP_GetCaps(preparsedData,
                                                            ref m_hidCapabilities);
                        if (rc == 0)
                        {
                            throw new Win32Exception();
                        }
                        // Clean up
                        NativeMethods.HidD_FreePreparsedData(ref preparsedData);
                    }
                    else
                    {
                        throw new Win32Exception();
                    }

                    // The stream takes over the handle, so disposing it closes the device. isAsync
                    // must match the flag the handle was opened with. HidBufferSize is the stream's
                    // own buffer, not a report size.
                    m_fileStream = new FileStream(handle, FileAccess.ReadWrite, 
                                                  HidBufferSize, isAsync);
                }
                catch
                {
                    // The stream has not taken the handle yet, so a failure here closes it.
                    handle.Dispose();
                    throw;
                }
            }    
        }

        /// <summary>
        /// Get device path names from device management
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDevicePathNames()
        {
            // HID class GUID
            Guid classGuid = new Guid();
            // Fills in the HID interface class GUID that device installation enumerates by.
            NativeMethods.HidD_GetHidGuid(ref classGuid);
            // Create device install instance
            DeviceInstall hidDeviceInstall = new DeviceInstall(classGuid);
            // Return device paths
            return new List<string>(hidDeviceInstall.GetDevicePathNames());
        }

        /// <summary>
        /// Path name of device interface in device management
        /// </summary>
        public string DevicePathName { get; private set; }
        
        /// <summary>
        /// HID device handle
        /// </summary>
        public SafeFileHandle Handle 
        {
            get
            {
                // Convert HID file handle to SafeFileHandle (from stream)
                return m_fileStream?.SafeFileHandle;
            }
        }

        /// <summary>
        /// Cancel pending I/O on the device
        /// </summary>
        /// <returns></returns>
        public bool CancelIo()
        {
            return DeviceIO.CancelIo(Handle);
        }

        /// <summary>
        /// Size of feature report in bytes
        /// </summary>
        public int FeatureReportByteLength 
        {
            get { return m_hidCapabilities.FeatureReportByteLength; }
        } 

        /// <summary>
        /// Size of input report in bytes
        /// </summary>
        public int InputReportByteLength 
        {
            get { return m_hidCapabilities.InputReportByteLength; }
        } 

        /// <summary>
        /// Size of output report in bytes
        /// </summary>
        public int OutputReportByteLength 
        {
            get { return m_hidCapabilities.OutputReportByteLength; }
        }

        /// <summary>
        /// Set feature report (synchronous)
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="report"></param>
        public void SetFeature(byte reportId, byte[] report)
        {
            // One byte is reserved for the report id, so report may hold at most
            // FeatureReportByteLength - 1 bytes. For example, a length of 9 allows 8 bytes.
            // Shorter reports are zero-padded.
            if (report.Length >= FeatureReportByteLength)
            {
                throw new System.ArgumentOutOfRangeException("report", 
                    "Report length should be less than FeatureReportByteLength");
            }

            // The buffer is always the full feature length, with the report id in byte 0.
            byte[] buffer = new byte[FeatureReportByteLength];
            buffer[0] = reportId;
            report.CopyTo(buffer, 1);
            if (!NativeMethods.HidD_SetFeature(Handle,
                                                buffer,
                                                buffer.Length))
            {
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Get feature report (synchronous)
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public byte[] GetFeature(byte reportId)
        {
            // The returned array keeps the report id in byte 0, unlike input reports, where it is
            // split off.
            byte[] buffer = new byte[FeatureReportByteLength];
            buffer[0] = reportId;
            if (!NativeMethods.HidD_GetFeature(Handle,
                                                buffer,
                                                buffer.Length))
            {
                throw new Win32Exception();
            }
            return buffer;
        }

        /// <summary>
        /// Start receiving input reports asynchronously
        /// </summary>
        public void StartInputReports()
        {
            BeginAsyncReads();
        }

        private void BeginAsyncReads()
        {
            byte[] buffer = new byte[InputReportByteLength];
            // Each read gets a new buffer, passed as the state, so the callback knows which array
            // was filled. After Dispose no read starts and nothing is raised.
            m_fileStream?.BeginRead(buffer, 0, buffer.Length, BeginAsyncReadsCallback, buffer);
        }

        /// <summary>
        /// Raised on reception on input report
        /// </summary>
        public event EventHandler<InputReportEventArgs> InputReportEvent;

        private void BeginAsyncReadsCallback(IAsyncResult result)
        {
            // Any caught exception ends the read chain, because no new read is begun.
            try
            {
                // Handlers run on this callback's thread before the next read is queued, so a slow
                // handler delays reception. A null stream means Dispose ran, so the chain stops.
                // Copied to a local so a concurrent Dispose that nulls the field cannot strike
                // between the check and the use.
                FileStream fileStream = m_fileStream;
                if (fileStream != null)
                {
                    // End previous read
                    int numRead = fileStream.EndRead(result);
                    // pass back input report                
                    InputReportEvent?.Invoke(this, new InputReportEventArgs((byte[])result.AsyncState, numRead));
                    // Begin new read close previous read
                    BeginAsyncReads();
                }
            }
            catch(OperationCanceledException)  // Cancel
            {
                // Cancellation is the only ending reported to subscribers, as an event with
                // Cancelled true and empty data. Dispose and I/O errors end silently.
                InputReportEvent?.Invoke(this, new InputReportEventArgs()); 
            }
            catch (ObjectDisposedException)
            {
                // Shutting down
            }
            catch (System.IO.IOException)
            {
                // Device unplugged or error
                // Shutting down
            }
        }

        /// <summary>
        /// Number of input buffers in ring buffer (driver)
        /// This number will reduced missed reports
        /// Minimum number of input buffers is 2; maximum is 512      
        /// </summary>
        public int NumberOfInputBuffers
        {
            get
            {
                // The call's result is ignored, so 2 is returned when it fails.
                int numOfInputBuffers = 2;
                NativeMethods.HidD_GetNumInputBuffers(Handle,
                                                        ref numOfInputBuffers);
                return numOfInputBuffers;
            }
            set
            {
                // A value the driver does not accept makes the call fail, and this throws.
                if (!NativeMethods.HidD_SetNumInputBuffers(Handle, value))
                {
                    throw new Win32Exception();
                }
            }
        }

        /// <summary>
        /// USB vendor id
        /// </summary>
        public UInt16 VendorID
        {
            get { return m_hidAttributes.VendorID; }
        }

        /// <summary>
        /// Get USB device serial number string based on manufacturer
        /// </summary>
        /// <returns>Serial number string</returns>
        public string GetSerialNumberString()
        {
            // Failure yields an empty string rather than an exception, unlike the feature report
            // calls.
            StringBuilder buffer = new StringBuilder(256);
            bool rc = NativeMethods.HidD_GetSerialNumberString(Handle, 
                                                buffer, 
                                                (uint)buffer.Capacity);
            return rc ? buffer.ToString() : String.Empty;
        }

        /// <summary>
        /// USB device manufacturer string
        /// </summary>
        /// <returns></returns>
        public string GetManufacturerString()
        {
            StringBuilder buffer = new StringBuilder(256);
            bool rc = NativeMethods.HidD_GetManufacturerString(Handle,
                                                buffer,
                                                (uint)buffer.Capacity);
            return rc ? buffer.ToString() : String.Empty;
        }

        /// <summary>
        /// USB device string based on manufacturer
        /// </summary>
        /// <returns></returns>
        public string GetProductString()
        {
            StringBuilder buffer = new StringBuilder(256);
            bool rc = NativeMethods.HidD_GetProductString(Handle,
                                                buffer,
                                                (uint)buffer.Capacity);
            return rc ? buffer.ToString() : String.Empty;
        }

        /// <summary>
        /// USB product id
        /// </summary>
        public UInt16 ProductID
        {
            get { return m_hidAttributes.ProductID; }
        }

        /// <summary>
        /// USB version number of device
        /// </summary>
        public UInt16 VersionNumber
        {
            get { return m_hidAttributes.VersionNumber; }
        }

        /// <summary>
        /// Flush output buffer
        /// </summary>
        public virtual void Flush()
        {
            // Copied to a local so a concurrent Dispose that nulls the field cannot strike between
            // the check and the use.
            FileStream fileStream = m_fileStream;
            // Clears the driver's queued input reports first, then the stream's buffered data.
            if (fileStream != null)
            {
                // Clear driver buffers
                if (!NativeMethods.HidD_FlushQueue(fileStream.SafeFileHandle))
                {
                    throw new Win32Exception();
                }

                // Flush buffers
                fileStream.Flush();
            }
            else
            {
                throw new ObjectDisposedException(ToString());
            }
        }

        /// <summary>
        /// Write to output buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void WriteOutputReport(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // offset plus count must fit, e.g. offset 2 and count 8 need at least 10 bytes.
            if (buffer.Length < count + offset)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Bytes are written unchanged. No report id is prepended here, unlike SetFeature, so
            // the caller supplies it.
            if (count > OutputReportByteLength)
            {
                throw new ArgumentOutOfRangeException("count", "Count greater than OutputReportByteLength");
            }

            // Get output stream
            FileStream fileStream = m_fileStream;
            if (fileStream != null)
            {
                // Write to output buffer, then flush it, so a report shorter than the stream's
                // buffer goes out now and on its own instead of merging with the next one.
                fileStream.Write(buffer, offset, count);
                fileStream.Flush();
            }
            else
            {
                throw new ObjectDisposedException(ToString());
            }
        }

        /// <summary>
        /// Dispose device
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. Only the managed stream is released, and closing it also
            // closes the device handle.
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_fileStream != null)
                    {
                        m_fileStream.Dispose();
                        m_fileStream = null;
                    }
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Dispose HID interface
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private const int HidBufferSize = 64;
        private bool m_disposed = false;
        private NativeMethods.HIDD_ATTRIBUTES m_hidAttributes;
        private NativeMethods.HIDP_CAPS m_hidCapabilities;
        private FileStream m_fileStream;
    }

    /// <summary>
    /// Stores input report from device
    /// </summary>
    public class InputReportEventArgs : EventArgs
    {
        /// <summary>
        /// Create input report from incomplete read (cancelled)
        /// </summary>
        public InputReportEventArgs()
        {
            // ReportId stays 0 and GetReportData returns an empty array.
            Cancelled = true;
            m_data = new byte[0];
        }

        /// <summary>
        /// Create input report from read buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="numRead"></param>
        /// <returns></returns>
        public InputReportEventArgs(byte[] buffer, int numRead)
        {
            // For example, numRead 5 with buffer {3, a, b, c, d} gives ReportId 3 and data {a, b,
            // c, d}.
            if (numRead > 0)
            {
                ReportId = buffer[0];
                m_data = new byte[numRead - 1];
                buffer.Skip(1).Take(numRead - 1).ToArray().CopyTo(m_data, 0);
            }
            else
            {
                ReportId = 0;
                // A zero-length read keeps the whole, unfilled buffer as data without copying it.
                m_data = buffer;
            }
        }
        /// <summary>
        /// Return array of input report data
        /// </summary>
        /// <returns></returns>
        public byte[] GetReportData()
        {
            // Each caller gets its own copy, so one handler cannot change the data other handlers
            // of the same event see.
            return (byte[])m_data.Clone();
        }

        /// <summary>
        /// Test whether read was cancelled
        /// </summary>
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Get input report HID ReportId
        /// </summary>
        public byte ReportId { get; private set; }

        private byte[] m_data;
    }
}
