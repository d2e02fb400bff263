/*
 * Signals a JSON serialization failure, such as a data member that is neither a field nor a
 * property.
 */
using System;

namespace com.ibm.team.foundation.service.jsonserializer
{
    [System.Serializable]
    public class SerializerException : Exception
    {
        public SerializerException(string message)
            : base(message)
        {
        }

        public SerializerException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
