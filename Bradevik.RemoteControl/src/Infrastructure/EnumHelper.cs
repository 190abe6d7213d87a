/*
 * Finds an enum member by the text of its DescriptionAttribute, using reflection over the enum's
 * fields.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Bradevik.RemoteControl.Infrastructure
{
    public static class EnumHelper
    {
        /// <summary>
        /// Gets the enum value that carries the given description.
        /// </summary>
        /// <typeparam name="T">The enumeration type.</typeparam>
        /// <param name="description">The enum description.</param>
        public static T GetEnumValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            // This is checked at run time because the generic signature does not restrict T to
            // enums.
            if (!type.IsEnum)
            {
                throw new ArgumentException("Required enum type as type parameter.");
            }

            // Fields without a DescriptionAttribute, such as the enum's own value field, yield no
            // pairs and drop out.
            var fieldAttributes =
                from f in type.GetFields()
                from a in f.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                select new { Field = f, Att = a };
            // The comparison is exact and case-sensitive. When two members share a description,
            // the first field in GetFields order wins.
            var match =
                (from a in fieldAttributes
                 where ((System.ComponentModel.DescriptionAttribute)a.Att).Description == description
                 select a).FirstOrDefault();
            // With no match the result is default(T), the zero value, even if no member is zero.
            // For example, a member Fast = 2 described as "fast" gives Fast for "fast".
            return (T)(match == null ? default(T) : match.Field.GetRawConstantValue());
        }
    }
}
