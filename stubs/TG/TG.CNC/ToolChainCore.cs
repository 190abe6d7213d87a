// Stand-in for the TG Motion controller's CNC tool chain (TG.CNC). The controller is a device
// that can't be had here: this plain replacement keeps, for each control core, what it is
// given (parameters, compiled program text, feed, started or stopped) and estimates a
// program's duration from the moves of the compiled text at the given feed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TG.CNC
{
    public struct StrojParametry
    {
    }

    public struct GKodParametry
    {
    }

    public static class ToolChainCore
    {
        /// <summary>
        /// What one control core has been given.
        /// </summary>
        public class CoreState
        {
            public StrojParametry MachineParameters { get; internal set; }
            public GKodParametry GCodeParameters { get; internal set; }
            public string ProgramName { get; internal set; }
            public string Program { get; internal set; }
            public string Prefix { get; internal set; }
            public string Postfix { get; internal set; }
            /// <summary>Feed in millimetres per minute.</summary>
            public double RelFeed { get; internal set; }
            public bool Running { get; internal set; }
        }

        private static readonly Dictionary<int, CoreState> cores = new Dictionary<int, CoreState>();

        public static CoreState GetCoreState(int core)
        {
            lock (cores)
            {
                if (!cores.TryGetValue(core, out var state))
                    cores.Add(core, state = new CoreState());
                return state;
            }
        }

        public static void ToolChainCore_SetMachineParameters(int core, ref StrojParametry parameters)
        {
            GetCoreState(core).MachineParameters = parameters;
        }

        public static void ToolChainCore_SetGCodeParameters(int core, ref GKodParametry parameters)
        {
            GetCoreState(core).GCodeParameters = parameters;
        }

        public static void ToolChainCore_CompileFromMemory(int core, string programName, string program)
        {
            var state = GetCoreState(core);
            state.ProgramName = programName;
            state.Program = program;
        }

        public static void ToolChainCore_GCodePrefixPostfix(int core, string prefix, string postfix)
        {
            var state = GetCoreState(core);
            state.Prefix = prefix;
            state.Postfix = postfix;
        }

        public static void ToolChainCore_SetRelFeed(int core, double feed)
        {
            GetCoreState(core).RelFeed = feed;
        }

        public static void ToolChainCore_StartCNC(int core, int option)
        {
            GetCoreState(core).Running = true;
        }

        public static void ToolChainCore_StopCNC(int core)
        {
            GetCoreState(core).Running = false;
        }
    }

    public static class CncManipulation
    {
        private static readonly Regex AXIS = new Regex(@"\b([XYZ])(-?[0-9]+(?:[.,][0-9]+)?)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Sums the straight distances between the positions of the compiled program's lines, from
        /// the origin, and divides by the feed; zero when nothing is compiled or no feed is set.
        /// Numbers may carry a decimal point or comma, as the program's culture wrote them.
        /// </summary>
        public static TimeSpan CalculateDuration(int core, int option)
        {
            var state = ToolChainCore.GetCoreState(core);
            if (state.Program == null || state.RelFeed <= 0)
                return TimeSpan.Zero;

            var position = new double[3];
            double length = 0;
            foreach (var line in state.Program.Split('\n'))
            {
                var next = (double[])position.Clone();
                foreach (Match m in AXIS.Matches(line))
                    next[char.ToUpperInvariant(m.Groups[1].Value[0]) - 'X'] = double.Parse(m.Groups[2].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                length += Math.Sqrt(Math.Pow(next[0] - position[0], 2) + Math.Pow(next[1] - position[1], 2) + Math.Pow(next[2] - position[2], 2));
                position = next;
            }
            return TimeSpan.FromMinutes(length / state.RelFeed);
        }
    }
}
