/*
 * A XAML markup extension that supplies an enum type's value and label pairs as an array,
 * optionally led by ValueLabelPair<Enum>.Empty. The protected parameterless constructor leaves the
 * type null, so ProvideValue then throws.
 */
using System;
using System.Linq;
using System.Windows.Markup;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public class EnumProviderExtension : MarkupExtension
    {
        private readonly Type enumType;
        private readonly bool addEmpty;

        protected EnumProviderExtension() { }

        public EnumProviderExtension(Type enumType) : this(enumType, false) {}

        public EnumProviderExtension(Type enumType, bool addEmpty)
        {
            this.enumType = enumType;
            this.addEmpty = addEmpty;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (enumType == null)
                throw new InvalidOperationException("The EnumType must be specified.");

            var values = EnumUtils.GetValues(enumType);
            if(addEmpty)
                values.Insert(0, ValueLabelPair<Enum>.Empty);
            return values.ToArray();
        }
    }
}
