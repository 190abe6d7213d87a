/*
 * Defines data widths; implicit values run FiveBits 0 through EightBits 3.
 */
namespace CalreVex.IO.USB.CP2110
{
    public enum DataBits
    {
        FiveBits,
        SixBits,
        SevenBits,
        EightBits,
    }
}
