/*
 * Exception type with a message-only constructor and a message-plus-inner constructor, both
 * passing straight to Exception.
 */
using System;

namespace com.ibm.team.filesystem.common
{
    public class FSDaemonConnectionException : Exception
    {
        public FSDaemonConnectionException(String message)
            : base(message)
        {

        }
        public FSDaemonConnectionException(String message, Exception innerException) :
            base(message, innerException)
        {

        }
    }
}
