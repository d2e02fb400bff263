/*
 * Thin wrapper that asks RepositoryRestServiceProxy for a repository's server information; the
 * one-argument overload supplies a NullProgressMonitor so callers need not pass one.
 */
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.client.internalimpl
{
    class RepositoryServerStatusClient
    {
        public ServerInformation GetServerInformation(ITeamRepository repository)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, new NullProgressMonitor());
        }

        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, monitor);
        }

    }
}
