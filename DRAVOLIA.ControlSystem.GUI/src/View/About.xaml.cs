/*
 * Shows the about window. On construction the composition container fills the imported view model
 * before the XAML loads, and the property setter stores it as the DataContext so bindings see the
 * loaded modules.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MahApps.Metro.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Interakční logika pro About.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - used for XAML designer typing
    public partial class About : MetroWindow
    {
        /// <summary>
        /// The property has no backing field; DataContext is its only storage.
        /// </summary>
        [Import]
        public AboutViewModel ViewModel { get => (AboutViewModel) DataContext; set => DataContext = value; }

        public About() {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }
    }
}
