/*
 * Contract for anything supplying a name to show as its header.
 */
using DRAVOLIA.ControlSystem.GUI.Localization;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public interface IHeader
    {
        string HeaderName { get; }
    }
}
