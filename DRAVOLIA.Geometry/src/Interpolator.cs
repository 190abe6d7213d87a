/*
 * Keeps sample points ordered by X and evaluates between the two neighbours that bracket a
 * requested X.
 */
using System;
using System.Collections.Generic;

namespace DRAVOLIA.Geometry
{
    public class Interpolator
    {
        private readonly List<Vector2> points = new List<Vector2>();

        public void AddPoint(Vector2 point)
        {
            points.Add(point);
            // GetValue's neighbour scan needs this X order.
            points.Sort((p1,p2) => p1.X.CompareTo(p2.X));
        }

        public double GetValue(double x)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                Vector2 val1 = points[i];
                Vector2 val2 = points[i + 1];

                if(x >= val1.X && x <= val2.X) 
                {
                    return InterpolationUtils.Linear(x, new Vector2(val1.X,val1.Y), new Vector2(val2.X, val2.Y));
                }
            }
            // Fewer than two points, or x outside the samples.
            return double.NaN;
        }
    }
}
