/*
 * Base for formattable types: subclasses implement ToString(format), plain ToString passes "G",
 * and a provider's custom formatter takes over when one is offered.
 */
using System;

namespace DRAVOLIA.Util {
	public abstract class FormattableBase : IFormattable {
		protected const string GLOBAL_FORMAT = "G";

		public abstract string ToString( string format );

		public sealed override string ToString() {
			return ToString( GLOBAL_FORMAT );
		}

		public string ToString( string format, IFormatProvider formatProvider ) {
			if ( formatProvider != null ) {
				// The provider is queried with this object's runtime type; without an
				// ICustomFormatter the call falls back to ToString(format).
				var formatter = formatProvider.GetFormat( GetType() ) as ICustomFormatter;
				if ( formatter != null )
					return formatter.Format( format, this, formatProvider );
			}
			return ToString( format );
		}

		protected bool IsGlobal( string format ) {
			return string.IsNullOrEmpty( format ) || format == GLOBAL_FORMAT;
		}
	}
}
