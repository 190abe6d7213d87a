/*
 * Asks the remote license service for this application's licenses, identified by the appGuid
 * setting, and turns each returned entry into a ModuleLicense stamped with the current time. Any
 * client exception is wrapped in UnableToRetrieveLicensesException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.LicenseService.Client.Api;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	[Export]
	class LicenseServerConnection
	{
		private readonly LicenceServiceClient client = new LicenceServiceClient();

		public IEnumerable<ModuleLicense> RetrieveLicensesFromServer()
		{
			var data = new DRAVOLIA.ControlSystem.LicenseService.Client.Api.ApplicationInfo
			{
				AppUid = Core.Properties.Internal.Default.appGuid,
			};
			ApplicationLicence licences;

			try
			{
				licences = client.GetLicences(data);
			}
			catch (Exception e)
			{
				throw new UnableToRetrieveLicensesException(e);
			}

			// A null response yields an empty sequence.
			return licences == null ? new ModuleLicense[] { } : licences.Licences.Select(ml => new ModuleLicense(ml.ModuleName, ml.From, ml.To, DateTime.Now));
		}
	}
}
