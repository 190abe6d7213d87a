namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Active level of the RS485 transceiver control pin in the pin configuration report (0x66).
    /// </summary>
    public enum RS485Level : byte
    {
        ActiveLow = 0x00,
        ActiveHigh = 0x01,
    }
}
