/*
 * Loads a CncProgram from a file path for the given CNC type.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc {
    public interface ICncLoader {
        CncProgram LoadCncProgram(string filePath, string cncType);
    }
}
