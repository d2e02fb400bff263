using com.ibm.team.apt.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.apt.rest.vsclient
{
    /// <summary>
    /// The planning calls of the client: plan search, a project area's planning configuration and
    /// the work items planned in a plan.
    /// </summary>
    [RestServiceName("com.ibm.team.apt.rest.vsclient.IVSClientPlanRestService")]
    public interface IVSClientPlanRestService : ITeamModelledRestService
    {
        PlanSearchResultDTO getPlanSearchResults(SearchParams parms, IProgressMonitor monitor);

        ProjectConfigurationDTO getProjectConfiguration(GetProjectConfigurationParams parms, IProgressMonitor monitor);

        PlanItemSearchResultDTO getPlanItems(GetPlanItemsParams parms, IProgressMonitor monitor);
    }
}
