/*
 * MEF-exported factory that accepts the "Cnc886" type case-insensitively, so "cnc886" matches, and
 * ignores the argument to hand out a new parser on every call.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Cnc886
{
    using System;
    using System.ComponentModel.Composition;
    using DRAVOLIA.ControlSystem.Core.Cnc;

    [Export(typeof(ICncParserFactory))]
    public class Cnc886ParserFactory : ICncParserFactory
    {
        public bool Accepts(string cncType)
        {
            return cncType.Equals(Cnc886Parser.CNC_TYPE, StringComparison.InvariantCultureIgnoreCase);
        }

        public ICncParser CreateParser(string cncType)
        {
            return new Cnc886Parser();
        }
    }
}
