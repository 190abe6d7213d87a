/*
 * Fluent integer loops: To picks a direction from the bounds, UpTo and DownTo force one, Including
 * makes the end bound inclusive, and Do runs the action for each index.
 */
using System;

namespace DRAVOLIA.Util {
	public static class LoopUtil {
		public static BasicLoop To(this int from, int to) {
			return BasicLoop.To( from, to );
		}
		public static BasicLoop UpTo( this int from, int to ) {
			return BasicLoop.UpTo( from, to );
		}
		public static BasicLoop DownTo( this int from, int to ) {
			return BasicLoop.DownTo( from, to );
		}

		public class BasicLoop {
			private readonly int from;
			private readonly int to;
			private Func<int, int> loopIndex;
			private Func<int, bool> comparer;

			protected BasicLoop( int from, int to ) {
				this.from = from;
				this.to = to;
			}

			public static BasicLoop To( int from, int to ) {
				var l = new BasicLoop( from, to );
				// Equal bounds count up, so 3.To(3) runs nothing and 3.To(3).Including() runs
				// once, with 3.
				if ( from <= to ) {
					l.Up();
				}
				else {
					l.Down();
				}
				return l;
			}

			public static BasicLoop UpTo( int from, int to ) {
				var l = new BasicLoop( from, to );
				l.Up();
				return l;
			}

			public static BasicLoop DownTo( int from, int to ) {
				var l = new BasicLoop( from, to );
				l.Down();
				return l;
			}

			/// <summary>
			/// Counting up stops before to, so 1.To(4) visits 1, 2, 3; counting down, 4.To(1)
			/// visits 4, 3, 2.
			/// </summary>
			protected void Up() {
				loopIndex = i => i + 1;
				comparer = i => i < to;
			}
			protected void Down() {
				loopIndex = i => i - 1;
				comparer = i => i > to;
			}

			/// <summary>
			/// Extends the loop's own comparison to 'to', so a loop that counts away from 'to'
			/// still never runs.
			/// </summary>
			public BasicLoop Including() {
				var exclusive = comparer;
				comparer = i => exclusive( i ) || i == to;
				return this;
			}

			public void Do(Action<int> loopAction) {
				// Each index is tested before the action runs, so a loop whose start already fails
				// the test does nothing.
				for(int i = from; comparer(i); i = loopIndex(i)) {
					loopAction(i);
				}
			}
		}
	}
}
