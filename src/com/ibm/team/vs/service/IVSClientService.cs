/*
 * REST service contract for reading project areas, team areas, hierarchies, development lines,
 * iterations and contributors. Each call takes a parameter object and a progress monitor.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.vs.@internal.service.dto;

    /// <summary>
    /// The attribute carries the interface's full name as the service name.
    /// </summary>
    [RestServiceName("com.ibm.team.vs.service.IVSClientService")]
    public interface IVSClientService : ITeamModelledRestService
    {
        /// <summary>
        /// The flags and name filter in ParmsGetAllProjectAreas shape which project areas come
        /// back.
        /// </summary>
        ProjectAreaDTO[] getAllProjectAreas(ParmsGetAllProjectAreas parms, IProgressMonitor monitor);

        ProcessAreaDTO[] getProcessAreasForUser(ParmsGetProcessAreasForUser parms, IProgressMonitor monitor);

        ProjectAreaDTO getProjectAreaByUUID(ParmsUUID projectAreaId, IProgressMonitor monitor);

        /// <summary>
        /// Takes a project area's uuid and returns a single ProcessAreaDTO for its hierarchy.
        /// </summary>
        ProcessAreaDTO getProjectHierarchy(ParmsUUID projectAreaId, IProgressMonitor monitor);

        ProcessAreaDTO getHierarchyForTeamArea(ParmsUUID teamAreaId, IProgressMonitor monitor);

        TeamAreaDTO getTeamAreaByUUID(ParmsUUID teamAreaId, IProgressMonitor monitor);

        DevelopmentLineDTO[] getProjectDevelopmentLines(ParmsGetDevelopmentLines parms, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsGetIterations, with uuid and includeArchived, with getIterations below.
        /// </summary>
        IterationDTO[] getTeamAreaIterations(ParmsGetIterations parms, IProgressMonitor monitor);

        IterationDTO[] getIterations(ParmsGetIterations parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns one ResultSetDTO, paged through the optional page number and page size in
        /// ParmsGetContributors.
        /// </summary>
        ResultSetDTO getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

        CompactRenderingRepresentationDTO[] getCompactRenderingRepresentations(ParamsGetCompactRenderingRepresentrations parms, IProgressMonitor monitor);

        /// <summary>
        /// Accepts project-area and team-area id arrays in a single request.
        /// </summary>
        ProcessAreaDTO[] postGetProcessAreas(ParmsGetProcessAreas parms, IProgressMonitor monitor);
    }
}
