// Stand-in for Prism 6's module system (Prism.Modularity), written from the calls that
// DRAVOLIA.ControlSystem.Core and its modules make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Prism.Mef.Modularity;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    /// <summary>
    /// Describes a module found in a catalog: its name, its type and the file it lives in.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, string moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        /// <summary>
        /// File URI of the assembly that holds the module.
        /// </summary>
        public string Ref { get; set; }

        public InitializationMode InitializationMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    public class ModularityException : Exception
    {
        public ModularityException(string message) : base(message)
        {
        }

        public ModularityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void Initialize();
    }

    /// <summary>
    /// Loads its modules once, on the first Initialize.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();
        private bool loaded;

        public IEnumerable<ModuleInfo> Modules => modules;

        public virtual void Initialize()
        {
            if (loaded)
                return;
            loaded = true;
            InnerLoad();
        }

        public void AddModule(ModuleInfo moduleInfo)
        {
            modules.Add(moduleInfo);
        }

        protected virtual void InnerLoad()
        {
        }
    }

    /// <summary>
    /// Lists the modules exported with ModuleExportAttribute by the assemblies in ModulePath.
    /// </summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            foreach (var file in Directory.GetFiles(ModulePath, "*.dll", SearchOption.TopDirectoryOnly))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    // a native library, not a module
                    continue;
                }

                foreach (var type in assembly.GetExportedTypes())
                {
                    foreach (ModuleExportAttribute export in type.GetCustomAttributes(typeof(ModuleExportAttribute), false))
                    {
                        AddModule(new ModuleInfo(export.ModuleName, type.AssemblyQualifiedName)
                        {
                            Ref = new Uri(file).AbsoluteUri,
                            InitializationMode = export.InitializationMode
                        });
                    }
                }
            }
        }
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo, Exception error)
        {
            ModuleInfo = moduleInfo;
            Error = error;
        }

        public ModuleInfo ModuleInfo { get; }

        public Exception Error { get; }

        /// <summary>
        /// A handler sets this to keep the manager from throwing the error.
        /// </summary>
        public bool IsErrorHandled { get; set; }
    }

    public interface IModuleManager
    {
        /// <summary>
        /// Loads and initializes every module of the catalog that is WhenAvailable.
        /// </summary>
        void Run();

        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;
    }

    public interface IModuleInitializer
    {
        void Initialize(ModuleInfo moduleInfo);
    }
}
