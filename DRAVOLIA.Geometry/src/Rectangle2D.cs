using System;
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    /// <summary>
    /// An implementation of a 2D rectangle
    /// </summary>
    [PublicAPI]
    public class Rectangle2D
    {
        /// <summary>
        /// Gets the minimum component values inside this bounding box
        /// </summary>
        public Vector2 Min { get; }

        /// <summary>
        /// Gets the maximum component values inside this bounding box
        /// </summary>
        public Vector2 Max { get; }

        /// <summary>
        /// Construct a new instance of <see cref="Rectangle2D"/>
        /// </summary>
        /// <param name="minX">The minimum x coordinate</param>
        /// <param name="maxX">The maximum x coordinate</param>
        /// <param name="minY">The minimum y coordinate</param>
        /// <param name="maxY">The maximum y coordinate</param>
        public Rectangle2D(double minX, double maxX, double minY, double maxY)
            : this(new Vector2(minX, minY), new Vector2(maxX, maxY))
        { }

        /// <summary>
        /// Create a rectangle from two points
        /// </summary>
        /// <param name="min">The rectangle minimum point</param>
        /// <param name="max">The rectangle maximum point</param>
        public Rectangle2D(Vector2 min, Vector2 max)
        {
            // Stored as given; this constructor does not order the corners, so Min may exceed Max
            // and widths can come out negative.
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The width of the bounding box in X-axis
        /// </summary>
        public double WidthX => Max.X - Min.X;

        /// <summary>
        /// The width of the bounding box in Y-axis
        /// </summary>
        public double WidthY => Max.Y - Min.Y;
        
        /// <summary>
        /// The size(width and height) if the bounding box encased in rectangle
        /// </summary>
        public Vector2 Size => Max - Min;

        /// <summary>
        /// Get the center point of the specified rectangle
        /// </summary>
        public Vector2 Center => (Min + Max) / 2.0;

        /// <summary>
        /// A point with the maximum x value but minimum y value
        /// </summary>
        public Vector2 MaxXMinY => new Vector2(Max.X, Min.Y);

        /// <summary>
        /// A point with the minimum x value but maximum y value
        /// </summary>
        public Vector2 MinXMaxY => new Vector2(Min.X, Max.Y);

        /// <summary>
        /// Construct a rectangle from four double values
        /// </summary>
        /// <param name="x1">The first x-value</param>
        /// <param name="x2">The second x-value</param>
        /// <param name="y1">The first y-value</param>
        /// <param name="y2">The second y-value</param>
        /// <returns></returns>
        public static Rectangle2D FromValues(double x1, double x2, double y1, double y2)
        {
            // Argument order is x1, x2, y1, y2, not x, y pairs.
            return FromValues(new Vector2(x1, y1), new Vector2(x2, y2));
        }

        public static Rectangle2D FromValues(Vector2 p1, Vector2 p2)
        {
            // Sorts each axis independently so Min holds the smaller and Max the larger
            // coordinates, whichever corners are passed.
            return new Rectangle2D(new Vector2(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y)), new Vector2(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y)));
        }

        public static Rectangle2D FromPointAndWidth(double x, double y, double width, double height)
        {
            return FromPointAndWidth(new Vector2(x, y), new Vector2(width, height));
        }

        public static Rectangle2D FromPointAndWidth(Vector2 point, Vector2 sizes)
        {
            // A negative width or height leaves Max below Min on that axis.
            return new Rectangle2D(point, point + sizes);
        }

        public override string ToString()
        {
            return $"{nameof(Min)}: {Min}, {nameof(Max)}: {Max}";
        }
    }
}
