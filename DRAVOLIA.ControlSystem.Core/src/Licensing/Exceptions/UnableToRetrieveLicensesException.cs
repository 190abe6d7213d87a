/*
 * Public exception for failing to fetch licenses. Message always returns the resource text, so a
 * message passed to a constructor is not what Message reports.
 */
using System;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Licensing.Exceptions {
	public class UnableToRetrieveLicensesException : Exception {
		public override string Message => Messages.UnableToRetrieveLicensesException;

		public UnableToRetrieveLicensesException() : base() { }
		public UnableToRetrieveLicensesException( string message ) : base( message ) { }
		public UnableToRetrieveLicensesException( Exception cause ) : base( null, cause ) { }
	}
}
