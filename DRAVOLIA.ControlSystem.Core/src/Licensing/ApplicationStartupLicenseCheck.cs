/*
 * Runs the application-wide license check in the Init startup phase by delegating to the injected
 * ILicenseChecker; the phase argument is ignored.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Lifecycle;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	class ApplicationStartupLicenseCheck : IOnStartup
	{
		private readonly ILicenseChecker licenseChecker;

		public StartupPhase[] StartupPhases => new StartupPhase[] {StartupPhase.Init};

		[ImportingConstructor]
		public ApplicationStartupLicenseCheck(ILicenseChecker licenseChecker)
		{
			this.licenseChecker = licenseChecker;
		}

		public void OnStartup(StartupPhase phase)
		{
			licenseChecker.CheckLicenseForApplication();
		}
	}
}
