/*
 * Holds folder names and the application base directory; the module and assembly explorers combine
 * MODULE_DIR and LIBRARY_DIR with ApplicationDirectory.
 */
namespace DRAVOLIA.ControlSystem.Core
{
    using System;

    public class ImportantDirectories
    {
        public const string MODULE_DIR = "Modules";
        public const string LIBRARY_DIR = "Lib";
        public const string PLC_DIR = "Plc";
        public const string LICENSES_DIR = "Licenses";
        public const string LOG_DIR = "Logs";

        public static readonly string ApplicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
    }
}
