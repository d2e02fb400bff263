using com.ibm.team.repository;

namespace com.ibm.team.foundation.dtos
{
	/// <summary>
	/// Rewraps a TeamRepositoryException as this type, copying its message, request URI, status
	/// code, remote stack trace and type, and inner exception.
	/// </summary>
	public class VersionedContentDeletedException : TeamRepositoryException
	{
		public VersionedContentDeletedException(TeamRepositoryException tre) :
            base(tre.Message, tre.RequestURI, tre.StatusCode, tre.RemoteStackTrace, tre.RemoteExceptionType, tre.InnerException, null) // there is no response so pass null
		{ }

    }

}
