/*
 * Exposes the containing assembly and its version as static values for other code to read.
 */
using System;
using System.Reflection;

namespace DRAVOLIA.ControlSystem.GUI
{
    public class ApplicationInfo
    {
        public static readonly Assembly AssemblyReference = typeof(ApplicationInfo).Assembly;

        public static readonly Version AssemblyVersion = AssemblyReference.GetName().Version;
    }
}
