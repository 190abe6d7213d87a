/*
 * Turns a line-based CNC text program into a CncProgramDefinition by passing each line through a
 * tree of regex filters. A root filter hands every line to its children in order. A matching
 * filter either strips the prefix it read and passes the rest to its own children, or accepts the
 * line and adds one command to the shared builder. Children read values their parent parsed
 * earlier for the same line, such as the block number N or the M code. ProduceProgramDefinition
 * creates the builder and wires the tree before any line is read.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Cnc886
{
    using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
    using DRAVOLIA.Geometry;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    public sealed class Cnc886Parser : ICncParser
    {
        public const string CNC_TYPE = "Cnc886";

        private CncProgramDefinition.Builder structure;

        /// <summary>
        /// Zero-based index of the line being filtered. It is incremented only after a line is
        /// handled, so on failure it points at the failing line, for example 0 for the first line.
        /// </summary>
        private int currLine;

        internal Cnc886Parser()
        {
        }

        #region CNC parsing

        /// <summary>
        /// Number pattern shared by the position regexes: an optional minus, optional integer
        /// digits and an optional fraction, so "-12.5", ".5" and "7" match, but "+3" and exponents
        /// do not. Every part is optional, so an "X" with no digits gives an empty group, which
        /// double.Parse rejects; that ends up as a CncParseException.
        /// </summary>
        private const string POSITION = "-?[0-9]*(\\.[0-9]+)?";

        /// <summary>
        /// Continue means the filter consumed part of the line and its children must decide,
        /// NoMatch stops this branch, and Accepted ends the search for the line.
        /// </summary>
        private enum CncParseFilterResult
        {
            Continue,
            NoMatch,
            Accepted
        }

        private interface IExtendedFilter
        {
            void Init(Cnc886Parser parser);

            CncParseFilterResult Filter(string line);

            bool RegisterFilter(CncParseFilter filter);
        }

        private abstract class CncParseFilter
        {
            protected Cnc886Parser Parser;

            public readonly List<CncParseFilter> SubFilters = new List<CncParseFilter>();

            public abstract CncParseFilterResult Parse(ref string line);

            public void Init(Cnc886Parser parser)
            {
                Parser = parser;
                InitInternal();
            }

            protected virtual void InitInternal() { }

            /// <summary>
            /// Parse may shorten line, and the shortened text is what the children and
            /// OnChildrenUnsuccessful see. Children are tried in order, and the first Accepted
            /// wins; a NoMatch or Continue from a child moves on to the next one.
            /// </summary>
            public CncParseFilterResult Filter(string line)
            {
                var result = Parse(ref line);

                if (result == CncParseFilterResult.Accepted || result == CncParseFilterResult.NoMatch)
                    return result;

                foreach (var f in SubFilters)
                {
                    result = f.Filter(line);
                    if (result == CncParseFilterResult.Accepted)
                        return result;
                }

                return OnChildrenUnsuccessful(line);
            }

            protected virtual CncParseFilterResult OnChildrenUnsuccessful(string line)
            {
                return CncParseFilterResult.NoMatch;
            }
        }

        /// <summary>
        /// Root of the tree: it matches every line and leaves the decision to its children.
        /// ParseCncInternal ignores its result, so a line no filter accepts adds no command and
        /// raises no error.
        /// </summary>
        private class CncBaseFilter : CncParseFilter
        {
            public override CncParseFilterResult Parse(ref string line) => CncParseFilterResult.Continue;
        }

        /// <summary>
        /// Finds its parent by exact runtime type, searching depth first from the given filter, and
        /// appends itself to that parent's children. The parent must already be in the tree;
        /// otherwise this returns false and the filter stays detached.
        /// </summary>
        private abstract class CncParseSubFilter<T> : CncParseFilter, IExtendedFilter where T : CncParseFilter
        {
            public T Parent { get; private set; }

            public bool RegisterFilter(CncParseFilter filter)
            {
                if (filter.GetType() == typeof(T))
                {
                    Parent = (T)filter;
                    filter.SubFilters.Add(this);
                    return true;
                }

                return filter.SubFilters.Any(RegisterFilter);
            }
        }

        private class EmptyFilter : CncParseSubFilter<CncBaseFilter>
        {
            /// <summary>
            /// Blank and whitespace-only lines are accepted without a command, so they never reach
            /// CommandFilter.
            /// </summary>
            private static readonly Regex REGEX_EMPTY = new Regex(@"^\s*$", RegexOptions.Compiled);

            public override CncParseFilterResult Parse(ref string line)
            {
                return REGEX_EMPTY.IsMatch(line) ? CncParseFilterResult.Accepted : CncParseFilterResult.NoMatch;
            }
        }

        private class CommandFilter : CncParseSubFilter<CncBaseFilter>
        {
            /// <summary>
            /// The pattern is not anchored, so the first "N", digits and space anywhere in the line
            /// count. For example, "N10 G1 X0 Y0" gives N = 10 and leaves "G1 X0 Y0" for the
            /// children. A line without such a block number is dropped by this branch.
            /// </summary>
            private static readonly Regex REGEX_N = new Regex(@"N([0-9]+) ", RegexOptions.Compiled);

            public long N { get; private set; }

            public override CncParseFilterResult Parse(ref string line)
            {
                var m = REGEX_N.Match(line);
                if (!m.Success)
                    return CncParseFilterResult.NoMatch;

                N = long.Parse(m.Groups[1].Value);
                line = line.Substring(m.Index + m.Length);

                return CncParseFilterResult.Continue;
            }
        }

        private class LinearMoveFilter : CncParseSubFilter<CommandFilter>
        {
            /// <summary>
            /// Leading zeros are allowed, so "G01" and "G00" match, and the word boundary keeps
            /// "G10" out.
            /// </summary>
            private static readonly Regex REGEX_MOVE = new Regex(@"^G0*(?<G>0|1)\b", RegexOptions.Compiled);
            private static readonly Regex REGEX_POSITION = new Regex(@"X(?<X>" + POSITION + @") +" +
                                                                     $@"Y(?<Y>{POSITION})",
                                                                     RegexOptions.Compiled);

            public override CncParseFilterResult Parse(ref string line)
            {
                var m = REGEX_MOVE.Match(line);
                if (!m.Success) return CncParseFilterResult.NoMatch;
                var g = long.Parse(m.Groups["G"].Value);

                m = REGEX_POSITION.Match(line);
                if (!m.Success) throw new CncParseException();

                var X = ParseUtils.ParseNumber(m.Groups["X"].Value);
                var Y = ParseUtils.ParseNumber(m.Groups["Y"].Value);

                // The G digit is cast directly to MoveType, so G0 gives value 0 and G1 gives value
                // 1; Z is always 0.
                this.Parser.structure.AddCommand(new LinearMoveCommand(this.Parent.N, new Vector3(X, Y, 0), (MoveType)g));
                return CncParseFilterResult.Accepted;
            }
        }
        private class CircularMoveFilter : CncParseSubFilter<CommandFilter>
        {
            private static readonly Regex REGEX_MOVE = new Regex(@"^G0*(?<G>2|3)\b",
                                                                        RegexOptions.Compiled);
            /// <summary>
            /// Unlike the linear pattern, Y and RC must be separated by exactly one space. For
            /// example, "G2 X10 Y5 RC2.5" gives target (10, 5, 0), radius 2.5 and a clockwise
            /// direction.
            /// </summary>
            private static readonly Regex REGEX_POSITION = new Regex(@"X(?<X>" + POSITION + @") +" +
                                                                    $@"Y(?<Y>{POSITION}) " +
                                                                    $@"RC(?<R>{POSITION})",
                                                                    RegexOptions.Compiled);

            public override CncParseFilterResult Parse(ref string line)
            {
                var m = REGEX_MOVE.Match(line);
                if (!m.Success) return CncParseFilterResult.NoMatch;
                var g = int.Parse(m.Groups["G"].Value);

                m = REGEX_POSITION.Match(line);
                if (!m.Success) throw new CncParseException();

                var X = ParseUtils.ParseNumber(m.Groups["X"].Value);
                var Y = ParseUtils.ParseNumber(m.Groups["Y"].Value);
                var R = ParseUtils.ParseNumber(m.Groups["R"].Value);

                this.Parser.structure.AddCommand(new CircularMoveCommand(this.Parent.N, new Vector3(X, Y, 0), R, g == 2 ? DRAVOLIA.Geometry.Angle.Direction.Cw : DRAVOLIA.Geometry.Angle.Direction.Ccw));
                return CncParseFilterResult.Accepted;
            }
        }

        private class EchoFilter : CncParseSubFilter<CommandFilter>
        {
            /// <summary>
            /// The greedy group runs to the last double quote in the line, so inner quotes stay in
            /// the message and anything after the closing quote is ignored.
            /// </summary>
            private static readonly Regex REGEX_FILTER = new Regex($@"^ECHO ""(?<S>.*)""",
                                                                   RegexOptions.Compiled);
            public override CncParseFilterResult Parse(ref string line)
            {
                var m = REGEX_FILTER.Match(line);
                if (!m.Success) return CncParseFilterResult.NoMatch;

                var s = m.Groups["S"].Value;

                this.Parser.structure.AddCommand(new EchoCommand(this.Parent.N, s));
                return CncParseFilterResult.Accepted;
            }
        }

        private class MFilter : CncParseSubFilter<CommandFilter>
        {
            /// <summary>
            /// The digits are optional, so a bare "M" also matches; int.Parse then fails on the
            /// empty group and the line ends in a CncParseException. The word boundary keeps "MODE"
            /// from matching.
            /// </summary>
            private static readonly Regex REGEX_M = new Regex(@"^M(?<M>[0-9]*)\b", RegexOptions.Compiled);

            public int M { get; private set; }

            public override CncParseFilterResult Parse(ref string line)
            {
                var m = REGEX_M.Match(line);
                if (!m.Success) return CncParseFilterResult.NoMatch;

                M = int.Parse(m.Groups["M"].Value);
                line = line.Substring(m.Value.Length);

                return CncParseFilterResult.Continue;
            }

            /// <summary>
            /// Any M code that no child claims becomes a plain MCommand, so once an M code is found
            /// this branch always accepts.
            /// </summary>
            protected override CncParseFilterResult OnChildrenUnsuccessful(string line)
            {
                this.Parser.structure.AddCommand(new MCommand(Parent.N, M));
                return CncParseFilterResult.Accepted;
            }
        }

        private class PiercingFilter : CncParseSubFilter<MFilter>
        {
            private static readonly Regex REGEX_MODE = new Regex(@"^\s*MODE=(?<M>[0-9]+)\b", RegexOptions.Compiled);

            public override CncParseFilterResult Parse(ref string line)
            {
                if (Parent.M != 193)
                    return CncParseFilterResult.NoMatch;

                var m = REGEX_MODE.Match(line);

                // -1 when no MODE is given, as in a line with just "M193".
                int mode = m.Success ? int.Parse(m.Groups["M"].Value) : -1;

                this.Parser.structure.AddCommand(new PiercingCommand(Parent.Parent.N, Parent.M, mode));
                return CncParseFilterResult.Accepted;
            }
        }

        private readonly CncBaseFilter baseFilter = new CncBaseFilter();

        /// <summary>
        /// Registration runs in list order, so each parent type must come before its children:
        /// CommandFilter before the move, echo and M filters, and MFilter before PiercingFilter.
        /// Under one parent, list order is also the order in which children are tried.
        /// </summary>
        private readonly List<IExtendedFilter> filters = new List<IExtendedFilter>
        {
            new EmptyFilter(),
            new CommandFilter(),
            new LinearMoveFilter(),
            new CircularMoveFilter(),
            new EchoFilter(),
            new MFilter(),
            new PiercingFilter()
        };

        private void InitFilters()
        {
            filters.ForEach(filter =>
            {
                filter.Init(this);
                filter.RegisterFilter(baseFilter);
            });
        }

        #endregion CNC parsing

        /// <summary>
        /// A CncParseException gets the current line index. Any other exception, such as a
        /// FormatException from a number, is wrapped in a CncParseException with the same message
        /// and index.
        /// </summary>
        public CncProgramDefinition ProduceProgramDefinition(TextReader reader)
        {
            structure = new CncProgramDefinition.Builder();
            InitFilters();

            try
            {
                ParseCncInternal(reader);
            }
            catch (CncParseException cex)
            {
                cex.LineNumber = currLine;
                throw;
            }
            catch (Exception ex)
            {
                throw new CncParseException(ex.Message, ex) { LineNumber = currLine };
            }

            return structure.Build();
        }

        private void ParseCncInternal(TextReader reader)
        {

            currLine = 0;
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;

                this.baseFilter.Filter(line);
                currLine++;
            }
        }
    }
}
