/*
 * Exported section factory that the configuration service discovers through the container. It
 * creates a BasicCncConfiguration with default values, and its SectionName must equal that
 * section's name.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic
{
    using DRAVOLIA.Util;
    using System.ComponentModel.Composition;
    using UnitsNet;

    /// <summary>
    /// Basic CNC program configuration section factory.
    /// </summary>
    [Export(typeof(ICncConfigurationSectionFactory))]
    public class BasicCncConfigurationFactory : ICncConfigurationSectionFactory
    {
        public string SectionName => BasicCncConfiguration.SECTION_NAME;

        public CncProgramConfigurationSection CreateSection()
            => new BasicCncConfiguration();
    }
}
