using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Di;

namespace DRAVOLIA.ControlSystem.Core.Licensing
{
	/// <summary>
	/// Priority 1000 ranks this no-op checker below other ILicenseChecker exports.
	/// </summary>
	[Export(typeof(ILicenseChecker))]
	[Priority(1000)]
	public class DebugLicenseChecker : ILicenseChecker
	{
		public void CheckLicenseForApplication()
		{
		}

		public void CheckLicenseForModule(string moduleName)
		{
		}
	}
}
