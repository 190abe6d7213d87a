/*
 * Persists module licenses as database entities, exposes a copy of the stored set and replaces the
 * whole set in one save.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	[Export(typeof(ILicenseService)), PartCreationPolicy(CreationPolicy.Shared)]
	public class LicenseService : EntityService<ModuleLicense>, ILicenseService
	{
		public ICollection<ModuleLicense> Licenses => new List<ModuleLicense>(GetEntities());

		[ImportingConstructor]
		internal LicenseService(IDatabaseService databaseService) : base(databaseService)
		{
		}

		public void SetLicenses(IEnumerable<ModuleLicense> licenses)
		{
			// Deleting first makes the new list replace the stored set rather than merge with it.
			DbContext.DeleteAll<ModuleLicense>();
			AddEntityRange(licenses);
			SaveEntityChanges();
		}
	}
}
