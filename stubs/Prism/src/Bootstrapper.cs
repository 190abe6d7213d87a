// Stand-in for Prism 6's bootstrapper base (Prism.Bootstrapper), written from the calls that
// DRAVOLIA.ControlSystem.Core makes: the steps that do not depend on the container.
using System.Windows;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;

namespace Prism
{
    public abstract class Bootstrapper
    {
        public ILoggerFacade Logger { get; protected set; }

        public IModuleCatalog ModuleCatalog { get; protected set; }

        public DependencyObject Shell { get; protected set; }

        public abstract void Run();

        protected abstract ILoggerFacade CreateLogger();

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract void ConfigureServiceLocator();

        /// <summary>
        /// Views here find their view models by data binding, so there is nothing to configure.
        /// </summary>
        protected virtual void ConfigureViewModelLocator()
        {
        }

        protected abstract RegionAdapterMappings ConfigureRegionAdapterMappings();

        protected abstract IRegionBehaviorFactory ConfigureDefaultRegionBehaviors();

        protected virtual void RegisterFrameworkExceptionTypes()
        {
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected abstract void InitializeModules();
    }
}
