/*
 * Contract for a headed view that loads a CNC file, with load and back commands and events for a
 * finished load and a close request.
 */
using System;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.GUI.WPF;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    public interface ICncFileLoadType : IHeader
    {
        event EventHandler CncFileLoaded;
        event EventHandler RequestClose;
        ICommand LoadCommand { get; }
        ICommand BackCommand { get; }
    }
}
