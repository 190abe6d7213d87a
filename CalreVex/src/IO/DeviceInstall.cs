using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CalreVex.IO
{
    /// <summary>
    /// Device installation (setupapi) view of one device interface class.
    /// </summary>
    public class DeviceInstall
    {
        private Guid m_classGuid;

        /// <summary>
        /// Interfaces of the class given by its GUID, e.g. the one HidD_GetHidGuid returns.
        /// </summary>
        public DeviceInstall(Guid classGuid)
        {
            m_classGuid = classGuid;
        }

        /// <summary>
        /// Path names of the present interfaces of the class, to be opened with CreateFile.
        /// </summary>
        public IEnumerable<string> GetDevicePathNames()
        {
            var pathNames = new List<string>();
            IntPtr deviceInfoSet = NativeMethods.SetupDiGetClassDevs(ref m_classGuid, IntPtr.Zero, IntPtr.Zero,
                NativeMethods.DIGCF_PRESENT | NativeMethods.DIGCF_DEVICEINTERFACE);
            if (deviceInfoSet == new IntPtr(-1))
            {
                throw new Win32Exception();
            }
            try
            {
                var interfaceData = new NativeMethods.SP_DEVICE_INTERFACE_DATA();
                interfaceData.cbSize = Marshal.SizeOf(interfaceData);
                for (int index = 0; NativeMethods.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero,
                    ref m_classGuid, index, ref interfaceData); index++)
                {
                    int requiredSize = 0;
                    NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0,
                        ref requiredSize, IntPtr.Zero);
                    IntPtr detailData = Marshal.AllocHGlobal(requiredSize);
                    try
                    {
                        // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA: 8 on 64-bit, 4 and one
                        // character on 32-bit.
                        Marshal.WriteInt32(detailData, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                        if (NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, detailData,
                            requiredSize, ref requiredSize, IntPtr.Zero))
                        {
                            pathNames.Add(Marshal.PtrToStringAuto(detailData + 4));
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detailData);
                    }
                }
            }
            finally
            {
                NativeMethods.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
            return pathNames;
        }
    }
}
