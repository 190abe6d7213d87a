// Part of the USB device stand-in (see Bus.cs): a simulated HID device and the handles opened on
// it. Each handle is a pseudo terminal: the caller reads and writes its slave end, which Mono
// itself opened (so FileStream takes it), and the device serves the master end, one output report
// read and one input report written at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace UsbDevices
{
    public abstract class HidDevice
    {
        protected HidDevice(string path, ushort vendorId, ushort productId, ushort versionNumber,
            short inputReportLength, short outputReportLength, short featureReportLength)
        {
            Path = path;
            VendorId = vendorId;
            ProductId = productId;
            VersionNumber = versionNumber;
            InputReportLength = inputReportLength;
            OutputReportLength = outputReportLength;
            FeatureReportLength = featureReportLength;
        }

        public string Path { get; private set; }
        public ushort VendorId { get; private set; }
        public ushort ProductId { get; private set; }
        public ushort VersionNumber { get; private set; }
        public short InputReportLength { get; private set; }
        public short OutputReportLength { get; private set; }
        public short FeatureReportLength { get; private set; }
        public bool Present { get; internal set; } = true;

        internal readonly List<Connection> Connections = new List<Connection>();

        internal abstract string Manufacturer { get; }
        internal abstract string Product { get; }
        internal abstract string Serial { get; }

        /// <summary>
        /// Fills a feature report whose ID is in byte 0; answers a Win32 error code, 0 for success.
        /// </summary>
        internal virtual int GetFeature(byte[] report)
        {
            return Bus.ERROR_GEN_FAILURE;
        }

        /// <summary>
        /// Takes a feature report whose ID is in byte 0; answers a Win32 error code, 0 for success.
        /// </summary>
        internal virtual int SetFeature(byte[] report)
        {
            return Bus.ERROR_GEN_FAILURE;
        }

        /// <summary>
        /// Takes one output report of OutputReportLength bytes.
        /// </summary>
        internal abstract void OnOutputReport(byte[] report);

        /// <summary>
        /// Sends an input report to every open handle, padded to InputReportLength.
        /// </summary>
        protected void SendInputReport(byte[] report)
        {
            Array.Resize(ref report, InputReportLength);
            lock (Connections)
            {
                foreach (Connection connection in Connections)
                {
                    connection.Write(report);
                }
            }
        }

        internal void HangUp()
        {
            lock (Connections)
            {
                foreach (Connection connection in Connections)
                {
                    connection.HangUp();
                }
            }
        }
    }

    internal sealed class Connection
    {
        private const short POLLIN = 1;
        private static readonly Dictionary<IntPtr, Connection> open = new Dictionary<IntPtr, Connection>();
        private int master;
        private volatile bool hangUp;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("usbshim")]
        private static extern int usbshim_openpty(int reportLength, StringBuilder name, int size);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd fd, UIntPtr count, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, UIntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, UIntPtr count);

        [DllImport("libc")]
        private static extern int close(int fd);

        [DllImport("libc")]
        private static extern int tcflush(int fd, int queue);

        private Connection(HidDevice device, IntPtr handle, int master)
        {
            Device = device;
            Handle = handle;
            this.master = master;
        }

        public HidDevice Device { get; private set; }
        public IntPtr Handle { get; private set; }
        public int NumberOfInputBuffers = 32;

        public static Connection Find(IntPtr handle)
        {
            lock (open)
            {
                Connection connection;
                return open.TryGetValue(handle, out connection) ? connection : null;
            }
        }

        /// <summary>
        /// Opens a handle on the device; answers INVALID_HANDLE_VALUE when no pseudo terminal is left.
        /// </summary>
        public static IntPtr Open(HidDevice device)
        {
            var name = new StringBuilder(256);
            int master = usbshim_openpty(device.InputReportLength, name, name.Capacity);
            if (master < 0)
                return new IntPtr(-1);
            var slave = new FileStream(name.ToString(), FileMode.Open, FileAccess.ReadWrite);
            // The caller's SafeFileHandle owns the descriptor from here on; this stream never closes it.
            IntPtr handle = slave.SafeFileHandle.DangerousGetHandle();
            slave.SafeFileHandle.SetHandleAsInvalid();
            GC.SuppressFinalize(slave);
            var connection = new Connection(device, handle, master);
            lock (open)
            {
                open[handle] = connection;
            }
            lock (device.Connections)
            {
                device.Connections.Add(connection);
            }
            new Thread(connection.Serve) { IsBackground = true, Name = "HID " + device.Product }.Start();
            return handle;
        }

        /// <summary>
        /// Reads output reports until the caller closes the handle or the device is unplugged.
        /// Polls so that an unplug is noticed while no report comes.
        /// </summary>
        private void Serve()
        {
            var report = new byte[Device.OutputReportLength];
            var chunk = new byte[report.Length];
            var fd = new PollFd { fd = master, events = POLLIN };
            int filled = 0;
            while (!hangUp)
            {
                if (poll(ref fd, new UIntPtr(1), 100) <= 0)
                    continue;
                int count = (int)read(master, chunk, new UIntPtr((uint)(report.Length - filled)));
                if (count <= 0)
                    break;
                Buffer.BlockCopy(chunk, 0, report, filled, count);
                filled += count;
                if (filled == report.Length)
                {
                    filled = 0;
                    Device.OnOutputReport((byte[])report.Clone());
                }
            }
            lock (open)
            {
                if (Find(Handle) == this)
                    open.Remove(Handle);
            }
            lock (Device.Connections)
            {
                Device.Connections.Remove(this);
            }
            lock (this)
            {
                // Closing the master makes the caller's reads and writes fail, as on an unplugged device.
                close(master);
                master = -1;
            }
        }

        public void Write(byte[] report)
        {
            lock (this)
            {
                if (master >= 0)
                    write(master, report, new UIntPtr((uint)report.Length));
            }
        }

        public void HangUp()
        {
            hangUp = true;
        }

        /// <summary>
        /// Drops the input reports that the caller has not read yet.
        /// </summary>
        public void FlushInput()
        {
            tcflush(Handle.ToInt32(), 0); // TCIFLUSH
        }
    }
}
