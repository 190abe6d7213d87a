/*
 * Exception for failures on the shared memory link; the constructors forward an optional message
 * and cause to Exception, each single-argument one passing null for the other.
 */
using System;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using TG.Communication;
using TG.Communication.Enums;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    public class ConnectionException : Exception
    {

        public ConnectionException()
        {
        }


        public ConnectionException(string message)
            : this(message, null)
        {
        }

        public ConnectionException(Exception cause)
            : this(null, cause)
        {
        }

        public ConnectionException(string message, Exception cause)
            : base(message, cause)
        {
            
        }

    }

}
