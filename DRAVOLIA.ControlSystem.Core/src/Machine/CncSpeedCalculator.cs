/*
 * Derives the cutting feed from the program's basic configuration. The feed rises with
 * machinability, falls with thickness and grows as quality drops.
 */
using UnitsNet;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic;
using System;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
    [Export(typeof(ICncSpeedCalculator))]
    public class CncSpeedCalculator : ICncSpeedCalculator
    {
        public Speed Calculate(CncProgramConfiguration configuration, double quality)
        {
            BasicCncConfiguration basicConfiguration = configuration.GetSection<BasicCncConfiguration>();
            double machinability = basicConfiguration.Machinability;
            double thickness = basicConfiguration.Thickness;
            // Quality 1 gives a factor of 1, and quality 0.5 gives 1.5 squared, which is 2.25.
            var qualityPow = Math.Pow(1 + (1 - quality), 2);
            // For example, machinability 1, thickness 1 and quality 1 give 100 mm/min; a thickness
            // of 0 makes the result infinite.
            double millimetersPerMinute = Math.Pow(machinability, 0.55) * 100 * qualityPow / Math.Pow(thickness, 1.3);
            return Speed.FromMillimetersPerMinutes(millimetersPerMinute);
        }
    }

}
