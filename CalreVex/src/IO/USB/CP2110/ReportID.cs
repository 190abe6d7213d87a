/*
 * Maps report names to byte IDs grouped by high nibble: 0x4_ device control, 0x5_ UART line
 * settings, 0x6_ configuration and strings.
 */
namespace CalreVex.IO.USB.CP2110
{
    public enum ReportID
    {
        /// <summary>
        /// An uninitialised ReportID defaults to this zero value.
        /// </summary>
        Invalid = 0x00,
        ResetDevice = 0x40,
        UARTEnable = 0x41,
        UARTStatus = 0x42,
        PurgeFIFOs = 0x43,
        GetGPIOValues = 0x44,
        SetGPIOValues = 0x45,
        GetVersionInfo = 0x46,
        LockByte = 0x47,
        UARTConfig = 0x50,
        SetTxLineBreak = 0x51,
        SetStopLineBreak = 0x52,
        USBConfiguration = 0x60,
        ManufacturingString1 = 0x61,
        ManufacturingString2 = 0x62,
        ProductString1 = 0x63,
        ProductString2 = 0x64,
        SerialString = 0x65,
        PinConfiguration = 0x66,
    }
}
