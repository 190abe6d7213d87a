/*
 * Lists the directories searched for dependency assemblies, in this order: the application Lib
 * folder, then the Modules root and each module folder, each followed by its own Lib subfolder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    public class AssemblyDirectoryExplorer
    {
        private readonly ModuleDirectoryExplorer moduleExplorer;

        public AssemblyDirectoryExplorer(ModuleDirectoryExplorer moduleExplorer)
        {
            this.moduleExplorer = moduleExplorer;
        }

        public virtual IEnumerable<DirectoryInfo> GetDirectories()
        {
            var directories = new List<DirectoryInfo>() { new DirectoryInfo(Path.Combine(ImportantDirectories.ApplicationDirectory, ImportantDirectories.LIBRARY_DIR)) };

            // add module directory and module directory lib
            moduleExplorer.GetModuleDirectoryRoot().SingleEnumerable().Concat(moduleExplorer.GetAllModuleDirectories()).ForEach(d=>AddToList(directories, d));

            return directories;
        }

        protected void AddToList(List<DirectoryInfo> dirs, DirectoryInfo dir)
        {
            dirs.Add(dir);
            // For Modules\Foo this adds Modules\Foo and Modules\Foo\Lib, whether or not either
            // exists.
            dirs.Add(new DirectoryInfo(Path.Combine(dir.FullName, ImportantDirectories.LIBRARY_DIR)));
        }
    }
}
