using System.IO;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
    /// <summary>
    /// Cnc parser interface converts the text file to internal CncProgramDefinition class.
    /// Derived class is specific for every CNC type.
    /// </summary>
    public interface ICncParser {

        /// <summary>
        /// Reads from any TextReader, so the source need not be a file.
        /// </summary>
        CncProgramDefinition ProduceProgramDefinition(TextReader reader);
    }
}
