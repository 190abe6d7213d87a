/*
 * Derives a UnitsNet Speed from a CNC program configuration and a quality value.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Machine {
    public interface ICncSpeedCalculator {
        Speed Calculate(CncProgramConfiguration configuration, double quality);
    }
}
