/*
 * Plain IFormatter: numbers go through ToString with the given format and the current culture,
 * while vectors, angles and dates ignore the format. The design-time container in ContainerService
 * holds only this formatter.
 */
using System;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Util;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Util
{
    [Export(typeof(IFormatter))]
    [Priority(1000)]
    public class BasicFormatter : FormatterBase
    {
        public override string Format(double x, string format = null)
        {
            return x.ToString(format);
        }

        public override string Format(float x, string format = null)
        {
            return x.ToString(format);
        }

        public override string Format(int x, string format = null)
        {
            return x.ToString(format);
        }

        public override string Format(long x, string format = null)
        {
            return x.ToString(format);
        }

        public override string Format(Vector2 vector, string format = null)
        {
            // Vector2(1.5, 2) gives "1.5X, 2Y" under a culture whose decimal separator is a point.
            return $"{vector.X}X, {vector.Y}Y";
        }

        public override string Format(Vector3 vector, string format = null)
        {
            // Builds on the Vector2 text, so Vector3(1, 2, 3) gives "1X, 2Y, 3Z".
            return $"{Format((Vector2) vector, format)}, {vector.Z}Z";
        }

        public override string Format(Angle angle, string format = null)
        {
            return $"{angle.Degrees}°";
        }

        public override string Format(DateTime dateTime, string format = null)
        {
            return dateTime.ToString();
        }

        protected override string FallbackFormat(object arg, string format)
        {
            // string.Concat returns an empty string for null and the argument's ToString
            // otherwise.
            return string.Concat(arg);
        }
    }
}
