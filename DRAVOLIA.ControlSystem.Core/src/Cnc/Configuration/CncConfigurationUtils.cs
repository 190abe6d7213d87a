/*
 * File helpers for a CNC program's companion configuration file: deriving its path, creating it
 * empty, opening it and saving it. Opening and saving first make the file visible, then hide it
 * again if the cncConfigFileHidden setting is on. The file therefore ends up hidden or visible
 * according to that setting.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration
{
    using DRAVOLIA.ControlSystem.Core.Logging;
    using DRAVOLIA.ControlSystem.Core.Properties;
    using DRAVOLIA.Util;
    using System.Configuration;
    using System.IO;
    
    using AppMsgs = DRAVOLIA.ControlSystem.Core.Properties.Messages;

    internal class CncConfigurationUtils
    {
        public const string PROPERTY_EXT = ".conf";

        /// <summary>
        /// Returns false and leaves an existing file untouched; returns true after writing a new
        /// one.
        /// </summary>
        public static bool CreateEmptyConfigurationIfNotExists(string path)
        {
            if (File.Exists(path))
                return false;

            LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), string.Format(AppMsgs.CNCPropertyFileCreating, path)));

            var configFileMap = new ExeConfigurationFileMap() { ExeConfigFilename = path };
            var cfg = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            // Saving the mapped configuration with forceSaveAll writes a file that did not exist
            // before, which later opens as a normal configuration.
            cfg.Save(ConfigurationSaveMode.Minimal, forceSaveAll: true);

            if (Settings.Default.cncConfigFileHidden)
                FileUtils.HideFile(path);

            LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), string.Format(AppMsgs.CNCPropertyFileCreatingSuccess, path)));
            return true;
        }

        public static Configuration OpenFileAsConfiguration(string configFilePath)
        {
            FileUtils.UnhideFile(configFilePath);

            var configFileMap = new ExeConfigurationFileMap() { ExeConfigFilename = configFilePath };
            var cfg = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

            if (Settings.Default.cncConfigFileHidden)
                FileUtils.HideFile(configFilePath);

            return cfg;
        }

        public static void SaveCncConfiguration(Configuration config)
        {
            string propertiesPath = config.FilePath;
            FileUtils.UnhideFile(propertiesPath);

            config.Save();

            if (Settings.Default.cncConfigFileHidden)
                FileUtils.HideFile(propertiesPath);
        }

        public static string GetCncConfigurationPath(string cncProgramPath)
        {
            // Replaces the program's extension, so "part.nc" becomes "part.conf"; a path without
            // an extension gets ".conf" appended.
            return Path.ChangeExtension(cncProgramPath, PROPERTY_EXT);
        }
    }
}
