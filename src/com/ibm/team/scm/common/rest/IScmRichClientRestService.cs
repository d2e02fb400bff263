/*
 * Declares the remote SCM operations published under the RestServiceName value, which repeats this
 * interface's full name. Apart from getServerInfo, each operation takes one parameter object from
 * this namespace plus an IProgressMonitor, and the parameter object's public fields carry the
 * request arguments. All operations except postDeleteQueryItems return a DTO from
 * com.ibm.team.scm.rich.rest.dto. Several get operations are marked Obsolete and point to a post
 * operation with the same signature. Some other get and post pairs share a signature without
 * either one being marked.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.repository.common.transport;
    using System;

    [RestServiceName("com.ibm.team.scm.common.rest.IScmRichClientRestService")]
    public interface IScmRichClientRestService : ITeamModelledRestService {
        /// <summary>
        /// Returns the same result type as getItemHistory, but its parameter object has component
        /// and versionable fields and no context item.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmItemHistory getAllInRepositoryItemHistory(ParmsGetAllInRepositoryItemHistory parms, IProgressMonitor monitor);
        /// <summary>
        /// This is marked Obsolete, so each use compiles with a warning. postGetChangeSets takes
        /// the same ParmsGetChangeSets and returns the same ScmChangeSetList.
        /// </summary>
        [Obsolete("use {@link IScmRichClientRestService#postGetChangeSets(ParmsGetChangeSets)} instead.")]
        com.ibm.team.scm.rich.rest.dto.ScmChangeSetList getChangeSets(ParmsGetChangeSets parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmGapFillingChangeSetsReportList getChangeSetsFillingGap(ParmsFillGapChangeSets parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes the same ParmsGetItemHistory and returns the same ScmItemHistory as
        /// getItemHistory, so one parameter object fits either call.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmItemHistory getFolderHistory(ParmsGetItemHistory parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmComponentHistory getComponentHistory(ParmsGetComponentHistory parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmContributorList getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
        /// <summary>
        /// Marked Obsolete in favour of postGetComponents2, whose signature is identical.
        /// </summary>
        [Obsolete("use {@link IScmRichClientRestService#postGetComponents2(ParmsGetComponents)} instead.")]
        com.ibm.team.scm.rich.rest.dto.ScmComponent2List getComponents2(ParmsGetComponents parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmComponent2List postGetComponents2(ParmsGetComponents parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns the same list type as postGetComponents2, but takes owner, read scope and name
        /// pattern fields instead of component ids.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmComponent2List getSearchComponents2(ParmsGetComponentsByOwner parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmChangeSetLocationsResult postGetChangeSetLocations(ParmsGetChangeSetLocations parms, IProgressMonitor monitor);
        /// <summary>
        /// Marked Obsolete; postGetChangeSetLocations above has the identical signature.
        /// </summary>
        [Obsolete("use {@link IScmRichClientRestService#postGetChangeSetLocations(ParmsGetChangeSetLocations)} instead.")]
        com.ibm.team.scm.rich.rest.dto.ScmChangeSetLocationsResult getChangeSetLocations(ParmsGetChangeSetLocations parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmIntermediateHistory getChangeSetHistory(ParmsGetIntermediateHistory parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmItemHistory getItemHistory(ParmsGetItemHistory parms, IProgressMonitor monitor);
        /// <summary>
        /// Has the same parameter and result types as postGetProcessAreas2, and neither one is
        /// marked Obsolete.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmProcessAreaResult getProcessAreas2(ParmsGetProcessAreas parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmProcessAreaResult postGetProcessAreas2(ParmsGetProcessAreas parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionablePermissionsResult postGetVersionablePermissions(ParmsGetVersionablePermissions parms, IProgressMonitor monitor);
        /// <summary>
        /// Marked Obsolete; postGetVersionablePermissions above has the identical signature.
        /// </summary>
        [Obsolete("Use {@link IScmRichClientRestService#postGetVersionablePermissions(ParmsGetVersionablePermissions)}")]
        com.ibm.team.scm.rich.rest.dto.ScmVersionablePermissionsResult getVersionablePermissions(ParmsGetVersionablePermissions parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmConsolidatedChangesReport postGetConsolidatedChanges(ParmsGetConsolidatedChanges parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmConsolidatedChangeSetsPathReport postGetConsolidatedParentPaths(ParmsConsolidatedParentPaths parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes search fields, while getSnapshots takes explicit snapshot ids; both return
        /// ScmSnapshotList.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmSnapshotList getSearchSnapshots(ParmsSearchSnapshots parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmChangeSetList postGetChangeSets(ParmsGetChangeSets parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmFolderEntryReportList getVersionableChildren(ParmsGetVersionableChildren parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionableIdentifierList postGetVersionableIdentifiers(ParmsGetVersionableIdentifiers parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionableIdentifier getVersionableIdentifierState(ParmsVersionableIdentifierState parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionablePathList getVersionables(ParmsGetVersionables parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmWorkspaceList getSearchWorkspaces(ParmsSearchWorkspaces parms, IProgressMonitor monitor);
        /// <summary>
        /// Has the same signature as getVersionablePaths below, and neither one is marked Obsolete.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmVersionablePathList postGetVersionablePaths(ParmsGetPaths parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionablePathList getVersionablePaths(ParmsGetPaths parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmComponentFolderEntryReportList getWorkspaceFindVersionablesByNamePattern(ParmsGetWorkspaceFindVersionablesByNamePattern parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmNewWorkspaceConfigurationData getNewWorkspaceConfigurationData(ParmsNewWorkspaceConfigurationData parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmVersionable getVersionable(ParmsGetVersionable parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmSnapshotList getSnapshots(ParmsGetSnapshot parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmAccessGroupList getAccessGroups(ParmsGetAccessGroups parms, IProgressMonitor monitor);
        /// <summary>
        /// The only operation with no parameter object; it takes just the monitor.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmServerInfo getServerInfo(IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmComponentsContainingVersionablesReport postGetComponentsContainingVersionables(ParmsGetComponentsContainingVersionables parms, IProgressMonitor monitor);
        /// <summary>
        /// Its parameter is named searchCriteria rather than parms, which matters only to callers
        /// that use named arguments.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmWorkspaceLocksResult postFindLocks(ParmsLockSearchCriteria searchCriteria, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmQueryItem postSaveQuery(ParmsSaveQuery parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes a result type and inline criteria strings, while postRunQueryItem takes a query
        /// id. Both page with pageTimestamp and maxResultSize and return ScmItemQueryResult.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmItemQueryResult postRunQuery(ParmsRunQuery parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmItemQueryResult postRunQueryItem(ParmsRunQueryItem parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes owner and result type fields, while postGetQueryItems takes query ids; both return
        /// ScmQueryItemList.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmQueryItemList postFetchQueryItems(ParmsFetchQueryItems parms, IProgressMonitor monitor);
        com.ibm.team.scm.rich.rest.dto.ScmQueryItemList postGetQueryItems(ParmsQueryItemIds parms, IProgressMonitor monitor);
        /// <summary>
        /// Shares ParmsQueryItemIds with postGetQueryItems and is the only operation that returns
        /// nothing.
        /// </summary>
        void postDeleteQueryItems(ParmsQueryItemIds parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes workspace ids and skip flags, while getSearchWorkspaces takes search fields; both
        /// return ScmWorkspaceList.
        /// </summary>
        com.ibm.team.scm.rich.rest.dto.ScmWorkspaceList postGetWorkspaces(ParmsGetWorkspaces parms, IProgressMonitor monitor);
    }
}
