/*
 * Reports whether a CNC type is accepted and creates a parser for it.
 */
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
    public interface ICncParserFactory {
        bool Accepts(string cncType);

        ICncParser CreateParser(string cncType);
    }
}
