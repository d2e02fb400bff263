/*
 * Declares the client side of the repository's work item REST service; callers obtain an
 * implementation per repository from RepositoryRestServiceProxy's service interface manager, as
 * QueryClient does. Each call takes a parameter wrapper whose public fields carry the request
 * values, plus a progress monitor. getTime, getLinkTypes and the two feature flags take only the
 * monitor.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The work item service: work items (read, save, bulk change), their presentations, the values
    /// their attributes may take, the project area's iterations, attributes, link types,
    /// categories and members, and the results of saved queries. getX is a GET of
    /// service/[name]/X with the parameters as query, postX a POST with them as form body.
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.rest.IWorkItemRestService")]
    public interface IWorkItemRestService : ITeamModelledRestService
    {
        WorkItemDTO getWorkItemDTO2(ParmsGetWorkItem2 parms, IProgressMonitor monitor);

        OperationReportDTO postWorkItem2(ParmsPostWorkItem2 parms, IProgressMonitor monitor);

        /// <summary>
        /// Sends the same attribute values for every id in itemIds in one call; the reply is an
        /// array of reports rather than a single one.
        /// </summary>
        OperationReportDTO[] postBulkChangeWorkItems(ParmsBulkUpdate parms, IProgressMonitor monitor);

        EditorPresentationDTO getEditorPresentation(ParmsGetEditorPresentation parms, IProgressMonitor monitor);

        QuickInformationDTO[] getQuickInformationPresentation(ParmsGetQuickInfoPresentation parms, IProgressMonitor monitor);

        WorkItemEditableProperties getWorkItemEditableProperties(ParmsGetAllValues parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes the same ParmsGetAllValues as getWorkItemEditableProperties but posts it,
        /// returning the offered values as UIItemSetDTOs that each hold one attribute's items.
        /// </summary>
        UIItemSetDTO[] postGetAllValues(ParmsGetAllValues parms, IProgressMonitor monitor);

        UIItemDTO[] getValues(ParmsGetValues parms, IProgressMonitor monitor);

        UIItemDTO[] getEnumerationValues(ParmsGetEnumerationValues parms, IProgressMonitor monitor);

        /// <summary>
        /// States and types are asked for with the same ParmsApprovals, so both are read per
        /// project area.
        /// </summary>
        UIItemDTO[] getApprovalStates(ParmsApprovals parms, IProgressMonitor monitor);

        UIItemDTO[] getApprovalTypes(ParmsApprovals parms, IProgressMonitor monitor);

        /// <summary>
        /// startIndex and count are nullable, so a caller may leave the page bounds unset and send
        /// only nameFilter.
        /// </summary>
        ContributorDTO[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

        ContributorDTO[] getTeamMembers(ParmsGetTeamMembers parms, IProgressMonitor monitor);

        string getTime(IProgressMonitor monitor);

        UIItemDTO[] getIterations(ParmsGetIterations parms, IProgressMonitor monitor);

        AttributeDTO[] getAttributes(ParmsGetAttributes parms, IProgressMonitor monitor);

        LinkTypeDTO[] getLinkTypes(IProgressMonitor monitor);

        LinkTypeDTO[] getLinkTypesForProject(ParmsGetLinkTypes parms, IProgressMonitor monitor);

        WikiDTO postWikiSource(ParamsPostWikiSource parms, IProgressMonitor monitor);

        bool getIsAutoLinkArchivingEnabled(IProgressMonitor monitor);

        bool getIsExtendedRichTextEnabled(IProgressMonitor monitor);

        ConfigurationElementDTO getConfigurationUriForWorkItemByLinkType(ParamsGetPLEConfig parms, IProgressMonitor monitor);

        WorkItemCategoryDTO[] getWorkItemCategories(ParmsGetWorkItemCategories parms, IProgressMonitor monitor);

        /// <summary>
        /// QueryClient.PostGetResultSetByQueryItemId sets queryItemId, startIndex and maxResults on
        /// the parameters and passes its monitor straight through.
        /// </summary>
        ResultSetDTO postGetResultSetByQueryItemId(ParmsGetResultSetByQueryItemId parms, IProgressMonitor monitor);
    }
}
