/*
 * Tracks a current directory path and lists its files and subdirectories through FileUtils, with
 * optional filters. Moving only edits the path string, and the folder's existence is checked only
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View {

	public class FileBrowser {
		public string CurrentDirectory { get; private set; }
		public string FileFilter { get; set; } = null;
		public string DirectoryFilter { get; set; } = null;

		public FileBrowser(string initialDirectory) {
			// A missing start folder falls back to the user's desktop.
			BrowseToDirectory(Directory.Exists(initialDirectory) ? initialDirectory : Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
		}

		public void BrowseToDirectory(string path) {
			CurrentDirectory = path;
		}

		public string ChangeDirectory(string directory) {
			// Null moves to the parent; any other name is appended with the platform separator, so
			// C:\cnc with parts gives C:\cnc\parts.
			if (directory == null) CurrentDirectory = Directory.GetParent(CurrentDirectory).FullName;
			else CurrentDirectory = CurrentDirectory + Path.DirectorySeparatorChar + directory;

			return CurrentDirectory;
		}

		public bool ParentDirExists() {
			return Directory.GetParent(CurrentDirectory) != null;
		}

		public IEnumerable<FileInfo> GetFiles() {
			return FileUtils.GetFiles(CurrentDirectory, FileFilter);
		}

		public IEnumerable<DirectoryInfo> GetDirectories() {
			return FileUtils.GetDirectories(CurrentDirectory, DirectoryFilter);
		}

	}

}
