/*
 * Selects stop bit length; implicit values give Short 0, Long 1.
 */
namespace CalreVex.IO.USB.CP2110
{
    public enum StopBits
    {
        Short,
        Long,
    }
}
