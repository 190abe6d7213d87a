/*
 * Exercises cross-cutting services of the shared container: configuration listing and reload,
 * localization from exported dictionaries, the SOS package, module configuration and loading,
 * event dispatch and number formatting. Several tests change global state: the logged-in user,
 * Settings.Default values and the startup arguments. Where they do, a finally block restores it so
 * later tests in the collection see the defaults. Events are collected with Listen, which records
 * only while its using block is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Configuration;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Diagnostics;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.I18n;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.Geometry;
using Prism.Modularity;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class ServicesTests
    {
        [Fact]
        public void SettingsAreListedToTheirPermissionHoldersAndReloaded()
        {
            var configurations = Get<IConfigurationManager>();
            var authentication = Get<IAuthenticationService>();
            var shown = Settings.Default.decimalPlacesShown;

            // With no one logged in no configuration is listed; after logging in as admin, the
            // ControlSystem section for Settings.Default must appear.
            Assert.Empty(configurations.Configurations);
            authentication.LogIn("admin", "admin");
            try
            {
                Assert.Equal("ControlSystem", configurations.Configurations.Single(c => c.Settings == Settings.Default).SectionPath.ModuleName);
                // This change is only in memory; ReloadAllConfigurations must bring back the
                // stored value and drop the extra 3 places.
                Settings.Default.decimalPlacesShown = shown + 3;
                configurations.ReloadAllConfigurations();
                Assert.Equal(shown, Settings.Default.decimalPlacesShown);
            }
            finally
            {
                authentication.LogOut();
            }
        }

        [Fact]
        public void TextsComeFromTheExportedDictionariesInTheCurrentCulture()
        {
            var localization = Get<ILocalizationService>();
            var directory = TempDirectory().FullName;
            // Writes a neutral Greetings.resources holding "Hello" and a Czech
            // Greetings.cs.resources holding "Ahoj". The file-based resource manager finds them by
            // base name and culture.
            foreach (var (file, text) in new[] { ("Greetings.resources", "Hello"), ("Greetings.cs.resources", "Ahoj") })
                using (var writer = new ResourceWriter(Path.Combine(directory, file)))
                    writer.AddResource("greeting", text);
            var cultures = new List<CultureChangedEvent>();
            var changes = new List<LocalizationChangedEvent>();

            using (Listen(cultures))
            using (Listen(changes))
            {
                // Composing the dictionary into the running container must make its texts resolve
                // alongside the built-in ones, so both conf_mainCulture and greeting are found.
                Container.ComposeExportedValue(new LocalizationDictionary.Builder(ResourceManager.CreateFileBasedResourceManager("Greetings", directory, null))
                {
                    AvailableCultures = new[] { new CultureInfo("cs") },
                }.Build());
                Assert.Equal("Configuration: main culture", localization.Localize("conf_mainCulture"));
                Assert.Equal("Hello", localization.Localize("greeting"));
                Assert.False(localization.HasLocalization("no such text"));
                // Czech is offered only because the builder lists it in AvailableCultures;
                // selecting it switches greeting to the .cs resource.
                localization.CurrentCulture = localization.AvailableCultures.Single(c => c.Name == "cs");
                Assert.Equal("Ahoj", localization.Localize("greeting"));
                localization.CurrentCulture = new CultureInfo(Settings.Default.mainCulture);
            }

            Assert.Equal("cs", cultures.First().CurrentCulture.Name);
            // The block holds three steps that can change texts: the new dictionary and two
            // culture switches. The test expects three LocalizationChangedEvent, and the first
            // CultureChangedEvent must name cs.
            Assert.Equal(3, changes.Count);
        }

        [Fact]
        public void SosPackageZipsTheApplicationIdAndTheLogs()
        {
            // Logs an entry first, so there is at least one log line for the package to include.
            LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), "Before the SOS package"));

            var package = Get<ISosService>().CreateSosPackage();
            try
            {
                using (var zip = ZipFile.OpenRead(package.FullName))
                {
                    // Backslashes are turned into forward slashes, so the Logs/ prefix matches
                    // whichever separator the entries were written with.
                    var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                    Assert.Contains("AppId.txt", names);
                    Assert.Contains(names, n => n.StartsWith("Logs/") && n.EndsWith(".log"));
                }
            }
            finally
            {
                package.Delete();
            }
        }

        [Fact]
        public void NewModulesAreStoredDisabledAndOnlyEnabledOnesAreOfferedForLoading()
        {
            var id = Guid.NewGuid();
            // The GUID suffix keeps these module names apart from module configurations stored by
            // other tests; the bare name serves as the module type.
            var modules = new[] { "Enabled", "Disabled", "DisabledByArgument" }.Select(n => new ModuleInfo(n + id, n)).ToList();
            modules.ForEach(Modules.AddModule);
            var configurations = Get<IModuleConfigurationService>();
            var loader = Get<ModuleLoader>();
            var loads = new List<BeforeModuleLoadEvent>();

            // The Init phase must store each new module as disabled, which the loop checks before
            // it enables the first and the third module.
            loader.OnStartup(StartupPhase.Init);
            foreach (var module in new[] { modules[0], modules[2] })
            {
                var configuration = configurations.Modules.Single(m => m.Name == module.ModuleName);
                Assert.False(configuration.Enabled);
                configuration.Enabled = true;
                configurations.UpdateModuleConfiguration(configuration);
            }
            // Reading through a new ModuleConfigurationService shows that the enabled flag was
            // written to the database.
            Assert.True(new ModuleConfigurationService(Get<IDatabaseService>()).Modules.Single(m => m.Name == modules[0].ModuleName).Enabled);
            try
            {
                using (Listen(loads))
                {
                    // NO_MODULES must stop all loading, so no BeforeModuleLoadEvent may arise.
                    // Disabling the third module by argument then leaves only the first to be
                    // loaded.
                    new StartupArgsProcessor().ProcessArguments(new[] { StartupArgsProcessor.NO_MODULES });
                    loader.LoadModules();
                    Assert.Empty(loads);
                    new StartupArgsProcessor().ProcessArguments(new[] { StartupArgsProcessor.DISABLE_MODULE, modules[2].ModuleName });
                    loader.LoadModules();
                }
            }
            finally
            {
                // Empty arguments clear the switches set above, whose effect persists across
                // StartupArgsProcessor instances.
                new StartupArgsProcessor().ProcessArguments(new string[0]);
            }

            Assert.Same(modules[0], loads.Single().ModuleInfo);
            // Every module, the disabled ones included, must end up with InitializationMode
            // OnDemand.
            Assert.All(modules, m => Assert.Equal(InitializationMode.OnDemand, m.InitializationMode));
        }

        [Fact]
        public void EventsReachListenersOfTheirBaseTypesAndNumbersShowTheSettingsDecimalPlaces()
        {
            var events = new List<EventBase>();
            var formatter = Get<IFormatter>();
            var shown = Settings.Default.decimalPlacesShown;

            // The listener is typed EventBase, so receiving a MachineStateChangedEvent shows that
            // events reach listeners of their base types.
            using (Listen(events))
                Get<IEventDispatcher>().DispatchEvent(new MachineStateChangedEvent(MachineState.Idle));
            Settings.Default.decimalPlacesShown = 1;
            try
            {
                Assert.Contains(events, e => e is MachineStateChangedEvent);
                // With one decimal place, 3.14159 becomes 3.1. In the vector, 0.25 is expected as
                // 0.3 and 2 as plain 2, each value followed by its axis name.
                Assert.Equal("3.1", formatter.Format(3.14159));
                Assert.Equal("1.5X Axis, 2Y Axis, 0.3Z Axis", formatter.Format(new Vector3(1.5, 2, 0.25)));
            }
            finally
            {
                Settings.Default.decimalPlacesShown = shown;
            }
        }
    }
}
