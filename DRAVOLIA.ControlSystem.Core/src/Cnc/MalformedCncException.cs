/*
 * Signals a cnc program that could not be processed; the discretizer wraps per-command failures in
 * it.
 */
using System;

namespace DRAVOLIA.ControlSystem.Core.Cnc {

	public class MalformedCncException : Exception {

		public MalformedCncException() { }
		public MalformedCncException(string message) : base(message) { }
		public MalformedCncException(string message, Exception innerException) : base(message, innerException) { }
	}
}
