/*
 * Exposes the core assembly and an ApplicationInformation read from it; Bootstrapper.Run lists
 * this assembly first for MEF.
 */
using System.Reflection;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core
{
    public class ApplicationInfo
    {
        public static readonly Assembly AssemblyReference = typeof(ApplicationInfo).Assembly;
        public static readonly ApplicationInformation Information = new ApplicationInformation(AssemblyReference);
    }
}
