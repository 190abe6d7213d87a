/*
 * Command carrying the text found between the quotes of an ECHO line; ToString shows it quoted.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands
{
    public class EchoCommand : CommandBase
    {
        public string Message { get; }

        public EchoCommand(long n, string message) : base(n)
        {
            Message = message;
        }

        public override string ToString()
        {
            return base.ToString() + " \"" + Message + "\"";
        }
    }
}
