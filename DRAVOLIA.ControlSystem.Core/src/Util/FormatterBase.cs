/*
 * Base for formatters that act as their own format provider: GetFormat returns the instance
 * itself, and the three-argument Format picks a typed overload at runtime.
 */
using System;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Util
{
    public abstract class FormatterBase : IFormatter
    {
        public abstract string Format(double x, string format = null);
        public abstract string Format(float x, string format = null);
        public abstract string Format(int x, string format = null);
        public abstract string Format(long x, string format = null);
        public abstract string Format(Vector2 vector, string format = null);
        public abstract string Format(Vector3 vector, string format = null);

        public abstract string Format(Angle angle, string format = null);
        public abstract string Format(DateTime dateTime, string format = null);

        protected abstract string FallbackFormat(object arg, string format);

        public virtual object GetFormat(Type formatType)
        {
            return this;
        }

        // called by String.Format()
        public virtual string Format(string format, object arg, IFormatProvider formatProvider)
        {
            try
            {
                // dynamic binding picks the overload from arg's runtime type, so a boxed int goes
                // to Format(int, ...). A string matches no overload and the binder throws, and
                // errors inside the chosen overload also end in FallbackFormat.
                return Format(arg as dynamic, format);
            }
            catch
            {
                return FallbackFormat(arg, format);
            }
        }
    }
}
