/*
 * Keeps an in-memory map of module licenses that is filled from the database-backed license
 * service at construction and refreshed from the remote server at most once per 60 seconds.
 * GetLicense first tries a refresh and ignores retrieval failures, then looks the license up by
 * module name, with a null name mapped to the core key. A successful refresh replaces both the
 * cache and the stored licenses. A failure keeps the old cache, records the exception in
 * LastException and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	[AutoCreate]
	[Export(typeof(ILicenseServer)), PartCreationPolicy(CreationPolicy.Shared)]
	class LicenseServer : ILicenseServer
	{
		private const string CORE_LINCECE_KEY = "__CORE__";
		private readonly LicenseServerConnection licenseServerConnection;
		private readonly ILicenseService licenseService;
		private readonly IDictionary<string, ModuleLicense> licenseCache = new Dictionary<string, ModuleLicense>();
		private readonly TimeSpan minActualizeInterval = TimeSpan.FromSeconds(60);
		/// <summary>
		/// MinValue lets the first refresh attempt through.
		/// </summary>
		private DateTime lastActualize = DateTime.MinValue;

		public UnableToRetrieveLicensesException LastException { get; private set; } = null;

		[ImportingConstructor]
		internal LicenseServer(LicenseServerConnection licenseServerConnection, ILicenseService licenseService)
		{
			this.licenseServerConnection = licenseServerConnection;
			this.licenseService = licenseService;
			UpdateLicensesLocally(licenseService.Licenses);
		}

		public ModuleLicense GetLicense(string moduleName = null)
		{
			ActualizeLicensesNoThrow();
			return licenseCache.Get(moduleName ?? CORE_LINCECE_KEY);
		}

		public void ActualizeLicenses()
		{
			if (!ShouldActualize())
				return;

			List<ModuleLicense> licenses;

			try
			{
				licenses = licenseServerConnection.RetrieveLicensesFromServer().ToList();
			}
			catch (UnableToRetrieveLicensesException e)
			{
				LoggingUtils.Log(new LogEntry(Severity.Debug, LogSource.Application(), "License retrieval failed", exception: e));
				LastException = e;
				throw;
			}

			LastException = null;
			UpdateLicensesLocally(licenses);
			licenseService.SetLicenses(licenses);
		}

		public bool ActualizeLicensesNoThrow()
		{
			try
			{
				ActualizeLicenses();
				return true;
			}
			catch (UnableToRetrieveLicensesException)
			{
				return false;
			}
		}

		private bool ShouldActualize()
		{
			// The time is recorded before retrieval, so a failed attempt also holds off retries:
			// after a failure at time t, calls before t plus 60 seconds return without contacting
			// the server.
			if (lastActualize + minActualizeInterval > DateTime.Now)
				return false;

			lastActualize = DateTime.Now;
			return true;
		}

		private void UpdateLicensesLocally(IEnumerable<ModuleLicense> licenses)
		{
			licenseCache.Clear();
			// Dictionary.Add throws on a repeated key, for example two licenses with the same
			// module name or two with no name.
			licenses.ForEach(l => licenseCache.Add(l.ModuleName ?? CORE_LINCECE_KEY, l));
		}
	}
}
