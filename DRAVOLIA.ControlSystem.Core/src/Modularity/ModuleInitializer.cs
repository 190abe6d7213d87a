/*
 * Extends Prism's MEF module initializer so that each created module must be a ControlSystemModule
 * whose ModuleName equals its catalog name; otherwise a ModularityException is thrown. After these
 * checks it merges into the application resources every resource dictionary named by the module
 * class's ModuleResource attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CommonServiceLocator;
using Prism.Logging;
using Prism.Mef.Modularity;
using Prism.Modularity;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	[Export(typeof(IModuleInitializer))]
	class ModuleInitializer : MefModuleInitializer
	{
		private readonly ResourceLoader resourceLoader = new ResourceLoader();

		[ImportingConstructor]
		public ModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade loggerFacade,
			DownloadedPartCatalogCollection downloadedPartCatalogs, AggregateCatalog aggregateCatalog)
			: base(serviceLocator, loggerFacade, downloadedPartCatalogs, aggregateCatalog)
		{
		}

		protected override IModule CreateModule(ModuleInfo moduleInfo)
		{
			IModule module = base.CreateModule(moduleInfo);

			// A wrong type is logged as Fatal before throwing, while the name mismatch below
			// throws without a log entry.
			if (!(module is ControlSystemModule))
			{
				LogEntry e = new LogEntry(Severity.Fatal, LogSource.Application(), string.Format(Messages.ModuleWrongType, moduleInfo.ModuleName,
					typeof(ControlSystemModule).AssemblyQualifiedName));
				LoggingUtils.Log(e);
				throw new ModularityException(e.Message);
			}

			ControlSystemModule cModule = (ControlSystemModule) module;

			// ModuleLoader matches loaded modules to catalog entries by this name.
			if (moduleInfo.ModuleName != cModule.ModuleName)
				throw new ModularityException($"Name of the module ({cModule.ModuleName}) doesn't correspond to the name of the module in catalogue ({moduleInfo.ModuleName})");

			LoadResources(module);

			return module;
		}

		protected virtual void LoadResources(IModule moduleInstance)
		{
			// Passing true also picks up attributes declared on base classes; each location may be
			// relative or absolute.
			IEnumerable<ModuleResourceAttribute> attributes =
				moduleInstance.GetType().GetCustomAttributes(typeof(ModuleResourceAttribute), true).Cast<ModuleResourceAttribute>();

			foreach (ModuleResourceAttribute attr in attributes)
			{
				Uri uri = new Uri(attr.ResourceLocation, UriKind.RelativeOrAbsolute);
				resourceLoader.LoadModuleResources(uri);
			}
		}
	}
}
