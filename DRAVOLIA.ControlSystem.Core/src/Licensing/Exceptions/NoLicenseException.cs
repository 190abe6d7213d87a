/*
 * Thrown when no license record is returned; its message comes from the resources.
 */
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Licensing.Exceptions {
	internal class NoLicenseException : LicenseException {
		public override string Message => Messages.NoLicenseException;
	}
}
