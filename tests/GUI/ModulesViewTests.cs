/*
 * Registers a module configuration under a unique name, builds the modules view model, and checks
 * two rows: the Core row's availability command refuses to execute, while executing it on the new
 * module's row enables that module.
 */
using System;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.GUI.View.Modularity;
using DRAVOLIA.Tests.Core;
using Xunit;

namespace DRAVOLIA.Tests.GUI
{
    public class ModulesViewTests
    {
        [Fact]
        public void TheCoreRowDoesNotActAndAModuleIsEnabledInTheDatabase()
        {
            var name = "Water" + Guid.NewGuid();
            CoreContainer.Container.GetExportedValue<IModuleConfigurationService>().AddModuleConfiguration(new ModuleConfiguration { Name = name });
            var modules = GuiParts.Compose(typeof(ModulesViewModel)).GetExportedValue<ModulesViewModel>().Modules;

            Assert.False(modules.Single(m => m.Name.Value == "Core").SetAvailability.CanExecute(false));
            modules.Single(m => m.Name.Value == name).SetAvailability.Execute(true);

            // A fresh service reads the modules back from the database, so the check sees what was
            // stored, not the view model's own state.
            var stored = new ModuleConfigurationService(CoreContainer.Container.GetExportedValue<IDatabaseService>()).Modules;
            Assert.True(stored.Single(m => m.Name == name).Enabled);
        }
    }
}
