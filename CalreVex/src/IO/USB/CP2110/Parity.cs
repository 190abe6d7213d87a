/*
 * Lists parity modes; implicit values run None 0 through Space 4.
 */
namespace CalreVex.IO.USB.CP2110
{
    public enum Parity
    {
        None,
        Odd,
        Even,
        Mark,
        Space,
    }
}
