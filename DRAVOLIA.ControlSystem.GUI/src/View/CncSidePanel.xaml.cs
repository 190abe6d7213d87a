using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.GUI.Controls;
using DRAVOLIA.ControlSystem.GUI.View.Cnc;
using DRAVOLIA.ControlSystem.GUI.View.Cnc.Configuration;
using DRAVOLIA.ControlSystem.GUI.WPF;
using DRAVOLIA.ControlSystem.GUI.WPF.View;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Logika pro CncSidePanel.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - used for XAML designer typing
    public partial class CncSidePanel : UserControl
    {
        [Import]
        public CncWidgetViewModel ViewModel
        {
            get => (CncWidgetViewModel) DataContext;
            set => DataContext = value;
        }

        public CncSidePanel() {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            ShowInStack(ContainerService.GetExportedValue<CncLoadManager>());
        }

        private void Configuration_Click(object sender, RoutedEventArgs e)
        {
            ShowInStack(ContainerService.GetExportedValue<CncConfigurationView>());
        }

        /// <summary>
        /// Shows the view in place of the CNC view; its Exit brings the CNC view back.
        /// </summary>
        private void ShowInStack(IExitableView view)
        {
            var stack = this.FindParentControlInVisualTree<StackSelector>();
            view.Exit = stack.PopView;
            stack.PushView(view);
        }
    }
}
