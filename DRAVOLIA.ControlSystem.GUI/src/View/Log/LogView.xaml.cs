/*
 * Switches between the log list and one entry's detail by setting SelectedIndex on the view model
 * held in DataContext: 0 shows the list, 1 shows the detail. The list's hyperlink opens the detail
 * for its current entry, and the detail's Exit event returns to the list.
 */
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.GUI.View.Log
{
    public partial class LogView : UserControl
    {
        public LogUserControlViewModel UiModel
        {
            get
            {
                // Null when DataContext is not a LogUserControlViewModel.
                return this.DataContext as LogUserControlViewModel;
            }
        }

        public LogView()
        {
            InitializeComponent();
            LogDetail.Exit += MakeGridVisible;
            LogList.DetailHyperlinkClick += OpenLogDetail;
        }


        private void OpenLogDetail(object sender, System.Windows.RoutedEventArgs e)
        {
            MakeDetailVisible(LogList.CurrentEntry);
        }

        private void MakeDetailVisible(LogEntryViewModel logEntry)
        {
            // The detail view receives the entry as its DataContext before the index switches to
            // it.
            LogDetail.DataContext = logEntry;
            UiModel.SelectedIndex = 1;
        }
        private void MakeGridVisible()
        {
            UiModel.SelectedIndex = 0;
        }
    }

    public class LogUserControlViewModel : Util.NotifyStorage
    {
        public int SelectedIndex
        {
            get
            {
                return Get<int>();
            }
            set
            {
                Set(value);
            }
        }
    }
}
