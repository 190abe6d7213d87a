/*
 * Exposes a single parameterless Run entry point.
 */
namespace DRAVOLIA.ControlSystem.Core.Lifecycle
{
    public interface IStartupPoint
    {
        void Run();
    }
}
