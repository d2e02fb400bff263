using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.rest;

namespace com.ibm.team.repository.service.internalrest
{
    /// <summary>
    /// The server's licences: the installed ones, those assigned to a user, and ending the
    /// current user's floating leases.
    /// </summary>
    [RestServiceName("com.ibm.team.repository.service.internalrest.ILicenseAdminRestService")]
    public interface ILicenseAdminRestService : ITeamModelledRestService
    {
        LicensesInfo2DTO getLicenseInfo(IProgressMonitor monitor);

        ContributorLicenseTypeDTO[] getAssignedLicenses(ParamUserId parms, IProgressMonitor monitor);

        void postTerminateLeases(IProgressMonitor monitor);
    }
}
