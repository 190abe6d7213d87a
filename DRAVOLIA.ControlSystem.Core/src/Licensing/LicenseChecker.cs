/*
 * Shared MEF service that validates a license fetched from the license server, either for the
 * application or for a named module. On failure it throws a LicenseException subtype.
 */
using System;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Licensing {
	[Export( typeof(ILicenseChecker) )]
	[PartCreationPolicy( CreationPolicy.Shared )]
	internal class LicenseChecker : ILicenseChecker {
		private readonly ILicenseServer licenseServer;

		[ImportingConstructor]
		internal LicenseChecker( ILicenseServer licenseServer ) {
			this.licenseServer = licenseServer;
		}
		
		public void CheckLicenseForApplication() {
			LoggingUtils.Log( new LogEntry( Severity.Debug, LogSource.Application(), "Checking license for application" ) );
			CheckLicenseInfo( licenseServer.GetLicense() );
		}

		public void CheckLicenseForModule(string moduleName) {
			LoggingUtils.Log( new LogEntry( Severity.Debug, LogSource.Application(), $"Checking license for module {moduleName}" ) );
			try {
				CheckLicenseInfo( licenseServer.GetLicense( moduleName ) );
			}
			catch ( LicenseException e ) {
				// Tags the exception with the module name and rethrows with throw; to keep the
				// stack trace; other exception types pass through untagged.
				e.ModuleName = moduleName;
				throw;
			}
		}

		private void CheckLicenseInfo( ModuleLicense license ) {
			if ( license == null ) throw new NoLicenseException();
			// The outdated check runs before the validity window; e.g. a license last updated 25
			// days ago fails here even if today lies between its start and expiration.
			if ( license.LastUpdate + LicenseCheckRate < DateTime.Now ) throw new LicenseOutdatedException( license );
			// A start date in the future and an expiration already passed both count as invalid.
			if ( license.Start > DateTime.Now || license.Expiration < DateTime.Now ) throw new LicenseInvalidException( license );
		}

		private static readonly TimeSpan LicenseCheckRate = TimeSpan.FromDays( 20 );
	}
}
