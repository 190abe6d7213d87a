/*
 * Attaches one string, kept exactly as passed, to a field; each field can hold at most one, and it
 * is not inherited.
 */
using System;
using System.Runtime.CompilerServices;

namespace CalreVex.TypeConverters
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class EnumStringAttribute : Attribute
    {
        public readonly string Str;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumStringAttribute(string friendlyString)
        {
            // No null or empty check is made, so Str may be null or empty.
            Str = friendlyString;
        }
    }
}
