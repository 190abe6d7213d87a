/*
 * A value converter that formats bound values with an IFormatter from the container, optionally
 * chosen by contract name. It can be used directly as a markup extension. ConvertBack returns the
 * value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.WPFUtil.MarkupExtension;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public class FormatterConverter : SelfProvidingMarkupExtension, IValueConverter
    {
        IFormatter Formatter { get; }

        public FormatterConverter() : this((string) null) {}
        public FormatterConverter(string contractName) : this(ContainerService.GetExportedValue<IFormatter>(contractName)) {}

        public FormatterConverter(IFormatter formatter)
        {
            Formatter = formatter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The format argument is null and the formatter itself is passed as the third
            // argument; targetType, parameter and culture are ignored.
            return Formatter.Format(null, value, Formatter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
