/*
 * Selects flow control; implicit values give None 0, Hardware 1.
 */
namespace CalreVex.IO.USB.CP2110
{
    public enum FlowControl
    {
        None,
        Hardware,
    }
}
