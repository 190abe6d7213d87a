using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    /// <summary>
    /// Shows a CNC program line by line and marks the lines that failed to parse.
    /// </summary>
    public partial class GCodeBrowser : UserControl
    {
        public class CodeLine : NotifyBase
        {
            private bool isError;

            /// <summary>
            /// One-based, as shown.
            /// </summary>
            public int Number { get; }

            public string Text { get; }

            public bool IsError
            {
                get { return isError; }
                set { SetProperty(ref isError, value); }
            }

            public CodeLine(int number, string text)
            {
                Number = number;
                Text = text;
            }
        }

        private IList<CodeLine> lines = new List<CodeLine>();
        private string code;

        public GCodeBrowser()
        {
            InitializeComponent();
        }

        public string Code
        {
            get { return code; }
            set
            {
                code = value;
                lines = (value ?? "").Split('\n').Select((text, i) => new CodeLine(i + 1, text.TrimEnd('\r'))).ToList();
                LinesList.ItemsSource = lines;
            }
        }

        /// <summary>
        /// Marks the line with the given zero-based index, as the parser counts, and scrolls to
        /// it. May be called from any thread.
        /// </summary>
        public void SetLineError(int lineIndex)
        {
            Dispatcher.Invoke(() =>
            {
                if (lineIndex < 0 || lineIndex >= lines.Count) return;
                lines[lineIndex].IsError = true;
                LinesList.ScrollIntoView(lines[lineIndex]);
            });
        }
    }
}
