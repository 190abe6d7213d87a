/*
 * Command holding a numeric M code, such as 5 for the line "N20 M5".
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    public class MCommand : CommandBase
    {
        public int M { get; }

        public MCommand(long n, int m) : base(n)
        {
            M = m;
        }

        public override string ToString()
        {
            return base.ToString() + " M=" + M;
        }
    }
}
