/*
 * Code-behind for the module list, whose view model is injected by the composition container and
 * stored as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.GUI.View.Modularity;

namespace DRAVOLIA.ControlSystem.GUI.View.Modularity
{
    /// <summary>
    /// Interaction logic for ModulesView
    /// </summary>
    public partial class ModulesView : UserControl
    {
        [Import]
        public ModulesViewModel ViewModel
        {
            get { return (ModulesViewModel) DataContext; }
            set { DataContext = value; }
        }

        public ModulesView()
        {
            // Satisfying imports before InitializeComponent means the bindings find the view model
            // already set as DataContext.
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }
    }
}
