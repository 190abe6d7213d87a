namespace CalreVex.IO.USB.CP2110
{
    /// <summary>
    /// Implicit values 0 to 2 follow declaration order.
    /// </summary>
    public enum PowerMode
    {
        bus,
        self_vregdis,
        self_vregen,
    }
}
