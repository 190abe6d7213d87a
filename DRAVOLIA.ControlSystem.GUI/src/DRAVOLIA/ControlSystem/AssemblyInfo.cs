namespace DRAVOLIA.ControlSystem
{
    internal static class AssemblyInfo
    {
        public const string ASSEMBLY_VERSION = "1.0.0";
    }
}
