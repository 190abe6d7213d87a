/*
 * Starts the application. A static constructor installs an assembly resolver over the library and
 * module directories. Run then checks the command-line arguments, gathers the core and caller
 * assemblies into MEF catalogs and drives Prism's MefBootstrapper. Its overrides build the
 * container, publish it through ContainerService, add the view-populating region behavior and run
 * the startup phases around shell creation and module loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Windows;
using CommonServiceLocator;
using Prism;
using Prism.Logging;
using Prism.Modularity;
using Prism.Mef;
using Prism.Regions;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Modularity;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core
{
    public class Bootstrapper
    {
        /// <summary>
        /// Built by the static constructor, which runs before Run, so the AssemblyResolve handler
        /// and the directory map exist before any module or library assembly is requested.
        /// </summary>
        private static readonly AssemblyDependencyResolver DependencyResolver;
        static Bootstrapper()
        {
            DependencyResolver = new AssemblyDependencyResolver(new AssemblyDirectoryExplorer(new ModuleDirectoryExplorer()));
        }

        public void Run( string[] arguments, params Assembly[] assemblies)
        {
            // If argument processing returns false, startup stops with an exception before any
            // catalog or container is built.
            if (!new StartupArgsProcessor().ProcessArguments(arguments))
                throw new Exception("Arg exception");

            // The core assembly comes first and the caller's assemblies follow in the order given;
            // each becomes its own AssemblyCatalog in ConfigureAggregateCatalog.
            var assembliesForAggregateCatalogue = new List<Assembly>() { ApplicationInfo.AssemblyReference };
            assembliesForAggregateCatalogue.AddRange(assemblies);
            // app bootstrapper hooks
            new ApplicationBootstrapper(assembliesForAggregateCatalogue).Run();
            // Reached only when every bootstrapper phase has returned; an exception in any phase
            // leaves Run without this entry.
            LoggingUtils.Log(new LogEntry(
                Severity.Info,
                LogSource.Application(),
                Messages.ApplicationInitialized
                )
                );
        }

        private class ApplicationBootstrapper : MefBootstrapper
        {
            private readonly IEnumerable<Assembly> assembliesToContainer;
            /// <summary>
            /// Set in CreateShell and read by InitializeShell and InitializeModules, which Prism
            /// calls later; both need CreateShell to have run first.
            /// </summary>
            private StartupProvider startupProvider;

            public ApplicationBootstrapper(IEnumerable<Assembly> assembliesForAggregateCatalogue)
            {
                this.assembliesToContainer = assembliesForAggregateCatalogue;
            }

            protected override ILoggerFacade CreateLogger()
            {
                return new PrismLoggerAdapter();
            }

            protected override IModuleCatalog CreateModuleCatalog()
            {
                return new SubdirectoryModuleCatalog(new ModuleDirectoryExplorer());
            }

            protected override void ConfigureModuleCatalog()
            {
            }

            protected override AggregateCatalog CreateAggregateCatalog()
            {
                return new MyAggregateCatalog();
            }

            protected override void ConfigureAggregateCatalog()
            {
                base.ConfigureAggregateCatalog();

                // why prism does not add these by default? (they are in baseclass as abstracts)
                this.assembliesToContainer.ForEach(a => this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(a)));
            }

            public override void RegisterDefaultTypesIfMissing()
            {
                base.RegisterDefaultTypesIfMissing();
            }

            protected override CompositionContainer CreateContainer()
            {
                // The container wraps a catalog provider whose SourceProvider points back at the
                // container. Imports of catalog parts are therefore satisfied from the whole
                // container, including values composed into it later, such as the container
                // itself. MEF does not serve catalog exports while SourceProvider is unset.
                CatalogExportProvider catalogExportProvider = new CatalogExportProvider(this.AggregateCatalog);
                var cont = new CompositionContainer(catalogExportProvider);
                catalogExportProvider.SourceProvider = cont;
                return cont;
            }

            protected override void ConfigureContainer()
            {
                base.ConfigureContainer();
                // Publishes the container for static access; the ContainerService setter throws if
                // a container is already set, so a second Run in the same process fails here.
                ContainerService.Container = Container;
                Container.ComposeExportedValue(Container);
            }

            protected override void ConfigureServiceLocator()
            {
                base.ConfigureServiceLocator();
            }

            protected override void ConfigureViewModelLocator()
            {
                base.ConfigureViewModelLocator();
            }

            protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
            {
                return base.ConfigureRegionAdapterMappings();
            }

            protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
            {
                var behaviors = base.ConfigureDefaultRegionBehaviors();
                // Registered by type name, and only if that key is absent; regions created
                // afterwards each get their own instance of the view-populating behavior.
                behaviors.AddIfMissing(nameof(AutoPopulateExportedViewsBehavior), typeof(AutoPopulateExportedViewsBehavior));
                return behaviors;
            }

            protected override void RegisterFrameworkExceptionTypes()
            {
                base.RegisterFrameworkExceptionTypes();
            }

            /// <summary>
            /// Startup phases run in this order: auto-create objects, Init (the application licence
            /// check and the module discovery), BeforeShellCreation, then the shell is resolved as
            /// IStartupPoint and must also be a DependencyObject for the cast.
            /// </summary>
            protected override DependencyObject CreateShell()
            {
                ApplicationLifecycle.OnStartup();
                startupProvider = Container.GetExportedValue<StartupProvider>();
                startupProvider.CreateAutoCreateObjects();
                startupProvider.ExecutePhase(StartupPhase.Init);
                startupProvider.ExecutePhase(StartupPhase.BeforeShellCreation);
                return (DependencyObject)Container.GetExportedValue<IStartupPoint>();
            }

            protected override void InitializeShell()
            {
                // Prism has already attached the region manager to the shell; the shell's own Run
                // sits between the before- and after-initialization phases.
                startupProvider.ExecutePhase(StartupPhase.BeforeShellInitialization);
                ((IStartupPoint)this.Shell).Run();
                startupProvider.ExecutePhase(StartupPhase.AfterShellInitialization);
            }

            protected override void InitializeModules()
            {
                // ServiceLocator.Current is the locator Prism configured over the MEF container,
                // so ModuleLoader must be exported there.
                ServiceLocator.Current.GetInstance<ModuleLoader>().LoadModules();
                // Auto-create objects are requested a second time, now with modules loaded, and
                // only then does AfterModulesLoaded run.
                startupProvider.CreateAutoCreateObjects();
                startupProvider.ExecutePhase(StartupPhase.AfterModulesLoaded);
            }
        }
    }
}
