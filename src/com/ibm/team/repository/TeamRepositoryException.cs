using System;
using System.Collections.Generic;
using System.Net;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.json;

namespace com.ibm.team.repository
{
    /// <summary>
    /// A failure reported by, or while talking to, a repository: the request address, the HTTP
    /// status, and what the server sent about the error (remote type and trace, advice, version
    /// mismatch, error data). Marked serializable, as are the exceptions derived from it: Mono
    /// lets only serializable exceptions out of the typed service proxies (RealProxy).
    /// </summary>
    [System.Serializable]
    public class TeamRepositoryException : Exception
    {
        public TeamRepositoryException(String message)
            : this(message, null)
        {
        }

        public TeamRepositoryException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public TeamRepositoryException(String message, String requestURI, int? statusCode, String remoteStackTrace,
            String remoteExceptionType, Exception innerException, WebResponse errorResponse)
            : base(message, innerException)
        {
            RequestURI = requestURI;
            StatusCode = statusCode;
            RemoteStackTrace = remoteStackTrace;
            RemoteExceptionType = remoteExceptionType;
            ErrorResponse = errorResponse;
        }

        public String RequestURI { get; set; }

        public int? StatusCode { get; set; }

        public String RemoteStackTrace { get; set; }

        public String RemoteExceptionType { get; set; }

        /// <summary>
        /// The response the error came with, kept so an authentication challenge can be read.
        /// </summary>
        public WebResponse ErrorResponse { get; set; }

        public String RemoteRepositoryUri { get; set; }

        /// <summary>
        /// The stack of the thread that caught the error, before it was rethrown to the caller.
        /// </summary>
        public String OriginalStackTrace { get; set; }

        public OperationData[] ProcessAdvise { get; set; }

        public ClientServerVersionMismatchData VersionMismatchData { get; set; }

        public JSONObject ErrorData { get; set; }

        public JSONObject ErrorStatusData { get; set; }

        /// <summary>
        /// The remote exception's trace under its type name, when the server sent one.
        /// </summary>
        public virtual ExceptionDetail[] Details
        {
            get
            {
                List<ExceptionDetail> list = new List<ExceptionDetail>();
                if (!String.IsNullOrEmpty(RemoteStackTrace))
                {
                    list.Add(new ExceptionDetail(RemoteExceptionType ?? String.Empty, RemoteStackTrace));
                }
                return list.ToArray();
            }
        }
    }
}
