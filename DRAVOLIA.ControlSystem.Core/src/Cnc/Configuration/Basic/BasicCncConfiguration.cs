/*
 * Stores basic cutting and piercing settings as attributes of one configuration section named
 * "BasicConfiguration". Each property reads and writes the section through GetProp and SetProp,
 * which key by the calling property's name. For that reason each property name must equal the name
 * in its ConfigurationProperty attribute. A property's default applies while the file holds no
 * value for it.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic
{
    using DRAVOLIA.Util;
    using System.Configuration;
    using UnitsNet;

    /// <summary>
    /// Configuration section containing basic CNC program parameters.
    /// </summary>
    public class BasicCncConfiguration : CncProgramConfigurationSection
    {
        /// <summary>
        /// Also the key that the factory and the configuration service use to find or add this
        /// section in the file.
        /// </summary>
        public const string SECTION_NAME = "BasicConfiguration";

        public override string SectionName => SECTION_NAME;

        [ConfigurationProperty("PiercingType", DefaultValue = PiercingType.Static)]
        public PiercingType PiercingType
        {
            get { return GetProp<PiercingType>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("StaticPiercingDuration", DefaultValue = 1.0)]
        public double StaticPiercingDuration
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("CircularPiercingDuration", DefaultValue = 2.0)]
        public double CircularPiercingDuration
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("CircularPiercingRadius", DefaultValue = 0.7)]
        public double CircularPiercingRadius
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("CircularPiercingSpeed", DefaultValue = 270.0)]
        public double CircularPiercingSpeed
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("Material", DefaultValue = null)]
        public string Material
        {
            get { return GetProp<string>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("Machinability", DefaultValue = 80.0)]
        public double Machinability
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        [ConfigurationProperty("Thickness", DefaultValue = 1.0)]
        public double Thickness
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        /// <summary>
        /// Persisted raw value in millimetres per minute. The Speed property has no attribute of
        /// its own and converts through this one.
        /// </summary>
        [ConfigurationProperty("SpeedMmMin", DefaultValue = 0.0)]
        protected double SpeedMmMin
        {
            get { return GetProp<double>(); }
            set { SetProp(value); }
        }

        public Speed Speed
        {
            // A stored 1500 reads back as 1500 mm/min, and the default 0 gives a zero speed.
            get { return Speed.FromMillimetersPerMinutes(SpeedMmMin); }
            // Any unit is converted to mm/min before storing, so 0.5 m/s is stored as 30000.
            set { SpeedMmMin = value.MillimetersPerMinutes; }
        }

        [ConfigurationProperty("CutQuality", DefaultValue = "Q3")]
        public string CutQuality
        {
            get { return StringUtils.ToNullIfEmpty(GetProp<string>()); }
            set { SetProp(value); }
        }
    }
}
