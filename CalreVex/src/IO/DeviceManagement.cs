using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace CalreVex.IO
{
    /// <summary>
    /// Class for handling communication with USB peripherals.
    /// </summary>
    public class DeviceManagement : NativeWindow, IDisposable
    {
        // Local data:
        private const Int32 WM_NCDESTROY = 0x82;
        /// <summary>
        /// Window whose messages this object listens to; registration is also made against this
        /// handle.
        /// </summary>
        private IntPtr devNotificationsRecipient;
        private Form parentForm;
        private Guid registeredGuid;
        /// <summary>
        /// Owns the registration; closing or disposing it calls UnregisterDeviceNotification. Null
        /// after Dispose.
        /// </summary>
        private SafeDevNotifyHandle registeredHandle;
        private EventHandler<DeviceChangeEventArgs> deviceConnectionHandler;
        private EventHandler<DeviceChangeEventArgs> deviceDisconnectionHandler;
        private bool disposed = false;

        /// <summary>
        /// Raised when a device is attached (plugged in).
        /// </summary>
        public event EventHandler<DeviceChangeEventArgs> DeviceConnectEvent
        {
            add
            {
                deviceConnectionHandler += value;
            }
            remove
            {
                deviceConnectionHandler -= value;
            }
        }

        /// <summary>
        /// Raised when a device is removed (unplugged).
        /// </summary>
        public event EventHandler<DeviceChangeEventArgs> DeviceDisconnectEvent
        {
            add
            {
                deviceDisconnectionHandler += value;
            }
            remove
            {
                deviceDisconnectionHandler -= value;
            }
        }

        /// <summary>
        /// Sets up device notification window member variables.
        /// </summary>
        /// <param name="recipientHandle">Handle to the form to be called.</param>
        /// <param name="classGuid">Unique identifier of hardware.</param>
        public DeviceManagement(IntPtr recipientHandle, Guid classGuid)
        {
            devNotificationsRecipient = recipientHandle;
            registeredGuid = classGuid;

            // AssignHandle hooks this object into the window's message stream so WndProc below
            // sees WM_DEVICECHANGE sent to the registered handle.
            this.AssignHandle(devNotificationsRecipient);
            // Throws Win32Exception if registration fails, so construction fails too.
            RegisterForDeviceNotifications();
        }

        /// <summary>
        /// Sets up device notification window member variables.
        /// </summary>
        /// <param name="parent">Handle to the form to be called.</param>
        /// <param name="classGuid">Unique identifier of hardware.</param>
        public DeviceManagement(Form parent, Guid classGuid)
        {
            parentForm = parent;
            // Reading Control.Handle creates the form's window if it does not exist yet, so a
            // handle is always available here.
            devNotificationsRecipient = parent.Handle;
            registeredGuid = classGuid;

            this.AssignHandle(parent.Handle);
            RegisterForDeviceNotifications();

            // When the form's window is destroyed, the subclass must be detached from the dead
            // handle, and attached again to the window the form creates in its place.
            parent.HandleDestroyed += new EventHandler(OnParentHandleDestroyed);
            parent.HandleCreated += new EventHandler(OnParentHandleCreated);
        }

        void OnParentHandleCreated(object sender, EventArgs e)
        {
            // Registration is made against devNotificationsRecipient, so it takes the new handle.
            devNotificationsRecipient = ((Form)sender).Handle;
            this.AssignHandle(devNotificationsRecipient);
            RegisterForDeviceNotifications();
        }

        void OnParentHandleDestroyed(object sender, EventArgs e)
        {
            // The registration on the dead window is closed with the message hook;
            // OnParentHandleCreated makes both again for the new window.
            registeredHandle.Close();
            this.ReleaseHandle();
        }

        /// <summary>
        /// Listens for select notifications. (Inherited from System.Windows.Forms.NativeWindow).
        /// </summary>
        /// <param name="m">A .NET message object.</param>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // The window's own processing runs first; the events below are then raised on the
            // thread that owns the window.
            base.WndProc(ref m);
            if (m.Msg == NativeMethods.WM_DEVICECHANGE)
            {
                if (m.WParam.ToInt32() == NativeMethods.DBT_DEVICEARRIVAL)
                {
                    // The path is empty when the broadcast is not a device interface notification;
                    // handlers then receive an empty string.
                    DeviceChangeEventArgs e = new DeviceChangeEventArgs(DevicePathName(m));
                    if (deviceConnectionHandler != null)
                        deviceConnectionHandler(this, e);
                }
                else if (m.WParam.ToInt32() == NativeMethods.DBT_DEVICEREMOVECOMPLETE)
                {
                    DeviceChangeEventArgs e = new DeviceChangeEventArgs(DevicePathName(m));
                    if (deviceDisconnectionHandler != null)
                        deviceDisconnectionHandler(this, e);
                }
            }
            else if (m.Msg == WM_NCDESTROY)
            {
                // WM_NCDESTROY is the last message a window receives, so the hook is released here
                // after the base processing above.
                this.ReleaseHandle();
            }
        }

        /// <summary>
        /// Compares a given device notification's pathname to a user-supplied one (determined by
        /// calling CreateFile()).
        /// </summary>
        /// <param name="m">A .NET message object containing an 
        /// NativeMethods.DEV_BROADCAST_DEVICEINTERFACE structure.</param>
        /// <param name="devicePathName">User application's supplied device pathname.</param>
        /// <returns>True if they're the same, false if not.</returns>
        public bool DeviceNameMatch(Message m, string devicePathName)
        {
            // Comparison ignores case. A message that is not a device interface broadcast yields
            // an empty path, which matches only an empty string.
            if (string.Compare(DevicePathName(m), devicePathName, true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers for device notification events from Windows.
        /// </summary>
        public void RegisterForDeviceNotifications()
        {
            // The window-handle flag fits the constructors, which always register against a
            // window.
            RegisterForDeviceNotifications(NativeMethods.DeviceNotifyFlags.DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        /// <summary>
        /// Registers for device notification events from Windows.
        /// </summary>
        /// <param name="flags">Specifies if communication is through a window handle
        /// or service handle.</param>
        public void RegisterForDeviceNotifications(NativeMethods.DeviceNotifyFlags flags)
        {
            // Create a NativeMethods.DEV_BROADCAST_DEVICEINTERFACE structure:
            NativeMethods.DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface =
                new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE();

            IntPtr devBroadcastDeviceInterfaceBuffer = new IntPtr();
            // Calculate memory size:
            int deviceInterfaceSize = Marshal.SizeOf(devBroadcastDeviceInterface);
            // Windows reads the filter size from dbcc_size, so it must equal the marshalled size:
            // three Int32 (12 bytes), the Guid (16) and the Int16 name field (2), which is 30
            // bytes before any trailing padding.
            devBroadcastDeviceInterface.dbcc_size = deviceInterfaceSize;

            // Fill in struct values:
            devBroadcastDeviceInterface.dbcc_devicetype = NativeMethods.DBT_DEVTYP_DEVICEINTERFACE;
            devBroadcastDeviceInterface.dbcc_reserved = 0;
            // Only interfaces of this class are reported, unless
            // DEVICE_NOTIFY_ALL_INTERFACE_CLASSES is passed in flags.
            devBroadcastDeviceInterface.dbcc_classguid = registeredGuid;

            // Copy data to a pre-allocated buffer:
            devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(deviceInterfaceSize);
            Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);

            // Register for notifications:
            registeredHandle = NativeMethods.RegisterDeviceNotification(devNotificationsRecipient,
                devBroadcastDeviceInterfaceBuffer, (int)flags);
            Marshal.PtrToStructure(devBroadcastDeviceInterfaceBuffer, devBroadcastDeviceInterface);

            // Free allocated memory:
            Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);

            // Criticial error:
            if (registeredHandle.IsInvalid)
            {
                // Registration failure surfaces as a Win32Exception; registeredHandle then holds
                // an invalid handle.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Stops receiving device notifications.
        /// </summary>
        public void StopReceivingDeviceNotifications()
        {
            // Precondition: Dispose has not run, since it sets registeredHandle to null. Closing
            // an already closed SafeHandle has no further effect.
            registeredHandle.Close();
        }

        /// <summary>
        /// Extracts DevicePathName string from message.
        /// </summary>
        /// <param name="m">A .NET message object containing an 
        /// NativeMethods.DEV_BROADCAST_DEVICEINTERFACE structure.</param>
        /// <returns>The device's path name as a string.</returns>
        /// <remarks>List of notifications: http://msdn.microsoft.com/en-us/library/aa363480.aspx</remarks>
        private string DevicePathName(Message m)
        {
            NativeMethods.DEV_BROADCAST_HDR devBroadcastHeader = new NativeMethods.DEV_BROADCAST_HDR();
            string devicePathName = "";
            // Only the common header is read first; its device type decides whether the larger
            // interface layout may be read from the same pointer.
            Marshal.PtrToStructure(m.LParam, devBroadcastHeader);
            // LParam is type NativeMethods.DEV_BROADCAST_DEVICEINTERFACE
            if (devBroadcastHeader.dbch_devicetype == NativeMethods.DBT_DEVTYP_DEVICEINTERFACE)
            {
                NativeMethods.DEV_BROADCAST_DEVICEINTERFACE_1 devBroadcastDeviceInterface =
                    new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE_1();
                // The name is read inline after the GUID; at most 260 characters are taken.
                Marshal.PtrToStructure(m.LParam, devBroadcastDeviceInterface);
                devicePathName = devBroadcastDeviceInterface.dbcc_name;
            }

            return devicePathName;
        }

        /// <summary>
        /// Polymorphic Dispose implementation.
        /// </summary>
        /// <param name="disposing">Flag for details of call (internal or external).</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (!this.disposed)
            {
                // Managed members are touched only when called from Dispose(); registeredHandle is
                // a SafeHandle and has its own critical finalization.
                if (disposing)
                {
                    if (registeredHandle != null)
                    {
                        registeredHandle.Dispose();
                        registeredHandle = null;
                    }
                    // The hook is released after unregistering, so no more device messages are
                    // routed to this object.
                    this.ReleaseHandle();
                    // A form given to the constructor keeps no reference to this object after Dispose.
                    if (parentForm != null)
                    {
                        parentForm.HandleDestroyed -= new EventHandler(OnParentHandleDestroyed);
                        parentForm.HandleCreated -= new EventHandler(OnParentHandleCreated);
                    }
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Internal Dispose call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Safe Device Notify handle.
        /// </summary>
        public class SafeDevNotifyHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// The P/Invoke marshaller uses this private constructor to build the return value of
            /// RegisterDeviceNotification; ownsHandle true makes Close and Dispose unregister.
            /// </summary>
            private SafeDevNotifyHandle() : base(true)  {}

            /// <summary>
            /// ReleaseHandle runs inside a constrained execution region, so it must not allocate or
            /// throw.
            /// </summary>
            [ReliabilityContract(Consistency.WillNotCorruptState,
                        Cer.MayFail)]
            protected override bool ReleaseHandle()
            {
                // Returning false reports the failed unregistration to the SafeHandle.
                return NativeMethods.UnregisterDeviceNotification(this.handle);
            }
        }

        /// <summary>
        /// Class for populating a device's USB file path.
        /// </summary>
        public class DeviceChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Passes in a device's USB file name.
            /// </summary>
            /// <param name="devicePathName">Device's USB file name.</param>
            public DeviceChangeEventArgs(string devicePathName)
            {
                DevicePathName = devicePathName;
            }
            
            /// <summary>
            /// The file name of the device.
            /// </summary>
            public string DevicePathName { get; private set; }
        }
    }
}
