/*
 * Code-behind for a user control that receives its language view model from the composition
 * container and exposes it as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;

namespace DRAVOLIA.ControlSystem.GUI.View.Localization
{
    /// <summary>
    /// Interaction logic for ApplicationLanguageView
    /// </summary>
    public partial class ApplicationLanguageView : UserControl
    {
        [Import]
        public ApplicationLanguageViewModel ViewModel
        {
            get { return (ApplicationLanguageViewModel) DataContext; }
            set { DataContext = value; }
        }

        public ApplicationLanguageView()
        {
            // Imports are satisfied first, so the setter has already put the view model into
            // DataContext before the XAML is loaded.
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }
    }
}
