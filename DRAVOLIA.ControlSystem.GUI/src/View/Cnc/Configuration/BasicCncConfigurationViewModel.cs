using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Material;
using DRAVOLIA.ControlSystem.GUI.Properties;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration
{
    /// <summary>
    /// Edits the basic section of the current program's configuration: material, thickness,
    /// machinability, cut quality or the user's speed, and piercing. The section changes only in
    /// Save, which also sets the speed: the user's one, or the one the speed calculator gives for
    /// the cut quality.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BasicCncConfigurationViewModel : NotifyStorage
    {
        public const string USER_CUT_QUALITY = "User";

        private readonly IMaterialService materialService;
        private readonly ICncSpeedCalculator speedCalculator;
        private CncProgramConfiguration configuration;

        public ReadOnlyObservableCollection<MaterialDefinition> Materials => materialService.Materials;

        public IList<ValueLabelPair<string>> CutQualities { get; } = new[]
        {
            new ValueLabelPair<string>("Q1", Messages.CutQuality1),
            new ValueLabelPair<string>("Q2", Messages.CutQuality2),
            new ValueLabelPair<string>("Q3", Messages.CutQuality3),
            new ValueLabelPair<string>("Q4", Messages.CutQuality4),
            new ValueLabelPair<string>("Q5", Messages.CutQuality5),
            new ValueLabelPair<string>(USER_CUT_QUALITY, Messages.CutQualityUser),
        };

        /// <summary>
        /// Choosing another known material than the program's takes over its machinability; the
        /// program's own material keeps the stored one.
        /// </summary>
        public string Material
        {
            get => Get<string>();
            set
            {
                if (!Set(value)) return;
                var section = configuration?.BasicConfiguration;
                var material = Materials.FirstOrDefault(m => m.Name == value);
                if (section != null && value == section.Material)
                    Machinability = section.Machinability;
                else if (material != null)
                    Machinability = material.Machinability;
            }
        }

        public double Thickness { get => Get<double>(); set => Set(value); }

        public double Machinability { get => Get<double>(); set => Set(value); }

        public string CutQuality
        {
            get => Get<string>();
            set
            {
                if (Set(value))
                    OnPropertyChanged(nameof(IsUserSpeed));
            }
        }

        public bool IsUserSpeed => CutQuality == USER_CUT_QUALITY;

        /// <summary>
        /// In mm/min.
        /// </summary>
        public double Speed { get => Get<double>(); set => Set(value); }

        public PiercingType PiercingType { get => Get<PiercingType>(); set => Set(value); }

        public double StaticPiercingDuration { get => Get<double>(); set => Set(value); }

        public double CircularPiercingDuration { get => Get<double>(); set => Set(value); }

        public double CircularPiercingRadius { get => Get<double>(); set => Set(value); }

        public double CircularPiercingSpeed { get => Get<double>(); set => Set(value); }

        [ImportingConstructor]
        public BasicCncConfigurationViewModel(IMaterialService materialService, ICncSpeedCalculator speedCalculator)
        {
            this.materialService = materialService;
            this.speedCalculator = speedCalculator;
        }

        public void Load(CncProgram program)
        {
            configuration = program?.Config;
            var section = configuration?.BasicConfiguration;
            if (section == null) return;

            Material = section.Material;
            Thickness = section.Thickness;
            Machinability = section.Machinability;
            // A program without a cut quality keeps the speed it has.
            CutQuality = section.CutQuality ?? USER_CUT_QUALITY;
            Speed = section.Speed.MillimetersPerMinutes;
            PiercingType = section.PiercingType;
            StaticPiercingDuration = section.StaticPiercingDuration;
            CircularPiercingDuration = section.CircularPiercingDuration;
            CircularPiercingRadius = section.CircularPiercingRadius;
            CircularPiercingSpeed = section.CircularPiercingSpeed;
        }

        public void Save()
        {
            var section = configuration?.BasicConfiguration;
            if (section == null) return;

            section.Material = Material;
            section.Thickness = Thickness;
            section.Machinability = Machinability;
            section.CutQuality = CutQuality;
            section.PiercingType = PiercingType;
            section.StaticPiercingDuration = StaticPiercingDuration;
            section.CircularPiercingDuration = CircularPiercingDuration;
            section.CircularPiercingRadius = CircularPiercingRadius;
            section.CircularPiercingSpeed = CircularPiercingSpeed;
            // The calculator reads machinability and thickness from the section, so they are
            // written first.
            section.Speed = IsUserSpeed
                ? UnitsNet.Speed.FromMillimetersPerMinutes(Speed)
                : speedCalculator.Calculate(configuration, CutQualityValue(CutQuality));
            Speed = section.Speed.MillimetersPerMinutes;
        }

        /// <summary>
        /// Q1 is the finest cut (quality 1, the slowest feed) and Q5 the choppiest (quality 0).
        /// </summary>
        private static double CutQualityValue(string cutQuality) => (5 - int.Parse(cutQuality.Substring(1))) / 4.0;
    }
}
