/*
 * Stores property values in a dictionary keyed by the calling member's name, so a property can be
 * written as Get<T>() and Set(value) without a backing field. Set compares the new value with the
 * current one and, only on a change, calls ForceSet. ForceSet marks the object dirty, stores the
 * value and raises PropertyChanged through NotifyBase. IsDirty stays true until CleanDirty is
 * called.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    /// <summary>
    /// Basic notify property implementation which uses extra storage (stored in a dictionary) for values.
    /// </summary>
    public class NotifyStorage : NotifyBase
    {
        readonly IDictionary<string, object> properties = new Dictionary<string, object>();

        public bool IsDirty { get; private set; } = false;

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected T Get<T>([CallerMemberName] string name = null)
        {
            // default(T) is passed as the fallback for a name that was never stored.
            return (T)properties.GetOrDefault(name, default(T));
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected bool Set<T>(T value, [CallerMemberName] string name = null)
        {
            // Example: for an int property never set, Set(0) compares against the fallback 0,
            // returns false and does not mark the object dirty.
            if (Equals(value, Get<T>(name)))
                return false;

            ForceSet(value, name);
            return true;
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected void ForceSet<T>(T value, [CallerMemberName] string name = null)
        {
            IsDirty = true;
            properties[name] = value;
            OnPropertyChanged(name);
        }

        public void CleanDirty()
        {
            IsDirty = false;
        }
    }
}
