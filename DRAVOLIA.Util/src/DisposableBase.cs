/*
 * Base for disposable types: subclasses override Dispose(bool), which Dispose calls with true and
 * the finalizer calls with false; the finalizer is suppressed once Dispose completes.
 */
using System;

using JetBrains.Annotations;

namespace DRAVOLIA.Util {
	public abstract class DisposableBase : IDisposable {
		protected bool disposed = false;

		public void Dispose() {
			if( disposed )
				return;
			Dispose( true );
			disposed = true;
			GC.SuppressFinalize( this );
		}

		protected void DisposeObject<T>([CanBeNull] ref T attr) where T : IDisposable {
			(attr as IDisposable)?.Dispose();
			// Clearing the field makes repeated DisposeObject calls on it do nothing.
			attr = default(T);
		}

		protected void DisposeObject([CanBeNull] IDisposable disposable) {
			if( disposable == null )
				return;
			disposable.Dispose();
		}

		protected virtual void Dispose( bool disposing ) {}

		~DisposableBase() {
			Dispose( false );
		}
	}
}
