/*
 * Defines four device methods with explicit values 0 through 3.
 */
namespace CalreVex.IO
{
    public enum DeviceMethod
    {
        Buffered = 0,
        InDirect = 1,
        OutDirect = 2,
        Neither = 3,
    }
}
