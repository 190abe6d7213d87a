// Stand-in for Prism 6's MEF integration (Prism.Mef), written from the calls that
// DRAVOLIA.ControlSystem.Core and its modules make.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using CommonServiceLocator;
using Prism.Logging;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;

namespace Prism.Mef
{
    /// <summary>
    /// Runs the start-up steps in Prism's order over a MEF container.
    /// </summary>
    public abstract class MefBootstrapper : Bootstrapper
    {
        public AggregateCatalog AggregateCatalog { get; protected set; }

        public CompositionContainer Container { get; protected set; }

        public override void Run()
        {
            Logger = CreateLogger();
            ModuleCatalog = CreateModuleCatalog();
            ConfigureModuleCatalog();
            AggregateCatalog = CreateAggregateCatalog();
            ConfigureAggregateCatalog();
            RegisterDefaultTypesIfMissing();
            Container = CreateContainer();
            ConfigureContainer();
            ConfigureServiceLocator();
            ConfigureViewModelLocator();
            ConfigureRegionAdapterMappings();
            ConfigureDefaultRegionBehaviors();
            RegisterFrameworkExceptionTypes();
            // Unlike Prism's MefBootstrapper, this Run logs none of its steps, and before
            // InitializeShell it neither attaches a region manager to the shell nor updates
            // regions.
            Shell = CreateShell();
            if (Shell != null)
                InitializeShell();
            InitializeModules();
        }

        protected virtual AggregateCatalog CreateAggregateCatalog()
        {
            return new AggregateCatalog();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        /// <summary>
        /// Adds the module manager, module initializer and region parts of this library for each
        /// contract that no part of the catalog exports yet.
        /// </summary>
        public virtual void RegisterDefaultTypesIfMissing()
        {
            var exported = new HashSet<string>(AggregateCatalog.Parts.SelectMany(p => p.ExportDefinitions).Select(e => e.ContractName));
            // Only these six parts are added, whereas Prism's default registrar also supplies
            // services such as the region manager and the event aggregator.
            var defaults = new TypeCatalog(typeof(MefModuleManager), typeof(MefModuleInitializer), typeof(DownloadedPartCatalogCollection),
                typeof(RegionAdapterMappings), typeof(RegionBehaviorFactory), typeof(ItemsControlRegionAdapter));
            AggregateCatalog.Catalogs.Add(defaults.Filter(p => p.ExportDefinitions.All(e => !exported.Contains(e.ContractName))));
        }

        protected virtual CompositionContainer CreateContainer()
        {
            return new CompositionContainer(AggregateCatalog);
        }

        /// <summary>
        /// Exports what the bootstrapper made itself: logger, module catalog, service locator and
        /// aggregate catalog.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.ComposeExportedValue(Logger);
            Container.ComposeExportedValue(ModuleCatalog);
            Container.ComposeExportedValue<IServiceLocator>(new MefServiceLocatorAdapter(Container));
            Container.ComposeExportedValue(AggregateCatalog);
        }

        protected override void ConfigureServiceLocator()
        {
            ServiceLocator.SetLocatorProvider(() => Container.GetExportedValue<IServiceLocator>());
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            // Only ItemsControl is mapped here; Prism also maps Selector and ContentControl to
            // their own adapters.
            mappings.RegisterMapping(typeof(System.Windows.Controls.ItemsControl), ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
            return mappings;
        }

        protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();
        }

        protected override void InitializeModules()
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().Run();
        }
    }

    /// <summary>
    /// Resolves a single instance through an ExactlyOne import, so the catalog chooses among
    /// several exports the way it does for the container's own imports.
    /// </summary>
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            var import = new ContractBasedImportDefinition(key ?? AttributedModelServices.GetContractName(serviceType),
                AttributedModelServices.GetTypeIdentity(serviceType), null, ImportCardinality.ExactlyOne, false, false, CreationPolicy.Any);
            return container.GetExports(import).Single().Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.GetExports(serviceType, null, null).Select(e => e.Value);
        }
    }
}

namespace Prism.Mef.Modularity
{
    public interface IModuleExport
    {
        string ModuleName { get; }
    }

    /// <summary>
    /// Exports a module as IModule under its name.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute, IModuleExport
    {
        public ModuleExportAttribute(string moduleName, Type moduleType) : base(typeof(IModule))
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; }

        public Type ModuleType { get; }

        public InitializationMode InitializationMode { get; set; } = InitializationMode.WhenAvailable;
    }

    /// <summary>
    /// Part catalogs of module assemblies loaded but not yet added to the container's catalog.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DownloadedPartCatalogCollection
    {
        private readonly Dictionary<ModuleInfo, ComposablePartCatalog> catalogs = new Dictionary<ModuleInfo, ComposablePartCatalog>();

        public void Add(ModuleInfo moduleInfo, ComposablePartCatalog catalog)
        {
            catalogs[moduleInfo] = catalog;
        }

        public bool TryGet(ModuleInfo moduleInfo, out ComposablePartCatalog catalog)
        {
            return catalogs.TryGetValue(moduleInfo, out catalog);
        }

        public void Remove(ModuleInfo moduleInfo)
        {
            catalogs.Remove(moduleInfo);
        }
    }

    /// <summary>
    /// Adds a module's assembly to the container's catalog, then takes the module from the
    /// container's IModule exports and initializes it.
    /// </summary>
    [Export(typeof(IModuleInitializer))]
    public class MefModuleInitializer : IModuleInitializer
    {
        private readonly ILoggerFacade loggerFacade;
        private readonly DownloadedPartCatalogCollection downloadedPartCatalogs;
        private readonly AggregateCatalog aggregateCatalog;

        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<Lazy<IModule, IModuleExport>> ImportedModules { get; set; }

        /// <summary>
        /// The service locator is taken for the signature's sake: modules come from MEF exports
        /// only.
        /// </summary>
        [ImportingConstructor]
        public MefModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade loggerFacade,
            DownloadedPartCatalogCollection downloadedPartCatalogs, AggregateCatalog aggregateCatalog)
        {
            this.loggerFacade = loggerFacade;
            this.downloadedPartCatalogs = downloadedPartCatalogs;
            this.aggregateCatalog = aggregateCatalog;
        }

        public void Initialize(ModuleInfo moduleInfo)
        {
            if (downloadedPartCatalogs.TryGet(moduleInfo, out var catalog))
            {
                downloadedPartCatalogs.Remove(moduleInfo);
                aggregateCatalog.Catalogs.Add(catalog);
            }

            try
            {
                CreateModule(moduleInfo).Initialize();
            }
            catch (Exception e)
            {
                loggerFacade.Log($"Module {moduleInfo.ModuleName} failed to initialize: {e}", Category.Exception, Priority.High);
                throw e is ModularityException ? e : new ModularityException($"Module {moduleInfo.ModuleName} failed to initialize", e);
            }
        }

        protected virtual IModule CreateModule(ModuleInfo moduleInfo)
        {
            var module = ImportedModules?.FirstOrDefault(m => m.Metadata.ModuleName == moduleInfo.ModuleName);
            if (module == null)
                throw new ModularityException($"No IModule is exported under the name {moduleInfo.ModuleName}");
            return module.Value;
        }
    }

    /// <summary>
    /// Loads each WhenAvailable module of the catalog and reports each result through
    /// LoadModuleCompleted; an error no handler marks as handled is thrown.
    /// </summary>
    [Export(typeof(IModuleManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MefModuleManager : IModuleManager
    {
        private readonly IModuleInitializer moduleInitializer;
        private readonly IModuleCatalog moduleCatalog;
        private readonly ILoggerFacade loggerFacade;
        private readonly DownloadedPartCatalogCollection downloadedPartCatalogs;

        [ImportingConstructor]
        public MefModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog, ILoggerFacade loggerFacade,
            DownloadedPartCatalogCollection downloadedPartCatalogs)
        {
            this.moduleInitializer = moduleInitializer;
            this.moduleCatalog = moduleCatalog;
            this.loggerFacade = loggerFacade;
            this.downloadedPartCatalogs = downloadedPartCatalogs;
        }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        public void Run()
        {
            moduleCatalog.Initialize();
            // Modules load in catalog order with no ordering by dependency, and no OnDemand module
            // can be loaded later; Prism's module manager does both.
            foreach (var moduleInfo in moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
                LoadModule(moduleInfo);
        }

        private void LoadModule(ModuleInfo moduleInfo)
        {
            loggerFacade.Log($"Loading module {moduleInfo.ModuleName}", Category.Debug, Priority.Low);
            try
            {
                if (moduleInfo.Ref != null)
                    downloadedPartCatalogs.Add(moduleInfo, new AssemblyCatalog(new Uri(moduleInfo.Ref).LocalPath));
                moduleInitializer.Initialize(moduleInfo);
            }
            catch (Exception e)
            {
                var args = new LoadModuleCompletedEventArgs(moduleInfo, e);
                LoadModuleCompleted?.Invoke(this, args);
                if (!args.IsErrorHandled)
                    throw;
                return;
            }

            LoadModuleCompleted?.Invoke(this, new LoadModuleCompletedEventArgs(moduleInfo, null));
        }
    }
}
