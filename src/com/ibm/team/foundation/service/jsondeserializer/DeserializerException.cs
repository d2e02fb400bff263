using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.service.resources;
using System;

namespace com.ibm.team.foundation.service.jsondeserializer
{
    /// <summary>
    /// An exception that is thrown when deserializing JSON.
    /// </summary>
    [System.Serializable]
    public class DeserializerException : CoreException
    {
        private readonly String jsonString;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="jsonString">The JSON string</param>
        /// <param name="innerException">The inner exception, if any</param>
        public DeserializerException(String message, String jsonString, Exception innerException)
            : base(new Status(Severity.ERROR, message), innerException)
        {
            this.jsonString = jsonString;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="jsonString">The JSON string</param>
        public DeserializerException(String message, String jsonString)
            : this(message, jsonString, null)
        {
        }

        /// <summary>
        /// The JSON string
        /// </summary>
        public String JsonString
        {
            get { return this.jsonString; }
        }

        /// <summary>
        /// The advised automated actions that may be taken to fix this exception or fix the issue(s) that caused this exception.
        /// </summary>
        public override ExceptionDetail[] Details
        {
            get
            {
                // The JSON is exposed as a detail section only when it is non-empty; otherwise
                // Details is null rather than an empty array.
                if (!String.IsNullOrEmpty(this.jsonString))
                {
                    return new ExceptionDetail[]{ new ExceptionDetail( ServiceInterfaceProxyResources.DeserializerException_section_json, 
                                                                       this.jsonString)};
                }
                return null;
            }
        }
    }
}
