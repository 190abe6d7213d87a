/*
 * Checks the license for the whole application or for one named module.
 */
namespace DRAVOLIA.ControlSystem.Core.Licensing {
    public interface ILicenseChecker {
        void CheckLicenseForApplication();
        void CheckLicenseForModule(string moduleName);
    }
}
