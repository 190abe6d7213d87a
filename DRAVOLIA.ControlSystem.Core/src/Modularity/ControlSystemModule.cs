/*
 * Base class that every module must derive from: InheritedExport exports each subclass under this
 * type, and ModuleInitializer rejects modules that do not derive from it. Prism's Initialize
 * forwards to InitializeModule.
 */
using System.ComponentModel.Composition;
using Prism.Modularity;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	[InheritedExport(typeof(ControlSystemModule))]
	public abstract class ControlSystemModule : IModule
	{

		public abstract string ModuleName { get; }

		public virtual string LocalizedModuleName => ModuleName;

		public ApplicationInformation ModuleAssemblyInformation { get; }

		protected ControlSystemModule()
		{
			ModuleAssemblyInformation = new ApplicationInformation(GetType().Assembly);
		}

		public void Initialize()
		{
			InitializeModule();
		}

		public abstract void InitializeModule();
	}
}
