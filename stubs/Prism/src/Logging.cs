// Stand-in for Prism 6's logging facade (Prism.Logging), written from the calls that
// DRAVOLIA.ControlSystem.Core makes.
namespace Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
