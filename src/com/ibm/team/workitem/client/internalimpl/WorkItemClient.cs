/*
 * Turns work item requests into parameter objects, sends them to the REST services of a team
 * repository and returns the DTOs those services reply with. Most public methods do the same three
 * steps: resolve a service proxy for the repository, fill one Parms object and make one service
 * call. The repository comes either from an argument or from a project area working copy's Parent.
 * A few methods build on the others: ResolveWorkItems chains GetWorkItem,
 * GetWorkItemEditableProperties, GetValues and SaveWorkItem for each item, and BulkEditWorkItems
 * builds a progress message before one bulk post. The class has no instance fields, so the shared
 * instance behind DefaultInstance carries no state between calls.
 */
namespace com.ibm.team.workitem.client.internalimpl
{
    using System.Collections.Generic;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.process.common;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.service;
    using com.ibm.team.repository.service.rest.internalimpl;
    using com.ibm.team.workitem.client.resources;
    using com.ibm.team.workitem.common.workflow;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.rest;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.workitem.valueset.rest.dto;

    /// <summary>RTC Work Item client implementation</summary>
    public class WorkItemClient : IWorkItemClient
    {

        /// <summary>Singleton instance</summary>
        private static readonly WorkItemClient instance;

        /// <summary>
        /// The runtime runs this static constructor once, before DefaultInstance is first read, so
        /// every caller of DefaultInstance gets the same object.
        /// </summary>
        static WorkItemClient()
        {
            instance = new WorkItemClient();
        }

        /// <summary>
        /// Hands out the shared instance. No constructor is declared, so the compiler's public
        /// default constructor still lets callers create further instances.
        /// </summary>
        public static WorkItemClient DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Looks up the repository's service interface manager on every call, with nothing cached
        /// here, and asks it for the work item REST interface that most methods below use.
        /// </summary>
        private static IWorkItemRestService GetService(ITeamRepository repository)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetWorkItemRestServiceInterface<IWorkItemRestService>();
}

/// <summary>
/// Does the same manager lookup as GetService but returns the CALM foundation REST interface, and
/// unlike the other helpers it is public.
/// </summary>
public static com.ibm.team.repository.service.rest.ICALMFoundationRestService GetCALMService(ITeamRepository repository)
{
    return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetCALMRestServiceInterface<com.ibm.team.repository.service.rest.ICALMFoundationRestService>();
}

/// <summary>
/// Resolves a modeled REST interface instead of the plain work item one; GetWorkItemTimeLines uses
/// it.
/// </summary>
private static com.ibm.team.workitem.rest.ITptRestService GetITptService(ITeamRepository repository)
{
    return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<com.ibm.team.workitem.rest.ITptRestService>();
}

/// <summary>
/// Resolves the modeled value-set interface that both getValueSet overloads call.
/// </summary>
private static IValueSetRestService GetValueSetService(ITeamRepository repository)
{
    return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IValueSetRestService>();
}

/// <summary>
/// Identifies the request by project area and type id and sets no item id, so the server answers
/// from the type alone. A null project area throws ArgumentException with the resource message
/// before Parent is dereferenced; the same guard recurs in the project-area methods below.
/// </summary>
public WorkItemDTO GetNewWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetWorkItem2();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;

    return service.getWorkItemDTO2(parms, monitor);
}

/// <summary>
/// Looks the work item up by its item id. The four nullable include flags are copied into the
/// request unchanged, so a null flag reaches the service as null.
/// </summary>
public WorkItemDTO GetWorkItem(string workItem_ItemId, ITeamRepository repository, bool? includeAttributes, bool? includeLinks, bool? includeApprovals, bool? includeHistory, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetWorkItem2();
    parms.itemId = workItem_ItemId;

    parms.includeAttributes = includeAttributes;
    parms.includeLinks = includeLinks;
    parms.includeApprovals = includeApprovals;
    parms.includeHistory = includeHistory;

    return service.getWorkItemDTO2(parms, monitor);
}

/// <summary>
/// Fixes the content of the reply: attributes, links and approvals are switched off and history is
/// switched on. Only the link history flag comes from the caller.
/// </summary>
public WorkItemDTO GetWorkItemHistory(string workItem_ItemId, ITeamRepository repository, bool? includeLinkHistory, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetWorkItem2();
    parms.itemId = workItem_ItemId;

    // exclude attributes, links, and approvals
    parms.includeAttributes = false;
    parms.includeLinks = false;
    parms.includeApprovals = false;
    // include history
    parms.includeHistory = true;
    // pass in our includeLinkHistory value to control the containment of link history information
    // within the returned work item history information
    parms.includeLinkHistory = includeLinkHistory;

    return service.getWorkItemDTO2(parms, monitor);
}

/// <summary>
/// Builds the same request as GetWorkItem except that the key goes into parms.id rather than
/// parms.itemId.
/// </summary>
public WorkItemDTO GetWorkItemById(string workItemId, ITeamRepository repository, bool? includeAttributes, bool? includeLinks, bool? includeApprovals, bool? includeHistory, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetWorkItem2();
    parms.id = workItemId;

    parms.includeAttributes = includeAttributes;
    parms.includeLinks = includeLinks;
    parms.includeApprovals = includeApprovals;
    parms.includeHistory = includeHistory;

    return service.getWorkItemDTO2(parms, monitor);
}

/// <summary>
/// Asks for the editor presentation of an existing item, identified only by its item id.
/// </summary>
public EditorPresentationDTO GetEditorPresentation(string itemId, ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetEditorPresentation();
    parms.itemId = itemId;

    return service.getEditorPresentation(parms, monitor);
}

/// <summary>
/// Asks for the editor presentation by project area and type id, with no item id in the request.
/// </summary>
public EditorPresentationDTO GetEditorPresentation(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetEditorPresentation();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;

    return service.getEditorPresentation(parms, monitor);
}

/// <summary>
/// Passes a caller-built parameter object straight through, for requests the other two overloads
/// cannot express.
/// </summary>
public EditorPresentationDTO GetEditorPresentation(ParmsGetEditorPresentation parms, ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);

    return service.getEditorPresentation(parms, monitor);
}

/// <summary>
/// Asks for the quick information presentation of one configuration id within the project area.
/// </summary>
public QuickInformationDTO[] GetQuickInformationPresentation(string configurationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetQuickInfoPresentation();
    parms.configurationId = configurationId;
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getQuickInformationPresentation(parms, monitor);
}

/// <summary>
/// Asks for the editable properties of an existing item, limited to the given attribute ids.
/// includeArchived is always false, so archived values are never requested.
/// </summary>
public WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, ITeamRepository repository, string[] ids, string typeId, bool? ignoreDependencies, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetAllValues();
    parms.itemId = itemId;
    parms.ids = ids;
    parms.typeId = typeId;
    parms.ignoreDependencies = ignoreDependencies;
    parms.includeArchived = false;

    return service.getWorkItemEditableProperties(parms, monitor);
}

/// <summary>
/// Adds workflow action and resolution ids to the request so the server can compute the properties
/// in that transition's context. projectArea is dereferenced straight away, so it must not be null.
/// </summary>
public WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, ProjectAreaWorkingCopy projectArea, string[] ids, string workflowActionId, string resolutionId, bool? ignoreScriptBasedAttributeAdvisors, IProgressMonitor monitor)
{
    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetAllValues();
    parms.itemId = itemId;
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.ids = ids;
    parms.workflowActionId = workflowActionId;
    parms.resolutionId = resolutionId;
    parms.ignoreScriptBasedAttributeAdvisors = ignoreScriptBasedAttributeAdvisors;
    parms.includeArchived = false;

    return service.getWorkItemEditableProperties(parms, monitor);
}

/// <summary>
/// Marks the request as a new work item with the string "true" and sends no item id, so the type id
/// and project area define the context.
/// </summary>
public WorkItemEditableProperties GetWorkItemEditableProperties(ProjectAreaWorkingCopy projectArea, string[] ids, string typeId, bool? ignoreDependencies, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetAllValues();
    parms.newWorkItem = "true";
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.ids = ids;
    parms.typeId = typeId;
    parms.ignoreDependencies = ignoreDependencies;
    parms.includeArchived = false;

    return service.getWorkItemEditableProperties(parms, monitor);
}

/// <summary>
/// Posts the request through postGetAllValues instead of a get call. This overload leaves
/// includeArchived unset.
/// </summary>
public UIItemSetDTO[] GetAllValues(string itemId, ITeamRepository repository, string[] ids, bool? ignoreDependencies, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
    parms.itemId = itemId;
    parms.ids = ids;
    parms.ignoreDependencies = ignoreDependencies;

    return service.postGetAllValues(parms, monitor);
}

/// <summary>
/// Builds the same new-item request as the editable-properties overload, with archived values
/// excluded.
/// </summary>
public UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] ids, bool? ignoreDependencies, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
    parms.newWorkItem = "true";
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;
    parms.ids = ids;
    parms.ignoreDependencies = ignoreDependencies;
    parms.includeArchived = false;

    return service.postGetAllValues(parms, monitor);
}

/// <summary>
/// Matches the previous overload except that the caller's showArchived value, possibly null,
/// decides includeArchived.
/// </summary>
public UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] ids, bool? ignoreDependencies, bool? showArchived, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
    parms.newWorkItem = "true";
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;
    parms.ids = ids;
    parms.ignoreDependencies = ignoreDependencies;
    parms.includeArchived = showArchived;

    return service.postGetAllValues(parms, monitor);
}

/// <summary>
/// Asks for the values of one attribute on an existing item, passing category, interval, status and
/// action as context. ResolveWorkItems calls this with "internalResolution" and the chosen action
/// id.
/// </summary>
public UIItemDTO[] GetValues(string itemId, ITeamRepository repository, string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetValues();
    parms.itemId = itemId;
    parms.attributeName = attributeName;
    parms.categoryItemId = categoryItemId;
    parms.intervalItemId = intervalItemId;
    parms.status = status;
    parms.actionId = actionId;

    return service.getValues(parms, monitor);
}

/// <summary>
/// Asks for attribute values without an item, scoped by project area and type, with the same
/// context fields as the item-based overload.
/// </summary>
public UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetValues();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;
    parms.attributeName = attributeName;
    parms.categoryItemId = categoryItemId;
    parms.intervalItemId = intervalItemId;
    parms.status = status;
    parms.actionId = actionId;

    return service.getValues(parms, monitor);
}

/// <summary>
/// Sends caller-supplied identifier and value arrays as context instead of the named category,
/// interval, status and action fields, with archived values excluded.
/// </summary>
public UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetValues();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;
    parms.attributeName = attributeName;
    parms.attributeIdentifiers = attributeIdentifiers;
    parms.attributeValues = attributeValues;
    parms.includeArchived = false;

    return service.getValues(parms, monitor);
}

/// <summary>
/// Asks for the members of one enumeration as defined in the given project area.
/// </summary>
public UIItemDTO[] GetEnumerationValues(string enumerationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetEnumerationValues();
    parms.enumerationId = enumerationId;
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getEnumerationValues(parms, monitor);
}

/// <summary>
/// projectArea is dereferenced without a guard, so a null argument throws NullReferenceException
/// rather than ArgumentException.
/// </summary>
public UIItemDTO[] GetApprovalStates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    var service = GetService(projectArea.Parent);

    var parms = new ParmsApprovals();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getApprovalStates(parms, monitor);
}

/// <summary>
/// Builds the same request as GetApprovalStates but calls the approval types endpoint.
/// </summary>
public UIItemDTO[] GetApprovalTypes(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    var service = GetService(projectArea.Parent);

    var parms = new ParmsApprovals();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getApprovalTypes(parms, monitor);
}

/// <summary>
/// Passes null for the additional save parameters, so the full overload leaves that field unset.
/// </summary>
public OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor)
{
    return SaveWorkItem(itemId, stateId, repository, attributeIdentifiers, attributeValues, null, updateApprovals, updateLinks, action, monitor);
}

/// <summary>
/// Posts changes to an existing item; sanitizeHTML is always true. The state id and action are sent
/// as given, and null arrays are forwarded unchanged.
/// </summary>
public OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsPostWorkItem2();
    parms.itemId = itemId;
    parms.stateId = stateId;
    parms.attributeIdentifiers = attributeIdentifiers;
    parms.attributeValues = attributeValues;
    parms.updateApprovals = updateApprovals;
    parms.updateLinks = updateLinks;
    parms.sanitizeHTML = true;
    parms.action = action;

    // Sets additionalSaveParameters only when the array has at least one entry, so null and an
    // empty array give the same request.
    if (null != additionalSaveParams && 0 < additionalSaveParams.Length)
    {
        parms.additionalSaveParameters = additionalSaveParams;
    }

    return service.postWorkItem2(parms, monitor);
}

/// <summary>
/// Passes null for the additional save parameters to the full project-area overload.
/// </summary>
public OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor)
{
    return SaveWorkItem(projectArea, typeId, itemId, attributeIdentifiers, attributeValues, null, updateApprovals, updateLinks, action, monitor);
}

/// <summary>
/// Copies both arrays into lists so a type can be forced into them. new List&lt;string&gt;(null)
/// throws ArgumentNullException, so neither array may be null, and the arrays must be index-aligned
/// because a value is written at the identifier's index.
/// </summary>
public OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsPostWorkItem2();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.itemId = itemId;
    List<string> nonNullAttributeIdentifiers = new List<string>(attributeIdentifiers);
    List<string> nonNullAttributeValues = new List<string>(attributeValues);
    // With typeId "defect", identifiers ["summary","workItemType"] and values ["x","task"], the
    // values become ["x","defect"]. With identifiers ["summary"], the lists grow to
    // ["summary","workItemType"] and ["x","defect"]. With empty identifiers the type id is never
    // sent.
    if (typeId != null && nonNullAttributeIdentifiers.Count > 0)
    {
        bool typeExists = false;
        foreach (string identifier in nonNullAttributeIdentifiers)
        {
            if (identifier.Equals("workItemType"))
            {
                // IndexOf returns the first match, which is the current entry because the loop
                // stops there; a later duplicate "workItemType" entry keeps its value.
                int index = nonNullAttributeIdentifiers.IndexOf(identifier);
                nonNullAttributeValues[index] = typeId;
                typeExists = true;
                break;
            }
        }
        // Appends to both lists together so each identifier keeps its value at the same index.
        if (!typeExists)
        {
            nonNullAttributeIdentifiers.Add("workItemType");
            nonNullAttributeValues.Add(typeId);
        }
    }
    parms.attributeIdentifiers = nonNullAttributeIdentifiers.ToArray();
    parms.attributeValues = nonNullAttributeValues.ToArray();
    parms.updateApprovals = updateApprovals;
    parms.updateLinks = updateLinks;
    parms.sanitizeHTML = true;
    parms.action = action;

    if (null != additionalSaveParams && 0 < additionalSaveParams.Length)
    {
        parms.additionalSaveParameters = additionalSaveParams;
    }

    return service.postWorkItem2(parms, monitor);
}

/// <summary>
/// Builds a progress message from the attribute ids and sends every item, attribute and value in
/// one bulk request. Null or empty attribute ids leave the message empty.
/// </summary>
public OperationReportDTO[] BulkEditWorkItems(string[] itemIds, string[] attributeIds, string[] attributeValues, ITeamRepository repository, IProgressMonitor monitor)
{
    string message = string.Empty;

    if (null != attributeIds && 0 < attributeIds.Length)
    {
        // One id gives CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION formatted with that id. For
        // ["a","b","c"], attributes is ID_NAME(a)+ID_NAME(b)+LAST_ID_NAME(c), and the message uses
        // CHANGE_MULTIPLE_WORK_ITEM_ATTRIBUTES.
        if (1 == attributeIds.Length)
        {
            message = string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION, attributeIds[0]);
        }
        else
        {
            var attributes = string.Empty;
            for (int i = 0; i < attributeIds.Length; i++)
            {
                if (i < attributeIds.Length - 1)
                {
                    attributes += string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.ID_NAME, attributeIds[i]);
                }
                else
                {
                    attributes += string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.LAST_ID_NAME, attributeIds[i]);
                }
                // The message is rebuilt on every pass, so only the value from the last pass,
                // which holds all the ids, is kept.
                message = string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.CHANGE_MULTIPLE_WORK_ITEM_ATTRIBUTES, attributes);
            }
        }
    }

    // The returned monitor replaces the argument and is the one passed to the service. The finally
    // block completes it even when the call throws.
    monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);

    try
    {
        var service = GetService(repository);

        var parms = new ParmsBulkUpdate();
        parms.itemIds = itemIds;
        parms.attributeIdentifiers = attributeIds;
        parms.attributeValues = attributeValues;

        return service.postBulkChangeWorkItems(parms, monitor);
    }
    finally
    {
        ProgressMonitorUtil.Done(monitor);
    }
}

/// <summary>
/// Passes paging values (start index and count) and a name filter through unchanged; any of them
/// may be null.
/// </summary>
public ContributorDTO[] GetContributors(int? startIndex, string nameFilter, int? count, ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetContributors();
    parms.startIndex = startIndex;
    parms.nameFilter = nameFilter;
    parms.count = count;

    return service.getContributors(parms, monitor);
}

public ContributorDTO[] GetTeamMembers(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetTeamMembers();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getTeamMembers(parms, monitor);
}

/// <summary>
/// Returns the server's time as the service formats it, with no parsing here.
/// </summary>
public string GetTime(ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);
    return service.getTime(monitor);
}

/// <summary>
/// Tries to resolve each listed item and returns one report per item that was saved. Items that
/// have no attributes or are already in closed states get no report, so the result can be shorter
/// than the input; null or empty input returns an empty list without touching the monitor.
/// </summary>
public List<OperationReportDTO> ResolveWorkItems(List<WorkItemSyncDTO> workItemSyncDTOs, ITeamRepository repository, IProgressMonitor monitor)
{
    List<OperationReportDTO> result = new List<OperationReportDTO>();

    if (null != workItemSyncDTOs && 0 < workItemSyncDTOs.Count)
    {
        // Reserves four units per item: fetch, action lookup, resolution lookup and save. Three
        // items give 12 units. A skipped item uses only its first unit, so the total may not be
        // reached.
        int totalWork = workItemSyncDTOs.Count * 4;
        monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.workitem.client.resources.WorkItemClientResources.ResolvingWorkItems, totalWork);

        try
        {
            foreach (WorkItemSyncDTO workItemSyncDTO in workItemSyncDTOs)
            {
                // Each item starts without an action or resolution of its own.
                string completeValue = null;
                string resolutionValue = null;
                // Cancellation is checked between the server calls, so a cancel takes effect
                // between requests and not during one.
                ProgressMonitorUtil.CheckCancel(monitor);
                // Fetches attributes only, because the loop below needs just the state group.
                WorkItemDTO workItemDTO = GetWorkItem(workItemSyncDTO.WorkItemItemId, repository, true, false, false, false, monitor);
                monitor.Worked(1);
                ProgressMonitorUtil.CheckCancel(monitor);

                if (workItemDTO != null && workItemDTO.Attributes != null && 0 < workItemDTO.Attributes.Length)
                {
                    string state = null;
                    foreach (AttributeEntry entry in workItemDTO.Attributes)
                    {
                        string key = entry.Key;
                        object value = entry.Value;

                        // Reads the stateGroup attribute, whose value must be a UIItemDTO for the
                        // cast to succeed. If the attribute is absent, state stays null, which
                        // does not equal the closed-states text, so the item is processed.
                        if (key.Equals("stateGroup"))
                        {
                            state = ((UIItemDTO)value).Id;
                            break;
                        }
                    }
                    // On strings, != compares values, so this checks the state group id against
                    // the text form of CLOSED_STATES.
                    if (state != WorkFlowInfo.CLOSED_STATES.ToString())
                    {
                        // Asks only for "actionValues" and uses the answer only when exactly one
                        // value set comes back. The action is matched by its label against the
                        // localized Resolve resource text, and completeValue stays null if nothing
                        // matches.
                        WorkItemEditableProperties editableProps = GetWorkItemEditableProperties(workItemDTO.ItemId, repository, new string[] { "actionValues" }, null, null, monitor);
                        if (editableProps != null && editableProps.AllValues != null && 1 == editableProps.AllValues.Length)
                        {
                            foreach (UIItemDTO item in editableProps.AllValues[0].UiItems)
                            {
                                if (item.Label.Equals(com.ibm.team.workitem.client.resources.WorkItemClientResources.Resolve))
                                {
                                    completeValue = item.Id;
                                    break;
                                }
                            }
                        }
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);

                        // Requests resolutions for the chosen action and takes the first one;
                        // resolutionValue stays null when none come back.
                        UIItemDTO[] values = GetValues(workItemDTO.ItemId, repository, "internalResolution", null, null, null, completeValue, monitor);
                        if (values != null && 0 < values.Length)
                        {
                            resolutionValue = values[0].Id;
                        }
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);

                        // Saves with the state id read earlier and the chosen action. "0" is sent
                        // as the resolution when none was found, and completeValue may still be
                        // null.
                        OperationReportDTO opReport = SaveWorkItem(workItemDTO.ItemId, workItemDTO.StateId, repository, new string[] { "internalResolution" }, new string[] { resolutionValue == null ? "0" : resolutionValue }, null, null, completeValue, monitor);
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);
                        result.Add(opReport);
                    }
                }
            }
        }
        finally
        {
            monitor.Done();
        }
    }
    return result;
}

/// <summary>
/// Asks for the iterations of the project area and returns the service's array unchanged.
/// </summary>
public UIItemDTO[] getIterations(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    IWorkItemRestService service = GetService(projectArea.Parent);

    ParmsGetIterations parms = new ParmsGetIterations();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    UIItemDTO[] dtos = service.getIterations(parms, monitor);

    return dtos;
}

/// <summary>
/// Asks for the project area's attributes, narrowed by the filter string that is passed through.
/// </summary>
public AttributeDTO[] GetAttributeTree(ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetAttributes();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.filter = filter;

    return service.getAttributes(parms, monitor);
}

/// <summary>
/// Asks for link types at repository level, with no project scope.
/// </summary>
public LinkTypeDTO[] GetLinkTypes(ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);
    return service.getLinkTypes(monitor);
}

/// <summary>
/// Scopes link types to one project area and requests relative rather than absolute URIs.
/// </summary>
public LinkTypeDTO[] GetLinkTypesForProject(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetLinkTypes();
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.absoluteURIs = false;

    return service.getLinkTypesForProject(parms, monitor);
}

/// <summary>
/// Goes through the modeled service from GetITptService and returns its timecode list, an array of
/// a UIItemDTO type from another namespace.
/// </summary>
public com.ibm.team.tpt.rest.items.UIItemDTO[] GetWorkItemTimeLines(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetITptService(projectArea.Parent);

    var parms = new ParmsGet();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    com.ibm.team.tpt.rest.items.UIItemDTO[] dtos = service.getProjectAreaTimecodeList(parms, monitor);

    return dtos;
}

/// <summary>
/// Posts the wiki source text and returns the WikiDTO the service produces.
/// </summary>
public WikiDTO GetHtmlSourceForWikiSource(string wikiSource, ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParamsPostWikiSource();
    parms.wikiSource = wikiSource;

    return service.postWikiSource(parms, monitor);
}

/// <summary>
/// Sends the attribute identifier and value arrays as context for the value set. An itemId that is
/// null or empty leaves parms.itemId unset, so both cases give the same request.
/// </summary>
public ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, string[] attributeIdentifiers, string[] attributeValues, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetValueSetService(projectArea.Parent);

    var parms = new ParametersGetValueSet();
    parms.attributeId = attributeId;
    if (!string.IsNullOrEmpty(itemId))
    {
        parms.itemId = itemId;
    }
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;
    parms.attributeIdentifiers = attributeIdentifiers;
    parms.attributeValues = attributeValues;

    return service.getValueSet(parms, monitor);
}

/// <summary>
/// Replaces the context arrays with a filter string; the same empty-itemId rule applies.
/// </summary>
public ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetValueSetService(projectArea.Parent);

    var parms = new ParametersGetValueSet();
    parms.attributeId = attributeId;
    if (!string.IsNullOrEmpty(itemId))
    {
        parms.itemId = itemId;
    }
    parms.filter = filter;
    parms.projectAreaItemId = projectArea.DTO.ItemId;
    parms.typeId = typeId;

    return service.getValueSet(parms, monitor);
}

/// <summary>
/// Returns null without a request when both keys are null or empty. When both are given, the item
/// id wins. For ("", "42"), the request uses id 42.
/// </summary>
public WorkItemDTO GetWorkItemAttributes(string workItem_ItemId, string workItemId, ITeamRepository repository, string[] attributeIds, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParmsGetWorkItem2();

    if (string.IsNullOrEmpty(workItem_ItemId) && string.IsNullOrEmpty(workItemId))
        return null;

    if (!string.IsNullOrEmpty(workItem_ItemId))
        parms.itemId = workItem_ItemId;
    else
        parms.id = workItemId;

    // Asks for only the listed attributes, with links, approvals and history off and relative
    // URIs.
    parms.attributes = attributeIds;
    parms.includeAttributes = true;
    parms.includeLinks = false;
    parms.includeApprovals = false;
    parms.includeHistory = false;
    parms.absoluteURIs = false;

    return service.getWorkItemDTO2(parms, monitor);
}

/// <summary>
/// Returns the server's flag for automatic link archiving as the service reports it.
/// </summary>
public bool GetIsAutoLinkArchivingEnabled(ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);
    return service.getIsAutoLinkArchivingEnabled(monitor);
}

/// <summary>
/// Takes the service from the repository argument and only the id from projectArea, which is
/// dereferenced without a null check. The method returns only the Url of the returned element, so a
/// null reply throws NullReferenceException.
/// </summary>
public string GetGlobalConfigurationStringForWorkItemByLinkType(ITeamRepository repository, ProjectAreaWorkingCopy projectArea, string workItemItemId, string workItemLinkTypeId, IProgressMonitor monitor)
{
    var service = GetService(repository);

    var parms = new ParamsGetPLEConfig();
    parms.itemHandle = workItemItemId;
    parms.linkTypeId = workItemLinkTypeId;
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    var configurationElementDTO = service.getConfigurationUriForWorkItemByLinkType(parms, monitor);
    return configurationElementDTO.Url;
}

/// <summary>
/// Asks for the work item categories of the project area.
/// </summary>
public WorkItemCategoryDTO[] getWorkItemCategories(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
{
    if (projectArea == null)
    {
        throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
    }

    var service = GetService(projectArea.Parent);

    var parms = new ParmsGetWorkItemCategories();
    parms.projectAreaItemId = projectArea.DTO.ItemId;

    return service.getWorkItemCategories(parms, monitor);
}

/// <summary>
/// Returns the server's flag for extended rich text as the service reports it.
/// </summary>
public bool GetIsExtendedRichTextEnabled(ITeamRepository repository, IProgressMonitor monitor)
{
    var service = GetService(repository);
    return service.getIsExtendedRichTextEnabled(monitor);
}
}
}
