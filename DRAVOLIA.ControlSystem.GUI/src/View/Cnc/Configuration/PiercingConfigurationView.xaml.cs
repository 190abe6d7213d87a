using System.ComponentModel.Composition;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Modularity;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration
{
    /// <summary>
    /// Piercing type and the piercing values of the current program. It edits the view model that
    /// BasicCncConfigurationView shares, which loads and saves it for both.
    /// </summary>
    [ViewExport(Regions.CNC_CONFIGURATION_PIERCING, "PiercingConfigurationView")]
    public partial class PiercingConfigurationView : UserControl
    {
        [Import]
        public BasicCncConfigurationViewModel ViewModel
        {
            get => (BasicCncConfigurationViewModel) DataContext;
            set => DataContext = value;
        }

        public PiercingConfigurationView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }
    }
}
