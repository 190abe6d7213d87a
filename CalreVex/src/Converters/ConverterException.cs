/*
 * Exception raised by the Intel HEX converters for records they reject; the protected constructor
 * lets it be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CalreVex.Converters
{
    [Serializable]
    public class ConverterException : Exception
    {
        public ConverterException() { }
        public ConverterException(string message) : base(message) { }
        public ConverterException(string message, Exception inner) : base(message, inner) { }
        protected ConverterException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
