// Stand-in for QuickConverter's EquationTokenizer: keeps the namespaces and assemblies whose types
// binding expressions may name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuickConverter
{
    public static class EquationTokenizer
    {
        private static readonly HashSet<string> namespaces = new HashSet<string>();
        private static readonly HashSet<Assembly> assemblies = new HashSet<Assembly>();

        /// <summary>
        /// Registers the namespace of the given type, and the assembly it lives in.
        /// </summary>
        public static void AddNamespace(Type type)
        {
            lock (namespaces)
            {
                namespaces.Add(type.Namespace);
                assemblies.Add(type.Assembly);
            }
        }

        public static void AddAssembly(Assembly assembly)
        {
            lock (namespaces)
                assemblies.Add(assembly);
        }
    }
}
