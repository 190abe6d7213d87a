/*
 * Periodically rechecks the application license and then each loaded module's license, using a
 * PeriodicTaskExecutor set up with five-minute interval and initial-wait values. The executor is
 * created and run from the constructor through an async void method, so construction does not wait
 * for it. The first LicenseException stops the executor and kills the application.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Timers;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.Util;
using DRAVOLIA.Util.Time;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	[AutoCreate]
	class PeriodicLicenseChecker
	{
		private static readonly TimeSpan initialWait = TimeSpan.FromMinutes(5);
		private static readonly TimeSpan checkInterval = TimeSpan.FromMinutes(5);

		private PeriodicTaskExecutor checkLicenseTask;
		private readonly ILicenseChecker licenseChecker;
		private readonly ModuleManager moduleManager;
        private readonly ApplicationKiller applicationKiller;

		[ImportingConstructor]
        public PeriodicLicenseChecker(ILicenseChecker licenseChecker, ModuleManager moduleManager, ApplicationKiller applicationKiller)
		{
			this.licenseChecker = licenseChecker;
			this.moduleManager = moduleManager;
            this.applicationKiller = applicationKiller;
			// Because LoopAsync returns void, exceptions from the awaited run cannot reach this
			// caller.
			LoopAsync();
		}

		private async void LoopAsync()
		{
			checkLicenseTask = new PeriodicTaskExecutor(new SimplePeriodicTask(() => CheckLicenses()), checkInterval, initialWait);

			await checkLicenseTask.Run();
		}

		/// <summary>
		/// Only LicenseException is caught; on the first one, periodic checking stops for good and
		/// the application is ended.
		/// </summary>
		private void CheckLicenses()
		{
			try
			{
				CheckLicensesInternal();
            } catch (LicenseException)
			{
				OnLicenseFail();
			}
		}

		private void CheckLicensesInternal()
		{
			licenseChecker.CheckLicenseForApplication();
			// If the application check throws, no module is checked, and a failing module also
			// stops the checks of the modules after it.
			moduleManager.LoadedModules.Select(m => m.ModuleName).ForEach(m => licenseChecker.CheckLicenseForModule(m));
        }

		private void OnLicenseFail()
		{
            checkLicenseTask.Stop();
            applicationKiller.Kill();
		}
	}
}
