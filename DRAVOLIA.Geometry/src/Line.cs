/*
 * Holds two endpoints of type T, any Vector2 or subclass, fixed at construction.
 */
using JetBrains.Annotations;

namespace DRAVOLIA.Geometry
{
    [PublicAPI]
    public class Line<T> where T : Vector2
    {
        public T P1 { get; }
        public T P2 { get; }

        public Line(T p1, T p2)
        {
            P1 = p1;
            P2 = p2;
        }
    }
}
