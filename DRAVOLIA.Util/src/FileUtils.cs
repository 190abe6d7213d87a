/*
 * File system helpers that set or clear a file's hidden attribute and list the files or
 * subdirectories directly inside one directory, optionally filtered by a search pattern.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DRAVOLIA.Util {
	public static class FileUtils {
		public const string DIRECTORY_UP = "..";
		public const string DIRECTORY_CURRENT = ".";

		public static void UnhideFile(string filePath) {
			var att = File.GetAttributes(filePath);
			// Only the Hidden bit is cleared; other attributes such as ReadOnly are written back
			// unchanged, and an already visible file is left untouched.
			if ( (att & FileAttributes.Hidden) == 0 )
				return;
			File.SetAttributes(filePath, att & ~FileAttributes.Hidden);
		}

		public static void HideFile( string filePath ) {
			var att = File.GetAttributes(filePath);
			if ( ( att & FileAttributes.Hidden ) > 0 )
				return;
			File.SetAttributes( filePath, att | FileAttributes.Hidden );
		}

		public static IEnumerable<FileInfo> GetFiles(string path, string filter = null) {
			var di = new DirectoryInfo(path);
			return filter == null ? di.GetFiles() : di.GetFiles(filter);
		}

		public static IEnumerable<DirectoryInfo> GetDirectories( string path, string filter = null ) {
			var di = new DirectoryInfo( path );
			return filter == null ? di.GetDirectories() : di.GetDirectories( filter );
		}
	}
}
