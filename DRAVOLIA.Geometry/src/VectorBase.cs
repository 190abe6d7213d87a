/*
 * Gives vectors of any dimension a length, a distance and enumeration, built on the indexer and
 * ElementCount that subclasses supply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using DRAVOLIA.Util;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// Base class for a point entity in an arbitrary dimension
    /// </summary>
    [PublicAPI]
    public abstract class VectorBase : FormattableBase, ICloneable, IEnumerable<double>
    {
        public double Length()
        {
            double val = 0;
            // Euclidean norm from the squared components; e.g. (3,4) sums to 25, giving 5.
            0.UpTo(ElementCount).Do(i => val += MyMath.Sqr(this[i]));
            return Math.Sqrt(val);
        }

        public double DistanceTo(VectorBase other)
        {
            var deltas = new double[ElementCount];
            // other must have at least ElementCount components.
            0.UpTo(ElementCount).Do(i => { deltas[i] = other[i] - this[i]; });
            // Clone(double[]) lets each subclass wrap the difference in its own type so that
            // Length can measure it.
            return Clone(deltas).Length();
        }

        public abstract object Clone();

        public abstract VectorBase Clone(double[] els);

        public IEnumerator<double> GetEnumerator()
        {
            for (int i = 0; i < ElementCount; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public abstract double this[int index] { get; }

        public abstract int ElementCount { get; }
    }
}
