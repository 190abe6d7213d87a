using System;
using DRAVOLIA.Geometry;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Util;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
	[Serializable]
	internal class CncParseException : Exception {
		private readonly string innerMessage;

		public string FileName { get; set; }

		public long LineNumber { get; set; } = -1;

		public CncParseException(string message = null, Exception ex = null) : base(message, ex) {
			innerMessage = message;
		}

		/// <summary>
		/// Built on every read from FileName and LineNumber; LineNumber counts from 0 and is -1 when
		/// it is not known, the message counts lines from 1.
		/// </summary>
		public override string Message {
			get {
				string file = FileName ?? "[Unknown]";
				string m = string.Format(Messages.ParseException, file, LineNumber + 1);
				if (innerMessage != null) m += " " + Resources.Cause + ": " + innerMessage;
				return m;
			}
		}
	}
}
