using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Bits of the GPIO latch reports (0x44 and 0x45). The device orders them this way, so the bit
    /// numbers do not follow the pin numbers; 0x0200 is unused.
    /// </summary>
    [Flags]
    public enum PinBitmask : ushort
    {
        None = 0x0000,
        GPIO0_Clock = 0x0001,
        GPIO1_RTS = 0x0002,
        GPIO2_CTS = 0x0004,
        GPIO3_RS485 = 0x0008,
        TX = 0x0010,
        RX = 0x0020,
        GPIO4_TxToggle = 0x0040,
        GPIO5_RxToggle = 0x0080,
        SuspendBar = 0x0100,
        GPIO6 = 0x0400,
        GPIO7 = 0x0800,
        GPIO8 = 0x1000,
        GPIO9 = 0x2000,
        Suspend = 0x4000,
    }
}
