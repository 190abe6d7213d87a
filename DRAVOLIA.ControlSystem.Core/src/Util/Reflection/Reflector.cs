/*
 * Finds static methods, public or not, that carry attribute T on every type of the given
 * assemblies; GetTypes throws ReflectionTypeLoadException if a type cannot be loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Util.Reflection
{
    public class Reflector
    {
        public static ICollection<MethodInfo> FindStaticMethodWithAttribute<T>(params Assembly[] assemblies) where T : System.Attribute
        {
            return assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetRuntimeMethods())
                .Where(m => m.IsStatic)
                .Where(m => m.GetCustomAttribute<T>() != null)
                .ToList();
        }
    }
}
