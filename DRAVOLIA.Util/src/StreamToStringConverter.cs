/*
 * Reads a whole stream into a string, using Encoding.Default unless told otherwise; disposing the
 * reader also closes the stream.
 */
using System.IO;
using System.Text;

namespace DRAVOLIA.Util {
	public class StreamToStringConverter {
		public string ConvertToString(Stream stream) => ConvertToString(stream, Encoding.Default);
		public string ConvertToString(Stream stream, Encoding encoding) {
			using ( StreamReader sr = new StreamReader( stream, encoding ) ) {
				return sr.ReadToEnd();
			}
		}
	}
}
