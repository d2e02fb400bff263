using System;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// An exception that carries a Status (severity and message); subclasses add detail sections.
    /// </summary>
    [System.Serializable]
    public class CoreException : Exception
    {
        public CoreException(Status status, Exception innerException)
            : base(status != null ? status.Message : null, innerException)
        {
            Status = status;
        }

        public Status Status { get; private set; }

        /// <summary>
        /// Extra sections for error details; none by default.
        /// </summary>
        public virtual ExceptionDetail[] Details
        {
            get { return new ExceptionDetail[0]; }
        }
    }
}
