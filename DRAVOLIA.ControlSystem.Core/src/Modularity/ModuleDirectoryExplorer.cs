/*
 * Locates the Modules folder under the application directory and its immediate subfolders, one per
 * module; both methods are virtual so they can be overridden.
 */
using System.Collections.Generic;
using System.IO;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    public class ModuleDirectoryExplorer
    {
        public virtual DirectoryInfo GetModuleDirectoryRoot()
        {
            return new DirectoryInfo(Path.Combine(ImportantDirectories.ApplicationDirectory, ImportantDirectories.MODULE_DIR));
        }

        public virtual IEnumerable<DirectoryInfo> GetAllModuleDirectories()
        {
            string root = GetModuleDirectoryRoot().FullName;
            // Throws DirectoryNotFoundException when the Modules folder is absent.
            return new DirectoryInfo(root).GetDirectories("*", SearchOption.TopDirectoryOnly);
        }
    }
}
