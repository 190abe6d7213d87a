[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DRAVOLIA.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DRAVOLIA.ControlSystem.GUI")]

namespace DRAVOLIA.ControlSystem {
    static class AssemblyInfo {
        public const string ASSEMBLY_VERSION = "1.0.0";
    }
}
