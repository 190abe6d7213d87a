/*
 * Holds the file-name pattern that matches CNC program files.
 */
namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    public class CncConstants
    {
        public const string CNC_FILE_FILTER = "*.cnc";
    }
}
