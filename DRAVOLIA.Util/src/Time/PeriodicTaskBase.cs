/*
 * Base for periodic tasks: subclasses supply Tick, and the lifecycle hooks default to doing
 * nothing.
 */
namespace DRAVOLIA.Util.Time {
	public abstract class PeriodicTaskBase : IPeriodicTask {
		public abstract void Tick();
		public virtual void OnStart() {}
		public virtual void OnStop() {}
		public virtual void OnPause() {}
		public virtual void OnContinue() {}
	}
}
