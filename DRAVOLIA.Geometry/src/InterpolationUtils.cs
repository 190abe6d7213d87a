namespace DRAVOLIA.Geometry
{
    public static class InterpolationUtils
    {
        /// <summary>
        /// The value at x on the line through p1 and p2.
        /// </summary>
        public static double Linear(double x, Vector2 p1, Vector2 p2)
        {
            return p1.Y + (x - p1.X) * (p2.Y - p1.Y) / (p2.X - p1.X);
        }
    }
}
