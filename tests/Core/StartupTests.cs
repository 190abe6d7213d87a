/*
 * Covers the start sequence and licensing of the shared container. The start test runs
 * CreateAutoCreateObjects again and expects the Init phase to throw NoLicenseException, the point
 * at which the container's own start stops. The other tests check that the licence checker cancels
 * module loads and that an application licence outside its dates is refused. The last checks that
 * the SIMULATION switch changes which ICncExecutor a catalog offers.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Licensing;
using DRAVOLIA.ControlSystem.Core.Licensing.Exceptions;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.Core.Modularity;
using Prism.Modularity;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class StartupTests
    {
        [Fact]
        public void StartCreatesTheAutoCreatedObjectsThenStopsAtTheLicenceCheckInInit()
        {
            var startup = Get<StartupProvider>();
            startup.CreateAutoCreateObjects();

            // Auto-created objects are exported under AutoCreateAttribute.CONTRACT_NAME, so asking
            // for object under that contract lists them all.
            var created = Container.GetExportedValues<object>(AutoCreateAttribute.CONTRACT_NAME);
            Assert.Contains(created, o => o is PeriodicLicenseChecker);
            Assert.Contains(created, o => o is CncCommandListener);
            Assert.Throws<NoLicenseException>(() => startup.ExecutePhase(StartupPhase.Init));
        }

        [Fact]
        public void LicenceCheckerInForceCancelsAModuleLoad()
        {
            Assert.IsType<LicenseChecker>(Get<ILicenseChecker>());

            // There is no licence in the test container, so the LicenseChecker in force must
            // cancel the load of this module.
            var load = new BeforeModuleLoadEvent(new ModuleInfo("Water", "Water.Module"));
            Get<IEventDispatcher>().DispatchEvent(load);

            Assert.True(load.ModuleLoadCancelled);
        }

        /// <summary>
        /// The application licence kept in the cache, stored under no module name, is refused
        /// outside its window; none of these licences passes.
        /// </summary>
        [Theory]
        [InlineData(-21, -30, 30, typeof(LicenseOutdatedException))]
        [InlineData(0, 1, 30, typeof(LicenseInvalidException))]
        public void ApplicationLicenceOutsideItsWindowIsRefused(int updatedDays, int startDays, int expirationDays, Type refusal)
        {
            // First case: start 30 days ago and expiry in 30 days, so the window is open, but the
            // last update was 21 days ago, which must give LicenseOutdatedException. Second case:
            // the licence starts tomorrow, which must give LicenseInvalidException.
            var now = DateTime.Now;
            var licences = new LicenseService(new InMemoryDatabaseService());
            // The null module name stores this as the application licence.
            licences.SetLicenses(new[] { new ModuleLicense(null, now.AddDays(startDays), now.AddDays(expirationDays), now.AddDays(updatedDays)) });
            // Only the server connection comes from the container; the licences sit in a separate
            // in-memory database, so the shared data is untouched.
            var checker = new LicenseChecker(new LicenseServer(Get<LicenseServerConnection>(), licences));

            // Record.Exception returns whatever was thrown, so its exact type can be compared with
            // the inline data.
            Assert.IsType(refusal, Record.Exception(checker.CheckLicenseForApplication));
        }

        [Fact]
        public void SimulationSwitchMakesTheSimulationPartsAvailable()
        {
            try
            {
                // ProcessArguments returns true here both with the switch and without it; the
                // chosen executor must follow each call.
                Assert.True(new StartupArgsProcessor().ProcessArguments(new[] { StartupArgsProcessor.SIMULATION }));
                Assert.Equal(typeof(SimulationCncExecutor), ChosenExecutor());
                Assert.True(new StartupArgsProcessor().ProcessArguments(new string[0]));
                Assert.Equal(typeof(CncExecutor), ChosenExecutor());
            }
            finally
            {
                new StartupArgsProcessor().ProcessArguments(new string[0]);
            }
        }

        /// <summary>
        /// Builds a throwaway catalog holding both executors and asks it for exactly one
        /// ICncExecutor. The test expects the answer to change with the startup arguments, and
        /// Single fails if both or neither are offered.
        /// </summary>
        private static Type ChosenExecutor()
        {
            var catalog = new MyAggregateCatalog();
            catalog.Catalogs.Add(new TypeCatalog(typeof(CncExecutor), typeof(SimulationCncExecutor)));
            var import = new ContractBasedImportDefinition(AttributedModelServices.GetContractName(typeof(ICncExecutor)),
                AttributedModelServices.GetTypeIdentity(typeof(ICncExecutor)), null, ImportCardinality.ExactlyOne, false, false, CreationPolicy.Any);
            return ReflectionModelServices.GetPartType(catalog.GetExports(import).Single().Item1).Value;
        }
    }
}
