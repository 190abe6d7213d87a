/*
 * Contract for a view exposing a settable exit action.
 */
using System;

namespace DRAVOLIA.ControlSystem.GUI.WPF.View
{
    public interface IExitableView
    {
        Action Exit { get; set; }
    }
}
