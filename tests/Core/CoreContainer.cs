using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading;
using CommonServiceLocator;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.SharedMemory;
using Prism.Logging;
using Prism.Mef;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Xunit;

namespace DRAVOLIA.Tests.Core
{
    /// <summary>
    /// Core's container composed once per test run the way Bootstrapper composes it, over a
    /// SQLite file in a new temporary folder, with what the bootstrapper and the GUI hand in (a
    /// module catalog the tests fill, messages kept in Messages). The start is then followed up
    /// to the licence check, which refuses: auto-created objects and the connection. The tests
    /// that share it run one at a time in the collection named here.
    /// </summary>
    public static class CoreContainer
    {
        public const string COLLECTION = "Core container";

        private static readonly Lazy<CompositionContainer> container = new Lazy<CompositionContainer>(Compose);

        public static CompositionContainer Container => container.Value;

        public static ModuleCatalog Modules { get; } = new ModuleCatalog();

        public static List<UserMessage> Messages { get; } = new List<UserMessage>();

        public static T Get<T>() => Container.GetExportedValue<T>();

        public static DirectoryInfo TempDirectory() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DRAVOLIA.Tests." + Guid.NewGuid()));

        /// <summary>
        /// Collects the events of type T dispatched while the returned listener lives.
        /// </summary>
        public static DelegateEventListener<T> Listen<T>(List<T> events) where T : EventBase =>
            new DelegateEventListener<T>(Get<IEventDispatcher>(), e => { lock (events) events.Add(e); });

        public static void WaitUntil(Func<bool> condition)
        {
            for (var i = 0; i < 500 && !condition(); i++)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>
        /// Runs outside the test's synchronization context, so no test waits for the loops that
        /// the auto-created objects start.
        /// </summary>
        private static CompositionContainer Compose()
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            AppDomain.CurrentDomain.SetData("DataDirectory", TempDirectory().FullName + Path.DirectorySeparatorChar);

            var catalog = new MyAggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(ApplicationInfo.AssemblyReference));
            catalog.Catalogs.Add(new TypeCatalog(typeof(MefModuleManager), typeof(DownloadedPartCatalogCollection)));
            var exportProvider = new CatalogExportProvider(catalog);
            var composed = new CompositionContainer(exportProvider);
            exportProvider.SourceProvider = composed;
            ContainerService.Container = composed;
            composed.ComposeExportedValue(composed);
            composed.ComposeExportedValue<ILoggerFacade>(new PrismLoggerAdapter());
            composed.ComposeExportedValue<IModuleCatalog>(Modules);
            composed.ComposeExportedValue<IServiceLocator>(new MefServiceLocatorAdapter(composed));
            composed.ComposeExportedValue<AggregateCatalog>(catalog);
            composed.ComposeExportedValue<IMessaging>(new Messaging());
            ServiceLocator.SetLocatorProvider(() => composed.GetExportedValue<IServiceLocator>());

            composed.GetExportedValue<StartupProvider>().CreateAutoCreateObjects();
            composed.GetExportedValue<Connection>().OnStartup(StartupPhase.BeforeShellCreation);
            SynchronizationContext.SetSynchronizationContext(context);
            return composed;
        }

        private class Messaging : IMessaging
        {
            public void ShowMessage(UserMessage message)
            {
                lock (Messages)
                    Messages.Add(message);
            }
        }
    }
}
