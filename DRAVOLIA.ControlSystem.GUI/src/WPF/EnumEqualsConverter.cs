using System;
using System.Globalization;
using System.Windows.Data;
using DRAVOLIA.WPFUtil.MarkupExtension;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    /// <summary>
    /// Binds a radio button to one value of an enum property: checked while the property holds the
    /// member named by the converter parameter, and checking it sets that member.
    /// </summary>
    public class EnumEqualsConverter : SelfProvidingMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == (string) parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true.Equals(value) ? Enum.Parse(targetType, (string) parameter) : Binding.DoNothing;
        }
    }
}
