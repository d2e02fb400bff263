using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service
{
    /// <summary>
    /// Logs a repository connection in and out on the server.
    /// </summary>
    public interface IRepositoryRemoteService
    {
        void Login(ITeamRepository repository, IProgressMonitor monitor);

        void Logout(ITeamRepository repository);
    }

    /// <summary>
    /// Marks the implementation of IRepositoryRemoteService.
    /// </summary>
    public interface SRepositoryRemoteService
    {
    }

    /// <summary>
    /// Marks a service that keeps the HTTP sessions of repository connections.
    /// </summary>
    public interface IRestTransportService
    {
    }

    /// <summary>
    /// Marks the implementation of IRestTransportService.
    /// </summary>
    public interface SRestTransportService
    {
    }
}
