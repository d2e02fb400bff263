using System.Net;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// A failed OSLC request, keeping the response so callers can read its headers (such as
    /// the OAuth challenge); every other detail is the wrapped exception's.
    /// </summary>
    [System.Serializable]
    public class OSLCTeamRepositoryException : TeamRepositoryException
    {
        public readonly WebResponse httpResponse;

        public OSLCTeamRepositoryException(TeamRepositoryException exception, WebResponse httpResponse)
            : base(exception.Message, exception.RequestURI, exception.StatusCode, exception.RemoteStackTrace,
                   exception.RemoteExceptionType, exception, httpResponse)
        {
            this.httpResponse = httpResponse;
            RemoteRepositoryUri = exception.RemoteRepositoryUri;
            ProcessAdvise = exception.ProcessAdvise;
            VersionMismatchData = exception.VersionMismatchData;
            ErrorData = exception.ErrorData;
            ErrorStatusData = exception.ErrorStatusData;
        }
    }
}
