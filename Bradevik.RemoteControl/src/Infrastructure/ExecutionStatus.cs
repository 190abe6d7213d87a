/*
 * Outcome of a call: Ok is 0 and Error is 1.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum ExecutionStatus
    {
        Ok,
        Error
    }
}
