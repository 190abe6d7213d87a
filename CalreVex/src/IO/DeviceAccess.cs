/*
 * Defines access modes; ReadWrite 3 is Read 1 OR Write 2.
 */
namespace CalreVex.IO
{
    public enum DeviceAccess
    {
        Any = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
    }
}
