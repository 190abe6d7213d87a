using System;
using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.Core
{
    /// <summary>
    /// Reads the program's arguments: --no-modules loads no module, --disable-module NAME leaves
    /// that module unloaded (repeatable), --simulation simulates the machine instead of driving it.
    /// </summary>
    public class StartupArgsProcessor
    {
        public const string NO_MODULES = "--no-modules";
        public const string DISABLE_MODULE = "--disable-module";
        public const string SIMULATION = "--simulation";

        public class Arguments
        {
            public bool NoModules { get; internal set; }
            public bool Simulation { get; internal set; }
            public List<string> DisabledModules { get; } = new List<string>();
        }

        /// <summary>
        /// The arguments of the last successful ProcessArguments; none set before it.
        /// </summary>
        public static Arguments Args { get; private set; } = new Arguments();

        /// <summary>
        /// Returns false on an unknown argument or a missing module name, leaving Args as it was.
        /// </summary>
        public bool ProcessArguments(string[] arguments)
        {
            var args = new Arguments();
            for (var i = 0; i < arguments.Length; i++)
            {
                if (string.Equals(arguments[i], NO_MODULES, StringComparison.OrdinalIgnoreCase))
                    args.NoModules = true;
                else if (string.Equals(arguments[i], DISABLE_MODULE, StringComparison.OrdinalIgnoreCase) && i + 1 < arguments.Length)
                    args.DisabledModules.Add(arguments[++i]);
                else if (string.Equals(arguments[i], SIMULATION, StringComparison.OrdinalIgnoreCase))
                    args.Simulation = true;
                else
                    return false;
            }

            Args = args;
            return true;
        }
    }
}
