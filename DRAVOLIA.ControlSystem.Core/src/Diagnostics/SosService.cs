/*
 * Builds a zip of diagnostic data on request. CreateSosPackage makes a folder named by the current
 * time under Sos in the application directory and writes the application id and copies of the log
 * files into it. It then dispatches SosPackageCreatingEvent so other code can add to the folder,
 * zips the folder beside it, deletes the folder and returns the zip file.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using static DRAVOLIA.ControlSystem.Core.Properties.Internal;

namespace DRAVOLIA.ControlSystem.Core.Diagnostics {
	[Export(typeof(ISosService))]
	public class SosService : ISosService {
		public const string SOS_FOLDER = "Sos";
		
		protected readonly IEventDispatcher eventDispatcher;

		[ImportingConstructor]
		public SosService(IEventDispatcher eventDispatcher)
		{
			this.eventDispatcher = eventDispatcher;
		}

		public FileInfo CreateSosPackage()
		{
			LoggingUtils.Log(new LogEntry(Severity.Warning, LogSource.Application(), "Creating SOS package"));
			var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			// CreateDirectory returns the existing folder when Sos is already there.
			var sosRootDirectory = Directory.CreateDirectory(Path.Combine(baseDirectory, SOS_FOLDER));
			// Dots instead of colons keep the name valid as a Windows folder name; the milliseconds
			// keep two packages of the same second apart.
			var dateTimeFolderName = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss.fff");
			var sosDir = Directory.CreateDirectory(Path.Combine(sosRootDirectory.FullName, dateTimeFolderName));
			FillSosDir(baseDirectory, sosDir.FullName);
			eventDispatcher.DispatchEvent(new SosPackageCreatingEvent(sosDir));
			// The zip takes the timestamp folder's name and sits next to it in Sos.
			var destinationArchiveFileName = Path.Combine(sosRootDirectory.FullName, sosDir.Name) + ".zip";
			// Throws if a zip of the same millisecond already exists.
			ZipFile.CreateFromDirectory(sosDir.FullName, destinationArchiveFileName);
			// Recursive delete leaves only the zip behind.
			Directory.Delete(sosDir.FullName, true);
			return new FileInfo(destinationArchiveFileName);
		}

		private void FillSosDir(string baseDirectory, string sosDirectory)
		{
			// AppId.txt holds Default.appGuid as plain text.
			using (var outputFile = File.CreateText(Path.Combine(sosDirectory, "AppId.txt")))
			{
				outputFile.Write(Default.appGuid);
			}

			// If the log folder is missing, GetFiles throws and no package is made.
			var sourcePath = Path.Combine(baseDirectory, ImportantDirectories.LOG_DIR);
			var targetPath = Path.Combine(sosDirectory, ImportantDirectories.LOG_DIR);
			Directory.CreateDirectory(targetPath);

			// Only top-level files are copied; the Replace call maps each source path onto the
			// target folder by text substitution.
			foreach (var file in Directory.GetFiles(sourcePath, "*.*", SearchOption.TopDirectoryOnly))
				File.Copy(file, file.Replace(sourcePath, targetPath), false);
		}
	}
}
