/*
 * Formats numbers, 2D and 3D vectors, angles and date-times, each with an optional format string
 * that defaults to null. The interface also implements IFormatProvider and ICustomFormatter, so an
 * instance can be passed to APIs that take a format provider.
 */
using System;
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Util {
    public interface IFormatter : IFormatProvider, ICustomFormatter {
        string Format(double x, string format = null);
        string Format(float x, string format = null);
        string Format(int x, string format = null);
        string Format(long x, string format = null);
        string Format(Vector2 vector, string format = null);
        string Format(Vector3 vector, string format = null);
        string Format(Angle angle, string format = null);
        string Format(DateTime dateTime, string format = null);
    }


}
