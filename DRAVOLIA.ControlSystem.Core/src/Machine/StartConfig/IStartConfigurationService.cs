/*
 * Keeps a read-only observable list of start configurations and adds or deletes entries. It also
 * declares a ConfigurationChanged event whose argument is a StartConfiguration.
 */
using System;
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig {
    public interface IStartConfigurationService {
        ReadOnlyObservableCollection<StartConfiguration> Configurations { get; }
        
        void AddConfiguration(StartConfiguration startConfiguration);

        void DeleteConfiguration(StartConfiguration startConfig);

        event EventHandler<StartConfiguration> ConfigurationChanged;
    }
}
