/*
 * Loads modules in two stages. At Init startup it initializes the catalog and stores a disabled
 * configuration for each module that has none. LoadModules, called separately, switches modules to
 * on-demand loading when startup arguments or stored configuration disable them. It then raises
 * BeforeModuleLoadEvent for each remaining auto-load module so listeners can cancel it, and runs
 * Prism's module manager. Each load completion is logged and announced again as a ModuleLoadEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Prism.Modularity;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{

	[Export]
	public class ModuleLoader : IOnStartup
	{
		private readonly IModuleCatalog moduleCatalog;
		private readonly IModuleManager manager;
		private readonly IEventDispatcher eventDispatcher;
		private readonly ModuleManager moduleManager;
		private readonly IModuleConfigurationService moduleConfigurationService;

		public StartupPhase[] StartupPhases => new StartupPhase[] {StartupPhase.Init};

		[ImportingConstructor]
		public ModuleLoader(IModuleManager manager, IModuleCatalog moduleCatalog, IEventDispatcher eventDispatcher, ModuleManager moduleManager, IModuleConfigurationService moduleConfigurationService)
		{
			this.manager = manager;
			this.moduleCatalog = moduleCatalog;
			this.eventDispatcher = eventDispatcher;
			this.moduleManager = moduleManager;
			this.moduleConfigurationService = moduleConfigurationService;
			// Subscribing at construction lets completions raised during manager.Run reach the
			// handler.
			manager.LoadModuleCompleted += LoadModuleCompleted;
		}

		public void LoadModules()
		{
			if (StartupArgsProcessor.Args.NoModules)
				return;

			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), Messages.ModuleLoadingStart));

			BeforeModuleLoad();

			try
			{
				// Exceptions from Run are logged and not rethrown, so LoadModules itself does not
				// fail.
				manager.Run();
			}
			catch (Exception e)
			{
				LoggingUtils.Log(new LogEntry(Severity.Error, LogSource.Application(), Messages.ModuleLoadError, exception: e));
			}
		}

		public void OnStartup(StartupPhase phase) => LoadInfoAboutAvailableModules();

		private void LoadInfoAboutAvailableModules()
		{
			moduleCatalog.Initialize();

			CreateModuleConfigsForNewModules(moduleCatalog.Modules.ToList());
		}

		private void CreateModuleConfigsForNewModules(IEnumerable<ModuleInfo> modules)
		{
			var dbModules = moduleConfigurationService.Modules;

			// Example: with A stored and A and B in the catalog, only B is added, and it is added
			// disabled, so a newly found module stays off until it is enabled.
			modules.Where(m => dbModules.All(db => db.Name != m.ModuleName))
				.ForEach(m => moduleConfigurationService.AddModuleConfiguration(new ModuleConfiguration() {Enabled = false, Name = m.ModuleName}));
		}

		private void BeforeModuleLoad()
		{
			var modules = moduleCatalog.Modules.ToList();
			ProcessDisabledModules(modules, StartupArgsProcessor.Args.DisabledModules);
			// Each pass only sets OnDemand, so a module disabled by either source is not loaded
			// automatically.
			ProcessDisabledModules(modules, moduleConfigurationService.Modules.Where(m => !m.Enabled).Select(m => m.Name));
			RunBeforeModuleLoadEvent(modules);
		}

		private void ProcessDisabledModules(IEnumerable<ModuleInfo> modules, IEnumerable<string> disabledModules)
		{
			modules.Where(m => disabledModules.Contains(m.ModuleName))
				.ForEach(m => m.InitializationMode = InitializationMode.OnDemand);
		}

		private void RunBeforeModuleLoadEvent(IEnumerable<ModuleInfo> modules)
		{
			// Modules already switched to on-demand get no event, so license checks skip them.
			modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable)
				.ForEach(m =>
				{
					var ev = new BeforeModuleLoadEvent(m);
					eventDispatcher.DispatchEvent(ev);

					if (ev.ModuleLoadCancelled)
						m.InitializationMode = InitializationMode.OnDemand;
				});
		}

		private void LoadModuleCompleted(object sender, LoadModuleCompletedEventArgs e)
		{
			// Marking the error handled keeps Prism from throwing it; the error is logged below
			// instead.
			e.IsErrorHandled = true;

			ModuleInfo moduleInfo = e.ModuleInfo;
			Exception error = e.Error;

			LoggingUtils.Log(error == null
				? new LogEntry(Severity.Info, LogSource.Application(), string.Format(Messages.ModuleLoadSuccess, moduleInfo.ModuleName))
				: new LogEntry(Severity.Error, LogSource.Application(), string.Format(Messages.ModuleLoadFail, moduleInfo.ModuleName), exception: error));

			// module is null when no loaded module carries this name.
			var module = moduleManager.LoadedModules.FirstOrDefault(m => m.ModuleName == moduleInfo.ModuleName);

			eventDispatcher.DispatchEvent(new ModuleLoadEvent(moduleInfo, module, error));
		}
	}
}
