/*
 * Runs a periodic task in a timed loop: Run starts only from Idle, Stop (also used by Pause)
 * cancels the token source of a running loop, and Continue restarts from Paused with a new source.
 * Each transition calls the matching task hook, and Empty yields an executor whose public methods
 * all do nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DRAVOLIA.Util.Time {
	public class PeriodicTaskExecutor {
		public enum ExecutionState { Idle, Running, Paused, Stopped }

		protected readonly IPeriodicTask periodicTask;
		protected readonly TimeSpan interval;
		protected readonly TimeSpan initialWait;
		
		public ExecutionState State { get; protected set; } = ExecutionState.Idle;
		protected CancellationTokenSource cancelSource;

		private PeriodicTaskExecutor() {
			this.State = ExecutionState.Stopped;
		}

		public PeriodicTaskExecutor(IPeriodicTask periodicTask, TimeSpan interval, TimeSpan initialWait = default(TimeSpan)) {
			this.periodicTask = periodicTask;
			this.interval = interval;
			this.initialWait = initialWait;
			cancelSource = new CancellationTokenSource();
		}

		public async Task Run() {
			if( periodicTask == null )
				return;
			if (State != ExecutionState.Idle)
				return;

			periodicTask.OnStart();
			await RunInternal(initialWait);
		}

		protected async Task RunInternal( TimeSpan initialWait) {
			State = ExecutionState.Running;

			CancellationToken token = cancelSource.Token;
			// Cancelling the token makes a pending Task.Delay throw, so an awaited Run or Continue
			// can end cancelled rather than returning.
			if ( initialWait > TimeSpan.Zero ) {
				await Task.Delay(initialWait, token);
			}
			while(! token.IsCancellationRequested ) { // Was there a request to cancel?
				periodicTask.Tick();
				// With a zero interval nothing is awaited, so Tick repeats without yielding until
				// Stop comes from Tick or from another thread.
				if ( interval > TimeSpan.Zero ) {
					await Task.Delay(interval, token); // Wait to next execution
				}
			}
		}

		public void Stop() {
			if (State != ExecutionState.Running)
				return;
			cancelSource.Cancel();
			State = ExecutionState.Stopped;
			periodicTask.OnStop();
		}

		public void Cancel() => Stop();

		public void Pause() {
			if( periodicTask == null )
				return;
			Stop();
			State = ExecutionState.Paused;
			periodicTask.OnPause();
		}

		public async Task Continue() {
			if (State != ExecutionState.Paused)
				return;

			// The old source is already cancelled, so its token would end the loop at once.
			cancelSource = new CancellationTokenSource();

			periodicTask.OnContinue();
			await RunInternal(TimeSpan.Zero);
		}

		public static PeriodicTaskExecutor Empty => new PeriodicTaskExecutor();
	}
}
