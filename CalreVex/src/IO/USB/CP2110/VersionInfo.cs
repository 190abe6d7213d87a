/*
 * Reads the part number and device version from bytes 1 and 2 of a device report.
 */
using System;

namespace CalreVex.IO.USB.CP2110
{
    public class VersionInfo
    {
        public Byte PartNumber { get; private set; }
        public Byte DeviceVersion { get; private set; }

        internal VersionInfo(byte[] report)
        {
            PartNumber = report[1];
            DeviceVersion = report[2];
        }
    }
}
