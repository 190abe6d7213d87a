using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Di;

namespace DRAVOLIA.Tests.Core
{
    /// <summary>
    /// Core's container composed once per test run the way Bootstrapper composes it, over a
    /// SQLite file in a new temporary folder.
    /// </summary>
    public static class CoreContainer
    {
        private static readonly Lazy<CompositionContainer> container = new Lazy<CompositionContainer>(Compose);

        public static CompositionContainer Container => container.Value;

        private static CompositionContainer Compose()
        {
            var dataDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DRAVOLIA.Tests." + Guid.NewGuid()));
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory.FullName + Path.DirectorySeparatorChar);

            var catalog = new MyAggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(ApplicationInfo.AssemblyReference));
            var exportProvider = new CatalogExportProvider(catalog);
            var composed = new CompositionContainer(exportProvider);
            exportProvider.SourceProvider = composed;
            ContainerService.Container = composed;
            composed.ComposeExportedValue(composed);
            return composed;
        }
    }
}
