using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Picks the fields of a USB configuration report (0x60) that the device programs.
    /// </summary>
    [Flags]
    public enum ConfigurationMask : byte
    {
        None = 0x00,
        VendorId = 0x01,
        ProductId = 0x02,
        Power = 0x04,
        PowerMode = 0x08,
        ReleaseVersion = 0x10,
        FlushBuffers = 0x20,
    }
}
