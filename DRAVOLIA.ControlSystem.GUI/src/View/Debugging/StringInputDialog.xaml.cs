/*
 * Modal dialog that shows a question, pre-fills an answer and exposes the typed text through
 * Answer once it closes.
 */
using System.Windows;

namespace DRAVOLIA.ControlSystem.GUI.View.Debugging
{
    /// <summary>
    /// Interaction logic for StringInputDialog.xaml
    /// </summary>
    /// <remarks>
    /// See http://www.wpf-tutorial.com/dialog-boxes/simple-string-input-box-implementation/
    /// </remarks>
    public partial class StringInputDialog
    {
        public StringInputDialog(string question, string defaultAnswer = "")
        {
            InitializeComponent();
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnswer;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true. Other ways of closing leave the result not true.
            DialogResult = true;
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // This runs after the content is first rendered, when the text box can take focus.
            // Selecting all first lets typing replace the default answer at once.
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }

        /// <summary>
        /// Reads the live text box, so it is meaningful after ShowDialog returns true.
        /// </summary>
        public string Answer => txtAnswer.Text;
    }
}
