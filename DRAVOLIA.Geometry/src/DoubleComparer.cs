using System;
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Supplementary class for comparing doubles
    /// </summary>
    [PublicAPI]
    public static class DoubleComparer
    {
        /// <summary>
        /// Check if the two doubles are in a +/- specified difference from each other
        /// </summary>
        /// <param name="n1">The first double precision float</param>
        /// <param name="n2">The second double precision float</param>
        /// <param name="difference">Difference</param>
        /// <returns>True if the two values are in a specified distance from each other</returns>
        public static bool IsEqual(this double n1, double n2, double difference) => Math.Abs(n1-n2) <= difference;

        /// <summary>
        /// Check if two values are equal with default accuracy
        /// </summary>
        /// <param name="n1">The first value</param>
        /// <param name="n2">The second value</param>
        /// <returns>True if the specified values are no more then the <see cref="Accuracy"/> apart</returns>
        public static bool IsEqual(this double n1, double n2) => n1.IsEqual(n2, Accuracy);

        /// <summary>
        /// Check if the double is zero with default accuracy
        /// </summary>
        /// <param name="n1">The double precision float</param>
        /// <returns>True if the value is no more then the <see cref="Accuracy"/> away from zero</returns>
        public static bool IsZero(this double n1) => n1.IsEqual(0);

        /// <summary>
        /// Check if the n1 value plus the specified difference is less then the n2 value
        /// </summary>
        /// <param name="n1">The first value</param>
        /// <param name="n2">The second value</param>
        /// <param name="difference">Difference</param>
        /// <returns>True if the sum of n1 and diffrence is smaller then n2</returns>
        public static bool IsLessThan(this double n1, double n2, double difference) => (n1 + difference) < n2;

        /// <summary>
        /// Check if the n1 value is less then n2 with default accuracy
        /// </summary>
        /// <param name="n1">The first value</param>
        /// <param name="n2">The second value</param>
        /// <returns>True if "n1" plus <see cref="Accuracy"/> is less then "n2"</returns>
        public static bool IsLessThan(this double n1, double n2) => n1.IsLessThan(n2, Accuracy);

        /// <summary>
        /// Check if the n1 value is greater then the n2 value plus the specified difference
        /// </summary>
        /// <param name="n1">The first value</param>
        /// <param name="n2">The second value</param>
        /// <param name="difference">Difference</param>
        /// <returns>True if n1 is greater then n2 plus difference</returns>
        public static bool IsGreaterThan(this double n1, double n2, double difference) => n1 > (n2 + difference);

        /// <summary>
        /// Check if the first value is greater then second with default accuracy
        /// </summary>
        /// <param name="n1">The first value</param>
        /// <param name="n2">The second value</param>
        /// <returns>True if n1 is greater then n2 plus <see cref="Accuracy"/></returns>
        public static bool IsGreaterThan(this double n1, double n2) => n1.IsGreaterThan(n2, Accuracy);

        /// <summary>
        /// The default accuracy for comparisons
        /// </summary>
        public static double Accuracy { get; set; } = 0.0001;
    }
}
