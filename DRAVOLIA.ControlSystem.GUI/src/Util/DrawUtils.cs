using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    public class DrawUtils
    {
        /// <summary>
        /// Get collection of 2 lines forming a cross.
        /// </summary>
        /// <param name="size">Size to end of each line from position</param>
        /// <param name="position">Center of cross</param>
        public static Line<Vector2>[] GetCross(float size, Vector2 position)
        {
            Vector2 vx = new Vector2(-size, -size);
            Vector2 vy = new Vector2(size, -size);

            return new[] {
                                new Line<Vector2>(position - vx, position + vx),
                                new Line<Vector2>(position - vy, position + vy)
                      };
        }
    }
}
