/*
 * Checks geometry helpers with worked values: piecewise-linear interpolation, arc and circle
 * linearization, and Vector3 arithmetic, with tolerances given as decimal places or an epsilon.
 */
using System.Linq;
using DRAVOLIA.Geometry;
using Xunit;

namespace DRAVOLIA.Tests.Geometry
{
    public class GeometryTests
    {
        [Fact]
        public void InterpolatorGivesLineValuesInsideAndNaNOutside()
        {
            var interpolator = new Interpolator();
            // Points are added out of x order, and the expected values match segments joined by x:
            // at 5, halfway from (0,0) to (10,100) gives 50; at 17.5, three quarters of the way
            // from (10,100) to (20,0) gives 25. Outside 0 to 20 the result is NaN.
            interpolator.AddPoint(new Vector2(10, 100));
            interpolator.AddPoint(new Vector2(0, 0));
            interpolator.AddPoint(new Vector2(20, 0));

            Assert.Equal(50, interpolator.GetValue(5), 9);
            Assert.Equal(100, interpolator.GetValue(10), 9);
            Assert.Equal(25, interpolator.GetValue(17.5), 9);
            Assert.True(double.IsNaN(interpolator.GetValue(-1)));
            Assert.True(double.IsNaN(interpolator.GetValue(21)));
        }

        [Fact]
        public void LinearizedArcStaysOnArcAndEndsAtItsEnd()
        {
            var begin = new Vector2(100, 0);
            var end = new Vector2(100, 50);
            // Begin and end are 50 apart, exactly the diameter for radius 25, so the center must
            // be their midpoint (100,25).
            Circle circle = Circle.FromBeginEndRadius(begin, end, 25, Angle.Direction.Ccw);
            var linearizer = new Linearizer();

            var points = linearizer.LinearizeArc(circle, begin, end, Angle.Direction.Ccw);

            Assert.True(points.Count > 2);
            // Every produced point must lie on the circle to six decimals, not just the ends.
            Assert.All(points, p => Assert.Equal(25, circle.Center.DistanceTo(p), 6));
            Assert.True(points.Last().Equals(end, 1e-6));
            // counterclockwise from (100,0) to (100,50) around (100,25) passes x > 100
            Assert.True(points[points.Count / 2].X > 100);

            // a circle whose radius is below the allowed error still comes out as points on it
            var small = new Circle(new Vector2(1, 1), 0.01);
            var outline = linearizer.LinearizeCircle(small);
            Assert.True(outline.Count > 2);
            Assert.All(outline, p => Assert.Equal(0.01, small.Center.DistanceTo(p), 9));
        }

        [Fact]
        public void Vector3MovesTowardsTargetAsSimulationSteps()
        {
            var head = new Vector3(1, 2, 3);
            var target = new Vector3(4, 6, 3);

            Vector3 direction = head.DirectionTo(target);
            Vector3 moved = head + direction * 2.5;

            // Head to target is (3,4,0), length 5, so the unit direction is (0.6,0.8,0), and
            // moving 2.5 along it lands 2.5 from the head.
            Assert.Equal(new Vector3(0.6, 0.8, 0), direction);
            Assert.Equal(1, direction.Length(), 9);
            Assert.Equal(2.5, head.DistanceTo(moved), 9);
            Assert.Equal(new Vector3(3, 4, 3), target - new Vector3(1, 2, 0));
            // Differs from head only in z, so equality must compare all three components.
            Assert.NotEqual(new Vector3(1, 2, 4), head);
            Assert.Equal(5, new Vector3(0, 0, 10).DistanceTo(new Vector3(0, 0, 5)), 9);
        }
    }
}
