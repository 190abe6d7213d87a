/*
 * Extends Prism's directory catalog to scan the module root and then each module directory
 * supplied by the explorer, reusing the base scan by changing ModulePath before each call.
 */
using System.Collections.Generic;
using System.IO;
using Prism.Modularity;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	public class SubdirectoryModuleCatalog : DirectoryModuleCatalog
	{
		protected readonly ModuleDirectoryExplorer moduleExplorer;

		public SubdirectoryModuleCatalog(ModuleDirectoryExplorer moduleExplorer)
		{
			this.moduleExplorer = moduleExplorer;
		}

		protected override void InnerLoad()
		{
			ModulePath = moduleExplorer.GetModuleDirectoryRoot().FullName;
			base.InnerLoad();

			IEnumerable<DirectoryInfo> dirs = moduleExplorer.GetAllModuleDirectories();

			foreach (DirectoryInfo dir in dirs)
			{
				ModulePath = dir.FullName;
				base.InnerLoad();
			}
		}
	}
}
