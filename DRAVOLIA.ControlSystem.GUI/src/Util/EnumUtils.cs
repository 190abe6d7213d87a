/*
 * Lists an enum type's values, in Enum.GetValues order, as value and label pairs. Each label is
 * the first DescriptionAttribute text or, without one, the value's name. EnumProviderExtension
 * uses this list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    public static class EnumUtils
    {
        public static IList<ValueLabelPair<Enum>> GetValues(Type enumeration)
        {
            var enumNames = new List<ValueLabelPair<Enum>>();
            Enum.GetValues(enumeration).ForEach<Enum>(e =>
            {
                FieldInfo fieldInfo = enumeration.GetField(e.ToString());
                // The as cast with an empty-array fallback leaves descriptions non-null, so the
                // Length check is safe.
                var descriptions = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[] ?? new DescriptionAttribute[0];
                enumNames.Add(new ValueLabelPair<Enum>(e, descriptions.Length > 0 ? descriptions[0].Description : e.ToString()));
            });

            return enumNames;
        }
    }
}
