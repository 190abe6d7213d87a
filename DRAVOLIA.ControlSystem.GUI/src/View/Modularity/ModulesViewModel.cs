/*
 * Builds one row per module for the module screen: a placeholder row for the core, followed by the
 * configured modules, each paired with the license whose module name matches. Each row mirrors its
 * ModuleConfiguration into observable values and refreshes them whenever the configuration raises
 * PropertyChanged. Toggling a row writes Enabled back to the configuration, saves it through the
 * configuration service and shows a message that a restart is needed.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.ControlSystem.Core.Licensing;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.GUI.Properties;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.Util.Value;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.Modularity
{
    [Export]
    public class ModulesViewModel
    {
        private IModuleConfigurationService ModuleConfigurationService { get; }

        private ILicenseService LicenseService { get; }

        public List<ModuleViewModel> Modules { get; }

        [ImportingConstructor]
        public ModulesViewModel(
            IModuleConfigurationService moduleConfigurationService,
            ILicenseService licenseService
        )
        {
            ModuleConfigurationService = moduleConfigurationService;
            LicenseService = licenseService;

            var licences = LicenseService.Licenses;

            // The core placeholder goes first with a null name; Union drops any later item equal
            // to one already taken, and a row's license is the first whose ModuleName equals its
            // name, or null if none does.
            Modules = new ModuleConfiguration[]
            {
                new ModuleConfiguration() { Name = null, Enabled = true }
            }
            .Union(ModuleConfigurationService.Modules)
            .Select(m => new ModuleViewModel(
                m,
                ModuleConfigurationService,
                licences.FirstOrDefault(l => l.ModuleName == m.Name)
            ))
            .ToList();

            // Only the row's displayed name changes here; the placeholder's own Name stays null,
            // which keeps its command disabled.
            Modules.First(m => m.Name.Value == null).Name.Value = "Core";
        }

        public class ModuleViewModel : NotifyStorage
        {
            public ObservableValue<string> Name { get; } = new ObservableValue<string>();

            public ObservableValue<bool> Enabled { get; } = new ObservableValue<bool>();

            public ModuleLicense License { get; private set; }

            public SimpleCommand SetAvailability { get; }

            private readonly ModuleConfiguration module;

            private readonly IModuleConfigurationService moduleConfigurationService;

            public ModuleViewModel(
                ModuleConfiguration module,
                IModuleConfigurationService moduleConfigurationService,
                ModuleLicense license
            ) {
                this.module = module;
                this.moduleConfigurationService = moduleConfigurationService;

                LoadDataFromModule();

                // Keeps Name and Enabled in step with changes made to the configuration elsewhere.
                module.PropertyChanged += (sender, args) => LoadDataFromModule();

                License = license;

                // The core's placeholder is in no table: its box does not act.
                SetAvailability = new TriggerCommand(SetAvailabilityAction, _ => module.Name != null);
            }

            private void LoadDataFromModule()
            {
                Name.Value = module.Name;
                Enabled.Value = module.Enabled;

                OnPropertiesChanged();
            }

            private void SetAvailabilityAction(object param)
            {
                // The command parameter must be a bool, the requested checked state; any other
                // value makes this cast throw.
                var enable = (bool) param;

                module.Enabled = enable;

                // The change is saved at once, and the reload then shows the configuration's
                // values in the row.
                moduleConfigurationService.UpdateModuleConfiguration(module);

                LoadDataFromModule();

                MessagingUtils.ShowMessage(new UserMessage(Severity.Info, Messages.ChangeRequiresRestart));
            }
        }
    }
}
