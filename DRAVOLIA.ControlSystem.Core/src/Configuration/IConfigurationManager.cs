/*
 * Registers application settings objects together with the module that owns them, a section name
 * and the required permissions. The permissions argument is params, so a call may pass none. The
 * registered System.Configuration sections are exposed read-only, and one call reloads or saves
 * all of them.
 */
using System.Collections.Generic;
using System.Configuration;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Modularity;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
    public interface IConfigurationManager {
        IReadOnlyCollection<ConfigurationSection> Configurations { get; }

        void ReloadAllConfigurations();
        void SaveAllConfigurations();

        /// <summary>
        ///     Registers the configuration.
        /// </summary>
        void RegisterConfiguration(ApplicationSettingsBase settings, ControlSystemModule module, string section,
            params PermissionDefinition[] requiredPermissions);
    }
}
