using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// The users of the repository: the one of the current session, or those matching a name or
    /// user id.
    /// </summary>
    [RestServiceName("com.ibm.team.repository.service.rest.IContributorRestService")]
    public interface IContributorRestService : ITeamModelledRestService
    {
        Contributor getCurrentContributor(IProgressMonitor monitor);

        Contributor[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
    }
}
