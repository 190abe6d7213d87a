using System.IO;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
    /// <summary>
    /// Cnc formatter interface converts the internal CncProgramDefinition class to a text file.
    /// Derived class is specific for every CNC type.
    /// </summary>
    public interface ICncFormatter {
        /// <summary>
        /// Output goes to the given TextWriter rather than to a returned string.
        /// </summary>
        void Format(CncProgramDefinition definition, TextWriter tw);
    }
}
