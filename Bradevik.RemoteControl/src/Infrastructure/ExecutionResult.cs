/*
 * Outcome of a command: a status and exception text, with ExecutionDataResult adding the returned
 * data.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public class ExecutionResult
    {
        public ExecutionStatus Status { get; set; }
        public string Exception { get; set; }
    }

    public class ExecutionDataResult<TData> : ExecutionResult
    {
        public TData Data { get; set; }
    }
}
