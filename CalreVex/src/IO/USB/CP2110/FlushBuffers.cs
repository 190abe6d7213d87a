using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Which FIFOs the device empties when its handle is opened or closed (USB configuration
    /// report 0x60).
    /// </summary>
    [Flags]
    public enum FlushBuffers : byte
    {
        None = 0x00,
        TxOnOpen = 0x01,
        TxOnClose = 0x02,
        RxOnOpen = 0x04,
        RxOnClose = 0x08,
    }
}
