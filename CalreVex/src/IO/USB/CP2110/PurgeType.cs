using System;

namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// FIFOs cleared by the purge report (0x43); both bits together purge both FIFOs.
    /// </summary>
    [Flags]
    public enum PurgeType : byte
    {
        TxFifo = 0x01,
        RxFifo = 0x02,
    }
}
