using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Error bits of the UART status report (0x42), as the CP2110 interface specification numbers
    /// them.
    /// </summary>
    [Flags]
    public enum ErrorStatus : byte
    {
        None = 0x00,
        ParityError = 0x01,
        OverrunError = 0x02,
    }
}
