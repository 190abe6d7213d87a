/*
 * Wraps an Action as a periodic task whose Tick invokes it; the other hooks do nothing.
 */
using System;

namespace DRAVOLIA.Util.Time {
	public class SimplePeriodicTask : PeriodicTaskBase {
		protected readonly Action tick;

		public SimplePeriodicTask( Action tick ) {
			this.tick = tick;
		}

		public override void Tick() {
			tick();
		}
	}
}
