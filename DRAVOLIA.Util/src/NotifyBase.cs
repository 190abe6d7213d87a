/*
 * Property change notification base: setters call SetProperty, which names the calling property
 * automatically.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRAVOLIA.Util {
	public abstract class NotifyBase : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) {
			// Equality uses object.Equals, so an equal value returns false without assigning or
			// raising the event.
			if ( Equals( storage, value ) )
				return false;

			storage = value;
			OnPropertyChanged( propertyName );
			return true;
		}

		/// <summary>
		/// A null name signals that all properties changed.
		/// </summary>
		protected void OnPropertiesChanged() => OnPropertyChanged( null );

		protected void OnPropertyChanged( [CallerMemberName] string propertyName = null ) {
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}
