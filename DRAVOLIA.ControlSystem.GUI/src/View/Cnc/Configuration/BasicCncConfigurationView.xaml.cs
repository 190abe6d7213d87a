/*
 * A configuration region view whose DataContext is the shared view model the container imports
 * into ViewModel. The ICncConfiguration calls forward to that model's Load and Save.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Modularity;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration
{
    /// <summary>
    /// Material, thickness, machinability and cut quality or speed of the current program.
    /// </summary>
    [ViewExport(Regions.CNC_CONFIGURATION, "BasicCncConfigurationView")]
    public partial class BasicCncConfigurationView : UserControl, ICncConfiguration
    {
        [Import]
        public BasicCncConfigurationViewModel ViewModel
        {
            get => (BasicCncConfigurationViewModel) DataContext;
            set => DataContext = value;
        }

        public BasicCncConfigurationView()
        {
            // Imports come before InitializeComponent, so the DataContext is already set when the
            // markup's bindings load.
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        /// <summary>
        /// For a null program or one with no basic section, Load clears the stored configuration,
        /// and a later PreSave changes nothing.
        /// </summary>
        public void SetCurrentCncProgram(CncProgram program) => ViewModel.Load(program);

        public void PreSave() => ViewModel.Save();
    }
}
