using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;

namespace com.ibm.team.repository.service.rest.admin
{
    /// <summary>
    /// User administration of the repository: a contributor read by its item id.
    /// </summary>
    [RestServiceName("com.ibm.team.repository.service.rest.admin.IAdminRestService")]
    public interface IAdminRestService : ITeamModelledRestService
    {
        ContributorDTO getContributorByUUID(ParmsUUID parms, IProgressMonitor monitor);
    }
}
