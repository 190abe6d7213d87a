using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Lock report (0x47): a set bit leaves its field customizable, a cleared bit locks it for
    /// good.
    /// </summary>
    [Flags]
    public enum LockBits : ushort
    {
        None = 0x0000,
        ProductString1 = 0x0001,
        ProductString2 = 0x0002,
        SerialString = 0x0004,
        PinConfiguration = 0x0008,
        VendorId = 0x0100,
        ProductId = 0x0200,
        Power = 0x0400,
        PowerMode = 0x0800,
        ReleaseVersion = 0x1000,
        FlushBuffers = 0x2000,
        ManufacturerString1 = 0x4000,
        ManufacturerString2 = 0x8000,
    }
}
