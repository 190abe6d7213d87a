/*
 * Bundles a section path, its settings object and the permission definitions it lists as required.
 * ConfigurationRegisteredEvent carries these bundles.
 */
using System.Configuration;
using DRAVOLIA.ControlSystem.Core.Authorization;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
	public class ConfigurationSection {
		public ConfigurationSectionPath SectionPath { get; }
		public ApplicationSettingsBase Settings { get; }
		public PermissionDefinition[] RequiredPermissions { get; }

		/// <summary>
		/// With params, callers list zero or more permissions inline. When none are given,
		/// RequiredPermissions is an empty array rather than null.
		/// </summary>
		public ConfigurationSection(ConfigurationSectionPath sectionPath, ApplicationSettingsBase settings, params PermissionDefinition[] requiredPermissions) {
			SectionPath = sectionPath;
			Settings = settings;
			RequiredPermissions = requiredPermissions;
		}
	}
}
