/*
 * Keeps an observable list with one CP2110Stream for each attached HID device whose vendor and
 * product IDs match those given. The constructor subscribes to arrival and removal notifications
 * from a DeviceManagement tied to a window handle. An arrival goes through Insert, and a removal
 * finds the stream by device path and removes it. Scan adds devices that were already attached.
 * Removing or clearing an item disposes its stream, and Dispose clears the list before detaching
 * and disposing the notification source.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CalreVex.IO.USB.CP2110
{
    public class CP2110StreamCollection : ObservableCollection<CP2110Stream>, System.IDisposable
    {
        private DeviceManagement deviceMgmnt;
        private ushort vendorId;
        private ushort productId;
        private bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CP2110StreamCollection(System.IntPtr handle, ushort productId = CP2110Stream.ProductId, ushort vendorId = CP2110Stream.VendorId)
        {
            // A zero handle is rejected, with "Window Handle" given as the parameter name.
            if (handle == System.IntPtr.Zero)
                throw new System.ArgumentNullException("Window Handle");
            this.vendorId = vendorId;
            this.productId = productId;

            var hidGuid = new System.Guid();
            // Fills hidGuid with the Windows HID device interface class GUID, which
            // DeviceManagement receives along with the window handle.
            NativeMethods.HidD_GetHidGuid(ref hidGuid);
            deviceMgmnt = new DeviceManagement(handle, hidGuid);
            deviceMgmnt.DeviceConnectEvent += new System.EventHandler<DeviceManagement.DeviceChangeEventArgs>(DeviceAttached);
            deviceMgmnt.DeviceDisconnectEvent += new System.EventHandler<DeviceManagement.DeviceChangeEventArgs>(DeviceRemoved);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeviceAttached(object sender, DeviceManagement.DeviceChangeEventArgs e)
        {
            this.Insert(e.DevicePathName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeviceRemoved(object sender, DeviceManagement.DeviceChangeEventArgs e)
        {
            // Paths are compared ignoring case, as in Insert's duplicate check.
            var port = this.FirstOrDefault(s => s.DevicePathName.Equals(e.DevicePathName, System.StringComparison.OrdinalIgnoreCase));
            // A removal for a path that is not in the list is ignored.
            if (port != null)
                Remove(port);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Scan()
        {
            // Picks up devices that were already attached before notifications started. Scan calls
            // Insert for each path, which skips a device already in the list.
            foreach (string devicePathName in HidIO.GetDevicePathNames())
                Insert(devicePathName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Insert(string devicePathName)
        {
            // One stream per device: a path already in the list is not opened again.
            if (this.Any(s => s.DevicePathName.Equals(devicePathName, System.StringComparison.OrdinalIgnoreCase)))
                return;
            HidIO hid = null;
            try
            {
                // Any device that cannot be opened or queried throws, and the catch below skips
                // it, closing the device if it was opened.
                hid = new HidIO(devicePathName, true);
                // Only a device whose IDs match both stored values is kept; any other device is
                // closed straight away.
                if (this.vendorId == hid.VendorID
                    && this.productId == hid.ProductID)
                {
                    Thread.Sleep(250);

                    Add(new CP2110Stream(hid, 1000, 1000, 1048576));
                }
                else
                {
                    hid.Dispose();
                }
            }
            catch (System.Exception)
            {
                hid?.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ClearItems()
        {
            // The items are copied before the base call empties the list, so observers see the
            // reset first and the streams are disposed afterwards.
            var l = Items.ToList();
            base.ClearItems();
            foreach (var i in l)
                i.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RemoveItem(int index)
        {
            // The item is read before removal so it can be disposed once observers have seen it
            // leave. The null check is there because ObservableCollection accepts null items.
            var c = Items[index];
            base.RemoveItem(index);
            if (c == null) return;
            c.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Clear goes through ClearItems, so every stream is disposed here.
                    this.Clear();
                    if (deviceMgmnt != null)
                    {
                        // A new delegate equal to the subscribed one is enough to unsubscribe,
                        // because delegate equality compares target and method.
                        deviceMgmnt.DeviceConnectEvent -= new System.EventHandler<DeviceManagement.DeviceChangeEventArgs>(DeviceAttached);
                        deviceMgmnt.DeviceDisconnectEvent -= new System.EventHandler<DeviceManagement.DeviceChangeEventArgs>(DeviceRemoved);
                        deviceMgmnt.Dispose();
                        deviceMgmnt = null;
                    }
                }
                disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
