/*
 * Reads and writes single values in PLC shared memory by type, sending each to the matching
 * ReadWrite call for the given memory area and byte offset; SharedMemoryProxy calls it with field
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Proxies;
using DRAVOLIA.Geometry;
using TG.Communication;
using TG.Communication.Enums;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    /// <summary>
    /// Only int, long and double can actually be read or written, enums as their underlying type.
    /// Any other type, byte included, throws KeyNotFoundException.
    /// </summary>
    public class SharedMemoryUtil
    {
        public static object GetFromMemory(MemoryType memoryType, int offset, Type variableType)
        {
            // The read uses the underlying type, and Enum.ToObject turns the number back into the
            // enum type.
            if (variableType.IsEnum)
                return Enum.ToObject(variableType, GetFromMemory(memoryType, offset, variableType.GetEnumUnderlyingType()));
            // The table is rebuilt on each call, and each entry's lambda captures this call's area
            // and offset.
            var dict = new Dictionary<Type, Func<object>>
            {
                { typeof(Int32), () => {ReadWrite.Read_I32(memoryType, offset, out int v);return v;}},
                { typeof(Int64), () => {ReadWrite.Read_I64(memoryType, offset, out long v); return v; }},
                { typeof(double), () => { ReadWrite.Read_Double(memoryType, offset, out double v); return v; }},
            };
            return dict[variableType]();
        }

        public static void SetToMemory(MemoryType memoryType, int offset, Type variableType, object value)
        {
            if (variableType.IsEnum)
                variableType = variableType.GetEnumUnderlyingType();
            var dict = new Dictionary<Type, Action>
            {
                { typeof(Int32), () => ReadWrite.Write_I32(memoryType, offset, (Int32)value) },
                { typeof(Int64), () => ReadWrite.Write_I64(memoryType, offset, (Int64)value) },
                { typeof(double), () => ReadWrite.Write_Double(memoryType, offset, (double)value) },
            };
            dict[variableType]();
        }

        /// <summary>
        /// Gates which field types SharedMemoryProxy accepts when it builds a layout; reads and
        /// writes themselves support only the types in the tables above.
        /// </summary>
        public static readonly ISet<Type> AllowedTypes = new HashSet<Type> {typeof(string), typeof(int), typeof(long), typeof(double), typeof(byte)};

    }
}
