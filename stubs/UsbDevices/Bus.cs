// Stand-in for the USB bus and for the Windows HID, setupapi, kernel32 and user32 calls that
// CalreVex makes, for Mono on Linux. usbshim.c forwards each call here by name; the bus holds one
// simulated CP2110 and one simulated Microchip HID bootloader, lists them to setupapi, opens them
// for CreateFile and delivers WM_DEVICECHANGE to the windows registered for notifications when a
// test plugs or unplugs one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace UsbDevices
{
    public static class Bus
    {
        private delegate IntPtr Dispatcher(string function, IntPtr args, out int error);

        internal const int ERROR_INVALID_FUNCTION = 1, ERROR_FILE_NOT_FOUND = 2, ERROR_INVALID_HANDLE = 6,
            ERROR_GEN_FAILURE = 31, ERROR_INVALID_PARAMETER = 87, ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_NO_MORE_ITEMS = 259, ERROR_DEVICE_NOT_CONNECTED = 1167, ERROR_NOT_FOUND = 1168;
        private const int WM_DEVICECHANGE = 0x219, DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004,
            DBT_DEVTYP_DEVICEINTERFACE = 5, HIDP_STATUS_SUCCESS = 0x00110000;
        private static readonly IntPtr True = new IntPtr(1), InvalidHandle = new IntPtr(-1);

        /// <summary>
        /// Interface class of HID devices, as HidD_GetHidGuid answers it.
        /// </summary>
        public static readonly Guid HidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");

        public static readonly CP2110Device CP2110 = new CP2110Device();
        public static readonly HidBootloaderDevice Bootloader = new HidBootloaderDevice();
        private static readonly HidDevice[] devices = { CP2110, Bootloader };

        private static readonly Dispatcher dispatcher = Dispatch;
        private static readonly Dictionary<IntPtr, List<string>> deviceInfoSets = new Dictionary<IntPtr, List<string>>();
        private static readonly Dictionary<IntPtr, IntPtr> notifications = new Dictionary<IntPtr, IntPtr>();
        private static long lastToken;

        [DllImport("usbshim")]
        private static extern void usbshim_attach(Dispatcher dispatcher);

        /// <summary>
        /// Called by the native part on its first call: hands it the C# entry point.
        /// </summary>
        public static void Attach()
        {
            usbshim_attach(dispatcher);
        }

        /// <summary>
        /// Detaches a device: its open handles fail from now on, and the registered windows get
        /// DBT_DEVICEREMOVECOMPLETE.
        /// </summary>
        public static void Unplug(HidDevice device)
        {
            device.Present = false;
            device.HangUp();
            Broadcast(device, DBT_DEVICEREMOVECOMPLETE);
        }

        /// <summary>
        /// Attaches a device again; the registered windows get DBT_DEVICEARRIVAL.
        /// </summary>
        public static void Plug(HidDevice device)
        {
            device.Present = true;
            Broadcast(device, DBT_DEVICEARRIVAL);
        }

        private static IntPtr NewToken()
        {
            return new IntPtr(System.Threading.Interlocked.Increment(ref lastToken));
        }

        private static IntPtr Fail(int code, out int error)
        {
            error = code;
            return IntPtr.Zero;
        }

        private static IntPtr Dispatch(string function, IntPtr args, out int error)
        {
            error = 0;
            try
            {
                return Call(function, i => Marshal.ReadIntPtr(args, i * IntPtr.Size), out error);
            }
            catch (Exception)
            {
                // Nothing may unwind into the native caller.
                return Fail(ERROR_GEN_FAILURE, out error);
            }
        }

        private static IntPtr Call(string function, Func<int, IntPtr> arg, out int error)
        {
            error = 0;
            switch (function)
            {
                case "HidD_GetHidGuid":
                    Marshal.StructureToPtr(HidGuid, arg(0), false);
                    return IntPtr.Zero;
                case "SetupDiGetClassDevs":
                {
                    Guid guid = (Guid)Marshal.PtrToStructure(arg(0), typeof(Guid));
                    IntPtr set = NewToken();
                    lock (deviceInfoSets)
                    {
                        deviceInfoSets[set] = devices.Where(d => d.Present && guid == HidGuid).Select(d => d.Path).ToList();
                    }
                    return set;
                }
                case "SetupDiEnumDeviceInterfaces":
                {
                    // SP_DEVICE_INTERFACE_DATA: cbSize, InterfaceClassGuid at 4, Flags at 20, Reserved
                    // at 24, which keeps the index for SetupDiGetDeviceInterfaceDetail.
                    List<string> paths;
                    int index = (int)arg(3);
                    lock (deviceInfoSets)
                    {
                        if (!deviceInfoSets.TryGetValue(arg(0), out paths))
                            return Fail(ERROR_INVALID_HANDLE, out error);
                    }
                    if (index >= paths.Count)
                        return Fail(ERROR_NO_MORE_ITEMS, out error);
                    Marshal.StructureToPtr(HidGuid, arg(4) + 4, false);
                    Marshal.WriteInt32(arg(4), 20, 1);
                    Marshal.WriteIntPtr(arg(4), 24, new IntPtr(index));
                    return True;
                }
                case "SetupDiGetDeviceInterfaceDetail":
                {
                    // SP_DEVICE_INTERFACE_DETAIL_DATA: cbSize, then the path in Mono's CharSet.Auto,
                    // which is UTF-8.
                    List<string> paths;
                    lock (deviceInfoSets)
                    {
                        if (!deviceInfoSets.TryGetValue(arg(0), out paths))
                            return Fail(ERROR_INVALID_HANDLE, out error);
                    }
                    byte[] path = Encoding.UTF8.GetBytes(paths[(int)Marshal.ReadIntPtr(arg(1), 24)] + "\0");
                    if (arg(4) != IntPtr.Zero)
                        Marshal.WriteInt32(arg(4), 4 + path.Length);
                    if (arg(2) == IntPtr.Zero || (int)arg(3) < 4 + path.Length)
                        return Fail(ERROR_INSUFFICIENT_BUFFER, out error);
                    Marshal.Copy(path, 0, arg(2) + 4, path.Length);
                    return True;
                }
                case "SetupDiDestroyDeviceInfoList":
                    lock (deviceInfoSets)
                    {
                        return deviceInfoSets.Remove(arg(0)) ? True : Fail(ERROR_INVALID_HANDLE, out error);
                    }
                case "CreateFile":
                {
                    string path = Marshal.PtrToStringAnsi(arg(0));
                    HidDevice device = devices.FirstOrDefault(d => d.Present && string.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase));
                    IntPtr handle = device == null ? InvalidHandle : Connection.Open(device);
                    if (handle == InvalidHandle)
                        error = ERROR_FILE_NOT_FOUND;
                    return handle;
                }
                case "RegisterDeviceNotification":
                {
                    // The filter is a DEV_BROADCAST_DEVICEINTERFACE; only HID interfaces come and go here.
                    if (Marshal.ReadInt32(arg(1), 4) != DBT_DEVTYP_DEVICEINTERFACE)
                        return Fail(ERROR_INVALID_PARAMETER, out error);
                    IntPtr registration = NewToken();
                    if ((Guid)Marshal.PtrToStructure(arg(1) + 12, typeof(Guid)) == HidGuid)
                    {
                        lock (notifications)
                        {
                            notifications[registration] = arg(0);
                        }
                    }
                    return registration;
                }
                case "UnregisterDeviceNotification":
                    lock (notifications)
                    {
                        notifications.Remove(arg(0));
                    }
                    return True;
                case "HidD_FreePreparsedData":
                    return True;
                case "HidP_GetCaps":
                {
                    // The preparsed data handed out is the device handle itself.
                    Connection preparsed = Connection.Find(arg(0));
                    if (preparsed == null)
                        return new IntPtr(unchecked((int)0xC0110001)); // HIDP_STATUS_INVALID_PREPARSED_DATA
                    HidDevice device = preparsed.Device;
                    short[] caps = { 0x01, unchecked((short)0xFF00), device.InputReportLength, device.OutputReportLength,
                        device.FeatureReportLength };
                    Marshal.Copy(caps, 0, arg(1), caps.Length);
                    return new IntPtr(HIDP_STATUS_SUCCESS);
                }
            }

            Connection connection = Connection.Find(arg(0));
            if (connection == null)
                return Fail(ERROR_INVALID_HANDLE, out error);
            HidDevice hid = connection.Device;
            if (!hid.Present)
                return Fail(ERROR_DEVICE_NOT_CONNECTED, out error);
            switch (function)
            {
                case "HidD_GetAttributes":
                    // HIDD_ATTRIBUTES: Size, then VendorID, ProductID and VersionNumber.
                    Marshal.Copy(new[] { (short)hid.VendorId, (short)hid.ProductId, (short)hid.VersionNumber }, 0, arg(1) + 4, 3);
                    return True;
                case "HidD_GetPreparsedData":
                    Marshal.WriteIntPtr(arg(1), connection.Handle);
                    return True;
                case "HidD_GetFeature":
                case "HidD_SetFeature":
                {
                    int length = (int)arg(2);
                    if (length < 1 || length > hid.FeatureReportLength)
                        return Fail(ERROR_INVALID_PARAMETER, out error);
                    var report = new byte[hid.FeatureReportLength];
                    Marshal.Copy(arg(1), report, 0, length);
                    error = function == "HidD_GetFeature" ? hid.GetFeature(report) : hid.SetFeature(report);
                    if (error != 0)
                        return IntPtr.Zero;
                    Marshal.Copy(report, 0, arg(1), length);
                    return True;
                }
                case "HidD_GetNumInputBuffers":
                    Marshal.WriteInt32(arg(1), connection.NumberOfInputBuffers);
                    return True;
                case "HidD_SetNumInputBuffers":
                    if ((int)arg(1) < 2 || (int)arg(1) > 512)
                        return Fail(ERROR_INVALID_PARAMETER, out error);
                    connection.NumberOfInputBuffers = (int)arg(1);
                    return True;
                case "HidD_GetSerialNumberString":
                    return WriteString(hid.Serial, arg(1), (int)arg(2), out error);
                case "HidD_GetManufacturerString":
                    return WriteString(hid.Manufacturer, arg(1), (int)arg(2), out error);
                case "HidD_GetProductString":
                    return WriteString(hid.Product, arg(1), (int)arg(2), out error);
                case "HidD_FlushQueue":
                    connection.FlushInput();
                    return True;
                case "DeviceIoControl":
                    // The simulated devices answer no I/O control codes.
                    return Fail(ERROR_INVALID_FUNCTION, out error);
                case "CancelIoEx":
                    // Mono reads these handles synchronously on threads of its own, so no
                    // overlapped request is ever queued here to be cancelled.
                    return Fail(ERROR_NOT_FOUND, out error);
            }
            return Fail(ERROR_INVALID_FUNCTION, out error);
        }

        /// <summary>
        /// Writes a string in UTF-16 with its terminating zero, cut to a buffer of length bytes.
        /// </summary>
        private static IntPtr WriteString(string text, IntPtr buffer, int length, out int error)
        {
            error = 0;
            if (text == null)
                return Fail(ERROR_INVALID_PARAMETER, out error);
            char[] chars = (text.Substring(0, Math.Min(text.Length, length / 2 - 1)) + "\0").ToCharArray();
            Marshal.Copy(chars, 0, buffer, chars.Length);
            return True;
        }

        /// <summary>
        /// Sends WM_DEVICECHANGE with a DEV_BROADCAST_DEVICEINTERFACE for the device to every
        /// registered window. Mono's WinForms has no RegisterDeviceNotification of its own; its
        /// internal XplatUI.SendMessage delivers the message through the window's message handling,
        /// on the window's thread.
        /// </summary>
        private static void Broadcast(HidDevice device, int change)
        {
            List<IntPtr> windows;
            lock (notifications)
            {
                windows = notifications.Values.Distinct().ToList();
            }
            Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo sendMessage = xplatUI.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
                null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            byte[] name = Encoding.UTF8.GetBytes(device.Path + "\0");
            IntPtr broadcast = Marshal.AllocHGlobal(28 + Math.Max(name.Length, 260));
            try
            {
                Marshal.WriteInt32(broadcast, 0, 28 + name.Length);
                Marshal.WriteInt32(broadcast, 4, DBT_DEVTYP_DEVICEINTERFACE);
                Marshal.WriteInt32(broadcast, 8, 0);
                Marshal.StructureToPtr(HidGuid, broadcast + 12, false);
                Marshal.Copy(name, 0, broadcast + 28, name.Length);
                foreach (IntPtr window in windows)
                {
                    sendMessage.Invoke(null, new object[] { window, Enum.ToObject(msg, WM_DEVICECHANGE), new IntPtr(change), broadcast });
                }
            }
            finally
            {
                Marshal.FreeHGlobal(broadcast);
            }
        }
    }
}
