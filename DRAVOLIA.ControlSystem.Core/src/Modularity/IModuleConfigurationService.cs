/*
 * Keeps a read-only observable list of module configurations, adds new ones and updates existing
 * ones.
 */
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Modularity {

    public interface IModuleConfigurationService {
        ReadOnlyObservableCollection<ModuleConfiguration> Modules { get; }
        void AddModuleConfiguration(ModuleConfiguration mod);
        void UpdateModuleConfiguration(ModuleConfiguration mod);
    }
}
