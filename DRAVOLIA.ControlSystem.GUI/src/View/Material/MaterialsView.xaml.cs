/*
 * Code-behind for the materials list: it takes its view model from the composition container and
 * forwards the add and delete gestures to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Material;

namespace DRAVOLIA.ControlSystem.GUI.View.Material
{
    public partial class MaterialsView : UserControl
    {
        /// <summary>
        /// Protected, and backed only by DataContext, so reading it returns whatever object
        /// DataContext holds, cast to this view model type.
        /// </summary>
        [Import]
        protected MaterialsViewModel ViewModel
        {
            get { return (MaterialsViewModel) DataContext; }
            set { DataContext = value; }
        }

        public MaterialsView()
        {
            ContainerService.SatisfyImportsOnce(this);

            InitializeComponent();
        }

        private void Delete_Click(object sender, MouseButtonEventArgs e)
        {
            // Only a double click deletes, and the target is the collection view's current item
            // rather than the sender, so the clicked row must already be current.
            if (e.ClickCount == 2)
            {
                ViewModel.DeleteMaterial((MaterialDefinition) ViewModel.Materials.CurrentItem);
            }
        }

        private void AddMaterial(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.AddEmptyMaterial();
        }
    }
}
