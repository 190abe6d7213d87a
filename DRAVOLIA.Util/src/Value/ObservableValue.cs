/*
 * Holds one value and raises PropertyChanged for "Value" when the setter changes it; the
 * constructor and SetValueNoNotify assign without notifying, and it converts implicitly to T.
 */
using System.Runtime.CompilerServices;
using DRAVOLIA.Util.Value;

namespace DRAVOLIA.Util.Value {
	public class ObservableValue<T> : NotifyBase, IValueSource<T> {
		private T val;

		public T Value {
			get { return val; }
			set { SetProperty( ref val, value ); }
		}

		public ObservableValue() {}
		public ObservableValue(T value ) {
			val = value;
		}

		public void SetValueNoNotify(T value) {
			val = value;
		}

		public static implicit operator T( ObservableValue<T> obsValue ) {
			return obsValue.Value;
		}
	}
}
