[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DRAVOLIA.Tests")]

namespace DRAVOLIA.ControlSystem {
    static class AssemblyInfo {
        public const string ASSEMBLY_VERSION = "1.0.0";
    }
}
