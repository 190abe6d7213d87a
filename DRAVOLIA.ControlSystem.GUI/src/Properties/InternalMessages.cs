namespace DRAVOLIA.ControlSystem.GUI.Properties
{
    /// <summary>
    /// Message texts that have no translation.
    /// </summary>
    internal static class InternalMessages
    {
        public const string CncProgramContainsExceptions = "The CNC program contains errors";
    }
}
