/*
 * Common base of parsed commands. N is the block number from the program text, while Id is the
 * sequence number the builder assigns when the command is added.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    using System.Collections.Generic;

    public abstract class CommandBase
    {
        public long N { get; }

        public uint Id { get; set; }

        /// <summary>
        /// Empty at creation; the parser never fills it.
        /// </summary>
        public IDictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        protected CommandBase(long n)
        {
            N = n;
        }

        public override string ToString()
        {
            return "N = " + N + " " + GetType().Name;
        }
    }
}
