/*
 * Listens for BeforeModuleLoadEvent and checks the module's license before the module loads. A
 * LicenseException is logged and shown to the user as an error, and the event is marked cancelled,
 * so ModuleLoader switches that module to on-demand loading instead of loading it.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	[AutoCreate]
	class ModuleLicenseChecker : EventListenerBase<BeforeModuleLoadEvent>
	{
		private readonly ILicenseChecker licenseChecker;

		[ImportingConstructor]
		public ModuleLicenseChecker(ILicenseChecker licenseChecker, IEventDispatcher eventDispatcher) : base(eventDispatcher)
		{
			this.licenseChecker = licenseChecker;
		}

		protected override void OnEventInternal(BeforeModuleLoadEvent ev)
		{
			try
			{
				licenseChecker.CheckLicenseForModule(ev.ModuleInfo.ModuleName);
			}
			catch (LicenseException e)
			{
				LogEntry le = new LogEntry(Severity.Error, LogSource.Application(), string.Format(Messages.ModuleLoadLicenseInvalid, ev.ModuleInfo.ModuleName), exception: e);
				LoggingUtils.LogAndDisplay(le);
				ev.CancelLoadOfModule();
			}
		}
	}
}
