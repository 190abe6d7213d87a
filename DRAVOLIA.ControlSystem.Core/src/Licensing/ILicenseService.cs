/*
 * Exposes the module licenses as a collection and replaces them through SetLicenses.
 */
using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.Core.Licensing {
    public interface ILicenseService {

        ICollection<ModuleLicense> Licenses { get; }

        void SetLicenses(IEnumerable<ModuleLicense> licenses);
    }
}
