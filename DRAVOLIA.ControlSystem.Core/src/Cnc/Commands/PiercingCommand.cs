/*
 * M-code command with a mode. The parser creates it for M193, with mode -1 when the line gives no
 * MODE value.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    public class PiercingCommand : MCommand
    {
        public int Mode { get; }

        public PiercingCommand(long n, int m, int mode) : base(n, m)
        {
            Mode = mode;
        }

        public override string ToString()
        {
            return base.ToString() + " Mode: " + Mode;
        }
    }
}
