/*
 * Formatter driven by user settings. One shared instance builds a floating-point pattern from
 * decimalPlacesShown, rebuilds it when that setting changes, and formats doubles and floats with
 * it in the invariant culture. Vectors get axis labels from resources, angles show degrees or
 * radians, and dates use the datetimeFormat setting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Annotations;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Util
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IFormatter))]
    public class UserFormatter : FormatterBase
    {
        public string FloatingPointFormat { get; private set; }

        private readonly CultureInfo numberFormatCulture = CultureInfo.InvariantCulture;

        [ImportingConstructor]
        public UserFormatter()
        {
            Properties.Settings.Default.PropertyChanged += SettingsOnPropertyChanged;
            BuildDoubleFormat();
        }

        private void SettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Properties.Settings.Default.decimalPlacesShown))
                BuildDoubleFormat();
        }

        private void BuildDoubleFormat()
        {
            // With decimalPlacesShown 3 the pattern is "0.###": 2 prints "2" and 1.23456 prints
            // "1.235". With 0 the pattern is "0.", so 2.7 prints "3".
            FloatingPointFormat = "0.";
            for (int i = 0; i < Properties.Settings.Default.decimalPlacesShown; i++)
                FloatingPointFormat += "#";
        }

        public override string Format(float x, string format = null)
        {
            // Floats widen to double; the format argument is ignored here and in the double
            // overload.
            return Format((double) x);
        }

        public override string Format(double x, string format = null)
        {
            return x.ToString(FloatingPointFormat, numberFormatCulture);
        }

        public override string Format(int x, string format = null)
        {
            return Format((long) x);
        }

        public override string Format(long x, string format = null)
        {
            return x.ToString();
        }

        public override string Format(Vector2 vector, string format = null)
        {
            return $"{Format(vector.X)}{Properties.Resources.AxisXLabel}, {Format(vector.Y)}{Properties.Resources.AxisYLabel}";
        }

        public override string Format(Vector3 vector, string format = null)
        {
            return $"{ Format((Vector2) vector, format)}, {Format(vector.Z)}{Properties.Resources.AxisZLabel}";
        }

        public override string Format(Angle angle, string format = null)
        {
            // Only the exact string "rad" selects radians; any other format, null included, prints
            // degrees with the same decimal pattern.
            if (format == "rad")
                return Format(angle.Radians)+"rad";
            else
                return Format(angle.Degrees)+"°";
        }

        public override string Format(DateTime dateTime, string format = null)
        {
            return dateTime.ToString(Properties.Settings.Default.datetimeFormat);
        }

        protected override string FallbackFormat(object arg, string format)
        {
            if (arg == null)
                return "";
            // Debug.Fail reports the unexpected type only in debug builds; release builds go
            // straight to ToString.
            Debug.Fail($"Unknow type {arg.GetType().FullName}");
            return arg.ToString();
        }
    }
}
