/*
 * Parses numbers with the invariant culture, so "." is the decimal separator whatever the
 * machine's locale.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Cnc886
{
    using System.Globalization;

    public static class ParseUtils
    {
        public static double ParseNumber(string x, NumberStyles styles = NumberStyles.Any)
        {
            return double.Parse(x, styles, CultureInfo.InvariantCulture);
        }
    }
}
