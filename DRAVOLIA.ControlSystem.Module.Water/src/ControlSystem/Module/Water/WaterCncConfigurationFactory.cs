/*
 * Exported through MEF as an ICncConfigurationSectionFactory, this class pairs the water section's
 * name with a way to build a new WaterCncConfiguration.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;

namespace DRAVOLIA.ControlSystem.Module.Water
{
    /// <summary>
    /// CNC configuration factory of the water module
    /// </summary>
    [Export(typeof(ICncConfigurationSectionFactory))]
    public class WaterCncConfigurationFactory : ICncConfigurationSectionFactory
    {
        public string SectionName
        {
            get { return WaterCncConfiguration.SECTION_NAME; }
        }

        /// <summary>
        /// Each call returns a new instance whose CutPressure reads as its declared default until
        /// it is set.
        /// </summary>
        public CncProgramConfigurationSection CreateSection()
        {
            return new WaterCncConfiguration();
        }
    }
}
