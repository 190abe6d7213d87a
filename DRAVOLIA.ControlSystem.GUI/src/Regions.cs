/*
 * Constant names of the GUI's display regions, so views and the code placing them share identical
 * strings.
 */
namespace DRAVOLIA.ControlSystem.GUI
{
    public static class Regions
    {
        public const string SERVICE = "service";
        public const string CNC_SIDE_PANEL = "cncSidePanel";
        public const string CNC_PROGRAM_LOAD_TYPE = "cncProgramLoadType";
        public const string CNC_CONFIGURATION = "cncConfiguration";
        public const string CNC_CONFIGURATION_PIERCING = "cncConfigurationPiercing";
        public const string CNC_CONFIGURATION_CUTTING = "cncConfigurationCutting";
    }
}
