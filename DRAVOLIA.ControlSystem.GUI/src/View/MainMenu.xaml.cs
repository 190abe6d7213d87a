/*
 * Shows the main menu. The shared-state view model is imported before the XAML loads, the About
 * item opens a modal about window, and the service toggle passes its checked state to the view
 * model.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DRAVOLIA.ControlSystem.Core;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Logika pro MainMenu.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - used for XAML designer typing
    public partial class MainMenu : UserControl
    {

        [Import]
        public MainMenuViewModel ViewModel
        {
            get => (MainMenuViewModel) DataContext;
            set => DataContext = value;
        }

        public MainMenu() {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        private void About_Click(object sender, RoutedEventArgs e) {
            About dialog = new About();
            dialog.ShowDialog();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e) {
            var toggleButton = (ToggleButton) sender;
            // The cast assumes a two-state toggle; a null IsChecked would make it throw, and the
            // assert flags that first in debug builds.
            Debug.Assert(toggleButton.IsChecked != null);
            ViewModel.SetService((bool) toggleButton.IsChecked);
        }
    }
}
