/*
 * The shared part keeps every registered settings section in one list and dispatches an event for
 * each new one. Registration, reload and save cover all sections, and the Configurations property
 * filters by the current permissions only when it is read. The application's own settings are
 * registered in the constructor, so the list is never empty.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
	/// <summary>
	/// Keeps the registered settings, the application's own among them, and lists those whose
	/// permissions the logged user holds.
	/// </summary>
	[Export(typeof(IConfigurationManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ConfigurationManager : IConfigurationManager {
		private readonly List<ConfigurationSection> configurations = new List<ConfigurationSection>();
		private readonly IEventDispatcher eventDispatcher;
		private readonly IAuthorizationService authorizationService;

		/// <summary>
		/// A new list is built on every read, so a change in the user's permissions shows up the
		/// next time the property is read.
		/// </summary>
		public IReadOnlyCollection<ConfigurationSection> Configurations =>
			configurations.Where(c => authorizationService.HasPermissions(c.RequiredPermissions)).ToList();

		[ImportingConstructor]
		public ConfigurationManager(IEventDispatcher eventDispatcher, IAuthorizationService authorizationService) {
			this.eventDispatcher = eventDispatcher;
			this.authorizationService = authorizationService;
			// The application's default settings need PERM_CONFIGURATION and have no section name.
			RegisterConfiguration(Settings.Default, null, null, new PermissionDefinition(CorePermissions.PERM_CONFIGURATION, "Settings"));
		}

		public void ReloadAllConfigurations() {
			// Reload and save go over all sections, including those the current user may not see.
			configurations.ForEach(c => c.Settings.Reload());
		}

		public void SaveAllConfigurations() {
			configurations.ForEach(c => c.Settings.Save());
		}

		/// <summary>
		/// Without a module the section belongs to the application itself.
		/// </summary>
		public void RegisterConfiguration(ApplicationSettingsBase settings, ControlSystemModule module, string section,
			params PermissionDefinition[] requiredPermissions) {
			// A null module gives a path under the application name from Resources.AppName.
			var configuration = new ConfigurationSection(new ConfigurationSectionPath(module?.ModuleName ?? Resources.AppName, section), settings, requiredPermissions);
			configurations.Add(configuration);
			// The event is dispatched after the section is added, so a listener that reads
			// Configurations already finds it.
			eventDispatcher.DispatchEvent(new ConfigurationRegisteredEvent(configuration));
		}
	}
}
