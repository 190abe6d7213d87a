/*
 * Lists a folder for picking CNC files. A FileBrowser starts at the configured CNC files folder,
 * and the list view shows an up entry, then subfolders, then files. Double-clicking a folder or
 * the up entry moves the browser, and it goes back to the previous folder if the new one can't be
 * listed. Selecting a file raises FileSelected, and double-clicking it raises FileDoubleClicked.
 * Setting either filter, pressing F5 or clicking the refresh button lists the current folder
 * again, and any error there is shown as a user message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Interakční logika pro FileBrowserUserControl.xaml
    /// </summary>
    public partial class FileBrowserUserControl : UserControl
    {

        /// <summary>
        /// Built during field initialisation, before the constructor's first listing, with the path
        /// from the application settings.
        /// </summary>
        private readonly FileBrowser fileBrowser = new FileBrowser(Settings.Default.cncFilesFolder.Path);

        public class FileSelectedEventArgs : EventArgs
        {
            public FileItem File { get; internal set;  }
        }

        public event EventHandler<FileSelectedEventArgs> FileSelected;
        public event EventHandler<FileSelectedEventArgs> FileDoubleClicked;

        /// <summary>
        /// Write-only; each set lists the folder again at once, so setting both filters lists it
        /// twice.
        /// </summary>
        public string FileFilter
        {
            set
            {
                fileBrowser.FileFilter = value;
                UpdateFileBrowser();
            }
        }

        public string DirectoryFilter
        {
            set
            {
                fileBrowser.DirectoryFilter = value;
                UpdateFileBrowser();
            }
        }

        /// <summary>
        /// The click and selection handlers do nothing while this is null.
        /// </summary>
        public FileItem SelectedItem { get; set; }

        public FileBrowserUserControl()
        {
            InitializeComponent();
            UpdateFileBrowser();
        }

        private void UpdateFileBrowser()
        {
            try
            {
                ListView.ItemsSource = GetCurrentDirItems();
                FilePathTextBox.Text = fileBrowser.CurrentDirectory;
            }
            catch (Exception e)
            {
                var messaging = ContainerService.GetExportedValue<IMessaging>();
                // Errors here are shown through the messaging service with no title, whereas
                // failed directory changes are logged and displayed instead.
                messaging.ShowMessage(new UserMessage(Severity.Error, "Error while retrieving list of files", exception: e, title: null));
            }
        }

        private IEnumerable<FileItem> GetCurrentDirItems()
        {
            // At a drive root GetParent returns null, so no up entry is listed.
            var dirUp = (!fileBrowser.ParentDirExists())
                ? new FileItem[0]
                : CollectionUtils.SingleEnumerable(FileItem.DirUp);
            var dirs = fileBrowser.GetDirectories().Select(FileItem.Dir);
            var files = fileBrowser.GetFiles().Select(FileItem.File);

            return dirUp.Concat(dirs).Concat(files);
        }

        private void ChangeDirectory(string name)
        {
            lastDirectory = fileBrowser.CurrentDirectory;// save current folder, maybe we can't enter new directory

            // newFolder is kept for the error message, because the catch resets the browser path.
            string newFolder = fileBrowser.ChangeDirectory(name);
            // Listed here and not through UpdateFileBrowser, which shows every failure itself and
            // so would leave the browser in a folder it can't list.
            try
            {
                ListView.ItemsSource = GetCurrentDirItems();
                FilePathTextBox.Text = fileBrowser.CurrentDirectory;
            }
            catch (Exception e)
            {
                // The browser path returns to the saved folder, so later listings and moves start
                // from a folder that worked.
                LoggingUtils.LogAndDisplay(new LogEntry(Severity.Error, LogSource.Application(), $"Unable to access directory {newFolder}", exception: e));
                // reset directory back
                fileBrowser.BrowseToDirectory(lastDirectory);
            }
        }

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (SelectedItem == null) return;
            switch (SelectedItem.Type)
            {
                case FileItem.FileItemType.Directory:
                    ChangeDirectory(SelectedItem.Name);
                    break;
                // The up entry passes null, which FileBrowser treats as a move to the parent
                // folder.
                case FileItem.FileItemType.DirectoryUp:
                    ChangeDirectory(null);
                    break;
                case FileItem.FileItemType.File:
                    FileDoubleClicked.InvokeSafe(this, new FileSelectedEventArgs() {File = SelectedItem});
                    break;
                default:
                    // Debug.Fail only acts in debug builds; in release builds an unknown type is
                    // ignored.
                    Debug.Fail($"Unknown enum {SelectedItem.Type}");
                    break;
            }
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //do on selection change
            if (SelectedItem == null) return;
            switch (SelectedItem.Type)
            {
                case FileItem.FileItemType.File:
                    FileSelected.InvokeSafe(this, new FileSelectedEventArgs() {File = SelectedItem});
                    break;
                case FileItem.FileItemType.Directory:
                    //do nothing, go further with double clicked
                    break;
                case FileItem.FileItemType.DirectoryUp:
                    //do nothing, go further with double clicked
                    break;
            }
        }

        /// <summary>
        /// Describes one list row; rows come only from Dir, File and DirUp, because the constructor
        /// is private.
        /// </summary>
        public class FileItem
        {
            public string Name { get; }
            public string FullName { get; private set; }
            public FileItemType Type { get; private set; }
            /// <summary>
            /// Folders are shown in brackets, so a folder named parts shows as [parts]; the up
            /// entry stays an unbracketed "..".
            /// </summary>
            public string DisplayName => (Type == FileItemType.Directory)
                ? $"[{Name}]"
                : Name;

            private FileItem(string name, string fullName, FileItemType type)
            {
                Name = name; FullName = fullName; Type = type;
            }

            public static FileItem Dir(DirectoryInfo dir)
            {
                return new FileItem(dir.Name, dir.FullName, FileItemType.Directory);
            }

            public static FileItem File(FileInfo file)
            {
                return new FileItem(file.Name, file.FullName, FileItemType.File);
            }

            /// <summary>
            /// Each read creates a new item, and its FullName is null.
            /// </summary>
            public static FileItem DirUp => new FileItem("..", null, FileItemType.DirectoryUp);
            
            public enum FileItemType
            {
                File, Directory, DirectoryUp
            }
        }
        
        /// <summary>
        /// Holds the folder to return to when ChangeDirectory fails; nothing else reads it.
        /// </summary>
        private string lastDirectory;

        private void ListView_OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.F5) {
                UpdateFileBrowser();
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e) {
            UpdateFileBrowser();
        }
    }
}
