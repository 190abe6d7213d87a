/*
 * Lets the user pick a CNC program file, check it, and load it into the CNC program service.
 * Selecting a file clears the noErrors flag and reads the text into the code browser. It then
 * passes the text to CncProgramThumbnail. The success callback sets the flag on the UI thread, and
 * the error callback marks the failing line and reports it. The Load command and a double click
 * both go through LoadFile. LoadFile refuses unless a file is selected and the flag is set. A load
 * hands the program to CncProgramService and raises CncFileLoaded, and Back raises RequestClose,
 * both for the hosting view to handle.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Cnc.Cnc886;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.GUI.Properties;
using DRAVOLIA.ControlSystem.GUI.WPF;
using DRAVOLIA.Util;
using DRAVOLIA.WPFUtil;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    /// <summary>
    /// Interaction logic for CncFileLoader.xaml
    /// </summary>
    [ViewExport(Regions.CNC_PROGRAM_LOAD_TYPE, "CncFileLoader")]
    public partial class CncFileLoader : ICncFileLoadType, IHeader
    {
        [Import]
        private ICncLoader cncLoader;

        [Import]
        private CncProgramService cncProgramService;

        [Import]
        private IMessaging messaging;

        /// <summary>
        /// Kept as the concrete TriggerCommand so TriggerChange can be called whenever currentFile
        /// or noErrors changes, since those are the inputs of its can-execute check.
        /// </summary>
        private readonly TriggerCommand loadCommand;
        
        public System.Windows.Input.ICommand LoadCommand => loadCommand;

        public event EventHandler CncFileLoaded;
        public event EventHandler RequestClose;

        public System.Windows.Input.ICommand BackCommand { get; }

        /// <summary>
        /// Set by each selection and never cleared, so Load stays possible only for the file now
        /// shown.
        /// </summary>
        private FileBrowserUserControl.FileItem currentFile;
        /// <summary>
        /// True only after the check succeeded for the file that is still current.
        /// </summary>
        private bool noErrors;

        public string HeaderName { get; set; } = Messages.CncFileLoad;

        public CncFileLoader()
        {
            // Imports are filled before the commands and InitializeComponent, so messaging and the
            // loaders are set before any handler wired in XAML can run.
            ContainerService.SatisfyImportsOnce(this);

            BackCommand = new SimpleCommand(_ => RequestClose?.InvokeSafe(this, EventArgs.Empty));
            // The execute lambda reads currentFile when the command runs, not when it is built.
            loadCommand = new TriggerCommand(_ => LoadFile(currentFile.FullName), _ => CanLoadFile());

            InitializeComponent();
        }

        private bool CanLoadFile()
        {
            if (currentFile == null) return false;
            return noErrors;
        }

        private void FileBrowserUserControl_OnFileSelected(object sender, FileBrowserUserControl.FileSelectedEventArgs e)
        {
            currentFile = e.File;
            // Cleared before anything else, so Load goes off while the new file is checked, even
            // if the previous file had passed.
            noErrors = false;
            loadCommand.TriggerChange();

            // The whole file is read synchronously on the UI thread. A file that can't be read is
            // reported and leaves Load disabled.
            string text;
            try
            {
                text = File.ReadAllText(currentFile.FullName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                messaging.ShowMessage(new UserMessage(Core.Logging.Severity.Error, $"Unable to read file {currentFile.FullName}", exception: ex));
                return;
            }
            GCodeBrowser.Code = text;

            // Each outcome names its file; one that arrives after another file was selected is dropped.
            var file = currentFile;
            Task t = CncProgramThumbnail.SetProgramAsync(text, () => OnSuccess(file), ex => OnError(file, ex));
        }

        private void OnSuccess(FileBrowserUserControl.FileItem file)
        {
            // The comparison and flag change run on the UI thread, so they stay in step with
            // selections made there.
            this.Dispatcher.Invoke(() =>
            {
                if (file != currentFile) return;
                noErrors = true;
                loadCommand.TriggerChange();
            });
        }

        private void OnError(FileBrowserUserControl.FileItem file, Exception ex)
        {
            if (file != currentFile) return;
            if (ex is CncParseException)
            {
                // Only a CncParseException carries a line number, which is marked in the code
                // browser before the message is shown.
                GCodeBrowser.SetLineError((int)((CncParseException)ex).LineNumber);
            }
            messaging.ShowMessage(new UserMessage(Core.Logging.Severity.Error,
                InternalMessages.CncProgramContainsExceptions, exception: ex));
        }

        private void FileDoubleClicked(object sender, FileBrowserUserControl.FileSelectedEventArgs e)
        {
            // Goes through the same CanLoadFile guard as the Load command, so a double click does
            // nothing until the selection has passed its check.
            LoadFile(e.File.FullName);
        }

        private void LoadFile(string fileLocation)
        {
            if (!CanLoadFile()) return;

            // The program is always loaded with the Cnc886 parser type, whatever the file holds.
            var cncProgram = cncLoader.LoadCncProgram(fileLocation, Cnc886Parser.CNC_TYPE);
            cncProgramService.SetCncProgram(cncProgram);
            
            CncFileLoaded?.InvokeSafe(this, null);
        }
    }
    
}
