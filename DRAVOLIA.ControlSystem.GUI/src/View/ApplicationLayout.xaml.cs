/*
 * Hosts the application layout and gets its shared view model from the composition container,
 * storing it as DataContext before the XAML components initialise.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Interakční logika pro ApplicationLayout.xaml
    /// </summary>
    public partial class ApplicationLayout : UserControl
    {
        [Import]
        public ApplicationLayoutViewModel ViewModel { get => (ApplicationLayoutViewModel) this.DataContext;
            set => this.DataContext = value; }

        public ApplicationLayout()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }
    }
}
