/*
 * Abstract root for license failures. ModuleName stays null for application checks and is filled
 * in by LicenseChecker when a module check fails.
 */
using System;

namespace DRAVOLIA.ControlSystem.Core.Licensing.Exceptions {
	internal abstract class LicenseException : Exception {
		public string ModuleName { get; set; } = null;
		protected LicenseException() { }
		protected LicenseException(string message ) : base(message) { }
		protected LicenseException(string message, Exception innerException ) : base(message, innerException) { }
	}
}
