using DRAVOLIA.ControlSystem.Core.Modularity;
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.Module.Water
{
    /// <summary>
    /// Interaction logic for WaterCncConfigurationView.xaml
    /// </summary>
    [ViewExport("cncConfigurationPiercing", "WaterConigViewCutting")]
    public partial class WaterCncConfigurationView : UserControl
    {
        public WaterCncConfigurationView()
        {
            InitializeComponent();
        }
    }
}
