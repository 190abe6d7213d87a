/*
 * Loads assemblies the runtime cannot find on its own. Construction hooks
 * AppDomain.AssemblyResolve and records, once, every .dll and .exe at the top of each directory
 * AssemblyDirectoryExplorer lists. Each request is matched by simple name against those files,
 * loaded with Assembly.LoadFrom and cached, so files added after construction are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    internal class AssemblyDependencyResolver
    {
        protected readonly AssemblyDirectoryExplorer directoryExplorer;
        /// <summary>
        /// Paths are stored relative to the application directory: with base C:\App\,
        /// C:\App\Lib\Foo.dll is stored as Lib\Foo.dll. The set drops duplicate paths.
        /// </summary>
        private readonly ISet<string> mappedAssemblies = new HashSet<string>();

        private readonly IDictionary<string, Assembly> assemblyCache = new Dictionary<string, Assembly>();

        public AssemblyDependencyResolver(AssemblyDirectoryExplorer directoryExplorer)
        {
            this.directoryExplorer = directoryExplorer;
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
            MapAllAssemblies();
        }

        private void MapAllAssemblies()
        {
            directoryExplorer.GetDirectories().ForEach(AddAssembliesFromDir);
        }

        private void AddAssembliesFromDir(DirectoryInfo dirInfo)
        {
            // Listed directories need not exist; a missing one adds nothing.
            if (!dirInfo.Exists)
                return;
            dirInfo.GetFiles("*.dll", SearchOption.TopDirectoryOnly)
                .Concat(dirInfo.GetFiles("*.exe", SearchOption.TopDirectoryOnly)).ForEach(f=>RegisterAssembly(f.FullName));
        }

        private void RegisterAssembly(string fileName)
        {
            mappedAssemblies.Add(fileName.Replace(ImportantDirectories.ApplicationDirectory, ""));
        }

        private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyFullName = args.Name;
            // Version, culture and key are ignored: "Foo.Bar, Culture=neutral" becomes "Foo.Bar",
            // which is compared with file names without extension, ignoring case.
            var assemblyName = GetAssemblyNameFromFullname(assemblyFullName);

            LoggingUtils.LogSafe(new LogEntry(Severity.Debug, LogSource.Application(), $"Resolving assembly dependency {assemblyName}")
                .AddToDictionaryDetail("assemblyFullName", assemblyFullName));

            // A name loaded before returns the same Assembly without going to disk again.
            if (assemblyCache.ContainsKey(assemblyName))
                return assemblyCache[assemblyName];
            var relativePath = mappedAssemblies.FirstOrDefault(a => string.Equals(Path.GetFileNameWithoutExtension(a), assemblyName, StringComparison.OrdinalIgnoreCase));
            // Returning null gives the runtime no answer from this handler, and the load fails
            // unless another handler supplies the assembly.
            if (relativePath == null)
                return null;

            try
            {                
                var fullPath = Path.Combine(ImportantDirectories.ApplicationDirectory, relativePath);
                LoggingUtils.LogSafe(new LogEntry(Severity.Debug, LogSource.Application(), $"Dependency of assembly {assemblyName} resolved to {fullPath}")
                .AddToDictionaryDetail("assemblyFullName", assemblyFullName));

                var assembly = Assembly.LoadFrom(fullPath);
                assemblyCache.Add(assemblyName, assembly);
                return assembly;
            }
            catch (Exception ex)
            {
                LoggingUtils.LogSafe(new LogEntry(Severity.Fatal, LogSource.Application(), $"Error during load of assembly {assemblyName}",
                    exception: ex).AddToDictionaryDetail("assemblyFullName", assemblyFullName));
                // The failure is logged as Fatal and nothing is cached, so the runtime reports its
                // own load error and a later request tries again.
                return null;
            }
        }

        private string GetAssemblyNameFromFullname(string assemblyFullName)
        {
            return new AssemblyName(assemblyFullName).Name;
        }
    }
}
