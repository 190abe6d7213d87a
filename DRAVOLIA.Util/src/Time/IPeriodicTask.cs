namespace DRAVOLIA.Util.Time {
	/// <summary>
	/// Used for executing on a periodic bases
	/// </summary>
	public interface IPeriodicTask {
		/// <summary>
		/// Called once per interval on the executor's loop.
		/// </summary>
		void Tick();
		void OnStart();
		void OnStop();
		void OnPause();
		void OnContinue();
	}
}
