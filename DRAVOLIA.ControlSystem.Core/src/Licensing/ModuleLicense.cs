/*
 * Stores one module's license period as a database entity; LicenseServer treats a null module name
 * as the core license.
 */
using System;
using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	public class ModuleLicense : Entity
	{
		public string ModuleName { get; private set; } = null;
		public DateTime Start { get; private set; }
		public DateTime Expiration { get; private set; }
		public DateTime LastUpdate { get; private set; }

		private ModuleLicense()
		{
		}

		public ModuleLicense(string moduleName, DateTime? start, DateTime? expiration, DateTime lastUpdate)
		{
			ModuleName = moduleName;
			// Missing bounds become open-ended: a null start becomes DateTime.MinValue and a null
			// expiration becomes DateTime.MaxValue.
			Start = start ?? DateTime.MinValue;
			Expiration = expiration ?? DateTime.MaxValue;
			LastUpdate = lastUpdate;
		}
	}
}
