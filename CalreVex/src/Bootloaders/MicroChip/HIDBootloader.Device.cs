namespace CalreVex.Bootloaders.MicroChip
{
    public partial class HIDBootloader
    {
        /// <summary>
        /// Device family byte of the bootloader's query answer.
        /// </summary>
        private enum Device : byte
        {
            PIC18 = 0x01,
            PIC24 = 0x02,
            PIC32 = 0x03,
        }
    }
}
