/*
 * Code-behind for the log list: the view model imported through the container becomes the
 * DataContext, and the selected entry is exposed to the parent view.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core;

namespace DRAVOLIA.ControlSystem.GUI.View.Log
{
    /// <summary>
    /// Interaction logic for LogListView.xaml
    /// </summary>
    public partial class LogListView : UserControl
    {
        /// <summary>
        /// The view model is stored only as DataContext, so replacing the DataContext also changes
        /// what this property returns.
        /// </summary>
        [Import]
        public LogListViewModel ViewModel
        {
            get
            {
                return (LogListViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public LogEntryViewModel CurrentEntry
        {
            get
            {
                return ViewModel.SelectedEntry;
            }
        }

        /// <summary>
        /// Public delegate field; LogView adds its handler here to open the detail of CurrentEntry.
        /// </summary>
        public RoutedEventHandler DetailHyperlinkClick;

        public LogListView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }


    }
}
