/*
 * Failures for a license that exists but cannot be used. The outdated variant derives from the
 * invalid one, so a catch for LicenseInvalidException also catches outdated licenses, and both
 * report the same resource message.
 */
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Licensing.Exceptions {
	internal class LicenseInvalidException : LicenseException {
		public ModuleLicense License { get; }

		public LicenseInvalidException(ModuleLicense license) {
			License = license;
		}

		public override string Message => Messages.LicenseNotValidException;
	}

	internal class LicenseOutdatedException : LicenseInvalidException {
		public LicenseOutdatedException( ModuleLicense license) : base( license ) {
		}
	}
}
