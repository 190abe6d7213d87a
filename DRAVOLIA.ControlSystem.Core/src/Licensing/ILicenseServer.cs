/*
 * Fetches a module license, with the module name optional, and exposes the last retrieval
 * exception.
 */
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;

namespace DRAVOLIA.ControlSystem.Core.Licensing {
    public interface ILicenseServer {
        UnableToRetrieveLicensesException LastException { get; }

        ModuleLicense GetLicense(string moduleName = null);
    }
}
