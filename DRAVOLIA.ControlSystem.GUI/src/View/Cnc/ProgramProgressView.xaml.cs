/*
 * Code-behind for the program progress display. It takes its ProgramProgressViewModel from the
 * container and uses it as the DataContext. Imports are filled before InitializeComponent, so the
 * DataContext is set before the markup is loaded.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    /// <summary>
    /// Interaction logic for ProgramProgressView.xaml
    /// </summary>
    public partial class ProgramProgressView
    {
        [Import]
        public ProgramProgressViewModel ViewModel
        {
            // The explicit cast throws InvalidCastException if DataContext holds another type.
            get { return (ProgramProgressViewModel) DataContext; }
            set { DataContext = value; }
        }

        public ProgramProgressView()
        {
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }
    }
}
