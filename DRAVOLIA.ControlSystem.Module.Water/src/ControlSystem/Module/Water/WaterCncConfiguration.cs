/*
 * Defines the water module's CNC program configuration section. It holds one integer setting, the
 * cut pressure, stored in the section's property bag under the key "CutPressure".
 */
using System.Configuration;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;

namespace DRAVOLIA.ControlSystem.Module.Water
{
    /// <summary>
    /// CNC configuration section of the water module
    /// </summary>
    public class WaterCncConfiguration : CncProgramConfigurationSection
    {
        /// <summary>
        /// WaterCncConfigurationFactory reports this same name, which ties the factory to this
        /// section type.
        /// </summary>
        public const string SECTION_NAME = "WaterConfiguration";

        public override string SectionName
        {
            get { return SECTION_NAME; }
        }

       
        /// <summary>
        /// Default cut pressure
        /// </summary>
        [ConfigurationProperty("CutPressure", DefaultValue = 666)]
        public int CutPressure
        {
            // Returns the attribute's DefaultValue when the stored configuration does not set the
            // key; the cast expects the stored value to be an int.
            get { return (int)this["CutPressure"]; }
            set { this["CutPressure"] = value; }
        }

        


    }
}
