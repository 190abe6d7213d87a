using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Logika pro CncSidePanel.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - used for XAML designer typing
    public partial class CncSidePanel : UserControl
    {
        public CncSidePanel() {
            InitializeComponent();
        }
    }
}
