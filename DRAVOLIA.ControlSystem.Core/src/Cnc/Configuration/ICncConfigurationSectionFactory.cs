/*
 * Creates a CncProgramConfigurationSection and reports the name of the section it belongs to; Code
 * Contracts attach CncConfigurationSectionFactoryContract to check implementers.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.Contracts;

namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration {
    [ContractClass(typeof(CncConfigurationSectionFactoryContract))]
    public interface ICncConfigurationSectionFactory {
        string SectionName { get; }

        CncProgramConfigurationSection CreateSection();
    }

}
