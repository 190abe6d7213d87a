/*
 * Stores each module's enabled flag as a database entity and logs every add and update.
 * ModuleLoader adds a disabled entry for each newly found module and switches modules whose entry
 * is disabled to on-demand loading.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	[Export(typeof(IModuleConfigurationService)), PartCreationPolicy(CreationPolicy.Shared)]
	public class ModuleConfigurationService : EntityService<ModuleConfiguration>, IModuleConfigurationService
	{
		public ReadOnlyObservableCollection<ModuleConfiguration> Modules => Entities;

		[ImportingConstructor]
		public ModuleConfigurationService(IDatabaseService databaseService) : base(databaseService)
		{
		}

		public void AddModuleConfiguration(ModuleConfiguration mod)
		{
			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), $"Adding new module configuration for [{mod.Name}]"));
			AddEntity(mod);
		}

		public void UpdateModuleConfiguration(ModuleConfiguration mod)
		{
			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), $"Updating configuration of module [{mod.Name}], setting availability [{mod.Enabled}]"));
			UpdateEntity(mod);
		}
	}
}
