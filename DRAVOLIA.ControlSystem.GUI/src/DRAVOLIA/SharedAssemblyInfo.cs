#region Using Directives

using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Resources;
using DRAVOLIA;
using DRAVOLIA.ControlSystem;

#endregion

[assembly: AssemblyConfiguration("Release")]
[assembly: AssemblyCompany(SharedAssemblyInfo.COMPANY_NAME)]
[assembly: AssemblyCopyright(SharedAssemblyInfo.COPYRIGHT)]
[assembly: Guid("82714dbf-17bf-42ee-80ea-c3192bf2a876")]
[assembly: AssemblyVersion(AssemblyInfo.ASSEMBLY_VERSION)]
[assembly: NeutralResourcesLanguage("en-US")]

namespace DRAVOLIA
{
    /// <summary>
    /// Constants shared by the assembly attributes above; they must stay const to be usable in
    /// attributes.
    /// </summary>
    public static class SharedAssemblyInfo
    {
        public const string COMPANY_NAME = @"Contoso Machines Ltd.";
        public const string COPYRIGHT = @"© 2017";

        /// <summary>
        /// Text to append to a version string for snapshot builds.
        /// </summary>
        public const string SNAPSHOT_MODIFIER = " Snapshot";

        public const string DEBUG_MODIFIER = " (DEBUG)";
    }
}
