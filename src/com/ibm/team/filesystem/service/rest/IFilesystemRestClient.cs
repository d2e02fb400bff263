using System;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.changelog;
using com.ibm.team.filesystem.rest.client.conflict;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.corruption;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.scm.dto2;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.service.rest {
        
    /// <summary>
    /// Filesystem Rest client.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.IFilesystemRestClient")]
    public interface IFilesystemRestClient {
        
        /// <summary>
        /// Gets the list of team repositories accessible to the user.
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The team repositories.</returns>
        TeamRepositoriesDTO getTeamRepositories(IProgressMonitor progress);

        /// <summary>
        /// Gets the team repository information for the specified repository.
        /// </summary>
        /// <param name="parms">Get team repository parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Team repository information.</returns>
        TeamRepositoryDTO getTeamRepository(ParmsTeamRepository parms, IProgressMonitor progress);

        /// <summary>
        /// Logs the user into the specified team repository and returns the repository information.
        /// </summary>
        /// <param name="parms">Team repository login parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Team repository info.</returns>
        TeamRepositoryDTO postLogin(ParmsLogin parms, IProgressMonitor progress);

        /// <summary>
        /// Logs the user out of the specified team repository.
        /// </summary>
        /// <param name="parms">Team repository logout parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postLogout(ParmsLogout parms, IProgressMonitor progress);

        /// <summary>
        /// Evaluates the change sets, baselines, and Versionables that would get copied by a load request.
        /// </summary>
        /// <param name="parms">Load parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Load evaluation.</returns>
        LoadEvaluationDTO getLoadCFA(ParmsLoad parms, IProgressMonitor progress);

        /// <summary>
        /// Copies the specified change sets, baselines, and Versionables from a source repository to a target repository.
        /// </summary>
        /// <param name="parms">Load parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Validation result.</returns>
        LoadEvaluationDTO postValidateLoadCFA(ParmsLoad parms, IProgressMonitor progress);

        /// <summary>
        /// Loads the specified change sets, baselines, and Versionables into the repository copy file area.
        /// </summary>
        /// <param name="parms">Load parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Load result.</returns>
        LoadResultDTO postLoadCFA(ParmsLoad parms, IProgressMonitor progress);

        /// <summary>
        /// Removes unreferenced items from the repository copy file area.
        /// </summary>
        /// <param name="parms">Unload parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Unload result.</returns>
        UnLoadResultDTO postUnloadCFA(ParmsUnload parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the specified file to be activated in the active sandbox.
        /// </summary>
        /// <param name="parms">Activate parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postActivate(ParmsActivate parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the specified file to be deactivated in the active sandbox.
        /// </summary>
        /// <param name="parms">Deactivate parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postDeactivate(ParmsDeactivate parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the targets of the component in the workspace to the specified targets; or creates the target 
        /// if it does not already exists.
        /// </summary>
        /// <param name="parms">Set workspace target parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postSetWorkspaceTarget(ParmsWorkspaceTarget parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the targets for the component in the workspace to a set of newly created targets based on the 
        /// current active paths of the component. The current load rules must include the current contents.
        /// </summary>
        /// <param name="parms">Set component target parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postSetComponentTarget(ParmsComponentTarget parms, IProgressMonitor progress);

        /// <summary>
        /// Turns the given folder into a sandbox for the given component in the given workspace. The active path 
        /// of this component in the specified workspace is set to this given folder guaranteeing its single 
        /// uniqueness by removing such a path if it already existed.
        /// </summary>
        /// <param name="parms">Share parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Sharing results.</returns>
        ShareResultDTO postShare(ParmsShare parms, IProgressMonitor progress);

        /// <summary>
        /// Refresh the sync view to the latest values in the repository.
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Sync view.</returns>
        SyncViewDTO getRefreshSyncView(IProgressMonitor progress);

        /// <summary>
        /// Describes all workspaces that have changes that would automatically merge with the past changes 
        /// represented by the specified sync view. Join is an opposite operation to refresh in that it shows what 
        /// can be automatically merged into the workspace instead of out of it.
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Sync view.</returns>
        SyncViewDTO getJoinSyncView(IProgressMonitor progress);

        /// <summary>
        /// Describes all workspaces that have changes in the past that of the specified sync view. 
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Sync view.</returns>
        SyncViewDTO getSyncView(IProgressMonitor progress);

        /// <summary>
        /// Gets a list of resources locked over streams in the most recent sync view.
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Locked resources.</returns>
        LockedResourcesDTO getLockedResources(IProgressMonitor progress);

        /// <summary>
        /// Locks the specified resources.
        /// </summary>
        /// <param name="parms">Lock resources parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Lock resources results.</returns>
        LockResourcesResultDTO postLockResources(ParmsLockResources parms, IProgressMonitor monitor);

        /// <summary>
        /// Unlocks the specified resources.
        /// </summary>
        /// <param name="parms">Unlock resources parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Unlock resources results.</returns>
        UnlockResourcesResultDTO postUnlockResources(ParmsUnlockResources parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns the description of local workspaces and streams that are considered "out of sync" with the 
        /// repository. A workspace may be considered "out of sync" if it is experiencing one or more of the 
        /// following conditions: 
        ///   - Incoming/outgoing local change sets 
        ///   - Suspended change sets
        ///   - Incoming change sets (workspaces only)
        /// </summary>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Out of sync workspaces.</returns>
        OutOfSyncWorkspacesDTO getOutOfSyncWorkspaces(IProgressMonitor progress);

        /// <summary>
        /// Verify that this workspace and its components contain the same contents and structure as the specified 
        /// sync view.
        /// </summary>
        /// <param name="parms">Verify in sync parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Verify in sync result.</returns>
        VerifyInSyncResultDTO getVerifyInSync(ParmsVerifyInSync parms, IProgressMonitor progress);

        /// <summary>
        /// Returns the change sets that are in the baseline but not the workspace.
        /// </summary>
        /// <param name="parms">Changes in baseline parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Baseline sync description.</returns>
        BaselineSyncDTO getChangeSetsBaseline(ParmsChangeSetsBaseline parms, IProgressMonitor progress);

        /// <summary>
        /// Returns information about what will be changed by a refresh 
        /// 
        /// @param syncView				The sync view to use 
        /// @param progress				The progress monitor to use 
        /// @return						Description of resource changes that will occur during joins and refreshes 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="parms">Describe sync parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Description of resource changes that will occur during joins and refreshes.</returns>
        DescriptionSyncDTO getSyncDescription(ParmsSyncDescription parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns information about the status of a sync view or the sync view generation process.
        /// 
        /// @param progress				The progress monitor to use 
        /// @return						Status of the sync view generation process 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Status of the sync view generation process.</returns>
        SyncStatusDTO getSyncStatus(IProgressMonitor monitor);

        /// <summary>
        /// Returns a description of same state items.
        /// 
        /// @param syncView				The sync view to use; May be null 
        /// @param progress				The progress monitor to use 
        /// @return						Description of the same state items 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="parms">Describe sync same occurrences parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Description of the same state items.</returns>
        SameOccurrencesSyncDTO getSyncSameOccurrences(ParmsSyncSameOccurrences parms, IProgressMonitor monitor);

        /// <summary>
        /// Get a list of all ignore patterns defined for the specified workspace and component at the specified 
        /// location in the workspace.
        /// </summary>
        /// <param name="parms">Ignore location list parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Ignore rules.</returns>
        IgnoreRulesDTO getIgnorePatterns(ParmsIgnoreLocationList parms, IProgressMonitor progress);

        /// <summary>
        /// Add ignore patterns to the specified Workspace/Component location.
        /// </summary>
        /// <param name="parms">Ignore rule list parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postAddIgnorePatterns(ParmsIgnoreRuleList parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Remove ignore patterns from the specified Workspace/Component location.
        /// </summary>
        /// <param name="parms">Ignore rule list parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postRemoveIgnorePatterns(ParmsIgnoreRuleList parms, IProgressMonitor monitor);

        /// <summary>
        /// Return a list of ignored resources in the hierarchy of the given paths and specified location and 
        /// workspace and component.
        /// </summary>
        /// <param name="parms">Ignored resource paths parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Ignored resource information.</returns>
        IgnoredResourcesDTO getIgnoredResources(ParmsGetIgnoredResourcesPaths parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets information about the specified resources on the local disk.
        /// </summary>
        /// <param name="parms">Sandbox paths parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Sandbox paths.</returns>
        SandboxPathsResultDTO getSandboxPaths(ParmsSandboxPaths parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets all load rules from any workspace and/or stream sandboxes rooted at the specified folders on this 
        /// machine.
        /// </summary>
        /// <param name="parms">Sandbox load rule parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Sandbox load rules.</returns>
        SandboxLoadRulesResultDTO getSandboxLoadRules(ParmsSandboxLoadRules parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the properties for the specified resources, including workspace name, path, state ID, item type ID,
        /// readonly status, size, modified time.
        /// </summary>
        /// <param name="parms">Get resource special parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Resource properties.</returns>
        ResourcesDTO getResourceProperties(ParmsResourceProperties parms, IProgressMonitor progress);

        /// <summary>
        /// Gets the properties for the specified resources, including workspace name, path, state ID, item type ID,
        /// readonly status, size, modified time.
        /// </summary>
        /// <param name="parms">Get resource special parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Resource properties.</returns>
        ResourcesDTO postFetchResourceProperties(ParmsResourceProperties parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets the link types that would be loaded as part of the specified change sets and baselines.
        /// </summary>
        /// <param name="parms">Get link types parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Link types.</returns>
        FileLinkTypeDTO[] getLinkTypes(ParmsGetLinkTypes parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets the related artifacts that would be loaded as part of the specified change sets and baselines.
        /// </summary>
        /// <param name="parms">Get related artifacts parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Related artifacts.</returns>
        RelatedArtifactsDTO[] getRelatedArtifacts(ParmsGetRelatedArtifacts parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets the global configuration dialogs.
        /// </summary>
        /// <param name="parms">Global configuration dialog parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Oslc dialogs.</returns>
        OslcDialog_DTO[] getGlobalConfigurationDialogs(ParmsGlobalConfigurationDialog parms, IProgressMonitor progress);

        /// <summary>
        /// Gets the custom extended properties attached to the specified files.
        /// </summary>
        /// <param name="parms">Resource properties parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Custom attributes.</returns>
        CustomAttributesDTO[] getExtendedProperties(ParmsResourceProperties parms, IProgressMonitor progress);

        /// <summary>
        /// Sets (and clears) the resources properties on the specified shared resources in the workspace.
        /// </summary>
        /// <param name="parms">Resource property update parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Resource properties change results.</returns>
        ResourcePropertyChangeResultDTO postResourceProperties(ParmsResourcePropertyUpdates parms, IProgressMonitor progress);

        /// <summary>
        /// Updates the custom extended properties (and clears) on the specified shared resources in the workspace.
        /// </summary>
        /// <param name="parms">Resource property update parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Resource property change results.</returns>
        ResourcePropertyChangeResultDTO postExtendedProperties(ParmsResourcePropertyUpdates parms, IProgressMonitor progress); 

        /// <summary>
        /// Deletes the folders that contain only ignored or discarded files, and marks all changes in these folders as discarded.
        /// </summary>
        /// <param name="parms">Delete folders in workspace parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Delete folder results.</returns>
        DeleteFoldersInWorkspaceResultDTO postDeleteFoldersInWorkspace(ParmsDeleteFoldersInWorkspace parms, IProgressMonitor progress);
        
        /// <summary>
        /// Moves folders from one location in a workspace to another location.
        /// </summary>
        /// <param name="parms">Move folders in workspace parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Move folders results.</returns>
        MoveFoldersInWorkspaceResultDTO postMoveFoldersInWorkspace(ParmsMoveFoldersInWorkspace parms, IProgressMonitor progress);

        /// <summary>
        /// Moves versionables to an equivalently structured folder in a target folder.
        /// </summary>
        /// <param name="parms">Move versionables in workspace parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Move versionables results.</returns>
        MoveFoldersInWorkspaceResultDTO postMoveVersionablesInWorkspace(ParmsMoveVersionablesInWorkspace parms, IProgressMonitor progress);
        
        /// <summary>
        /// Checks in the specified workspace changes into the given stream.
        /// </summary>
        /// <param name="parms">Check in changes parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Check in results.</returns>
        CheckInResultDTO postCheckInChanges(ParmsCheckInChanges parms, IProgressMonitor progress);

        /// <summary>
        /// Undoes the specified versionables.
        /// </summary>
        /// <param name="parms">Undo checked in changes parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Undo checked in changes results.</returns>
        UndoCheckedInChangesResultDTO postUndoCheckedInChanges(ParmsUndoCheckedInChanges parms, IProgressMonitor progress);

        /// <summary>
        /// Undoes the specified merges in the workspace.
        /// </summary>
        /// <param name="parms">Undo merges parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Undo merges results.</returns>
        UndoMergesResultDTO postUndoMerges(ParmsUndoMerges parms, IProgressMonitor progress);

        /// <summary>
        /// Undoes changes in the workspace and components.
        /// </summary>
        /// <param name="parms">Undo local changes parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Undo local changes results.</returns>
        UndoLocalChangesResultDTO postUndoLocalChanges(ParmsUndoLocalChanges parms, IProgressMonitor progress);

        /// <summary>
        /// Delivers the specified workspace changes into the given stream.
        /// </summary>
        /// <param name="parms">Deliver parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Deliver results.</returns>
        DeliverResultDTO postDeliver(ParmsDeliver parms, IProgressMonitor progress);

        /// <summary>
        /// Updates (accepts) the given source rev determinants that are contained in the sync view. Note: specify 
        /// baseline upgrade conflict resolutions via the resolve conflicts parameter.
        /// </summary>
        /// <param name="parms">Workspace update parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Workspace update results.</returns>
        WorkspaceUpdateResultDTO postWorkspaceUpdate(ParmsWorkspaceUpdate parms, IProgressMonitor progress);

        /// <summary>
        /// Resolves conflicts in the specified workspace by selecting the proposed changes.
        /// </summary>
        /// <param name="parms">Resolve with proposed parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Resolve with proposed results.</returns>
        ResolveWithProposedResultDTO postResolveWithProposed(ParmsResolveWithProposed parms, IProgressMonitor monitor);

        /// <summary>
        /// Resolves conflicts in the specified workspace by selecting the proposed changes.
        /// </summary>
        /// <param name="parms">Resolve with proposed parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Resolve with proposed evaluation.</returns>
        ResolveWithProposedEvaluationDTO getResolveWithProposed(ParmsResolveWithProposed parms, IProgressMonitor monitor);

        /// <summary>
        /// Resolves conflicts in the specified workspace by selecting the proposed changes.
        /// </summary>
        /// <param name="parms">Resolve as merged parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Resolve as merged results.</returns>
        ResolveAsMergedResultDTO postResolveAsMerged(ParmsResolveAsMerged parms, IProgressMonitor monitor);

        /// <summary>
        /// Automatically resolves conflicts in the specified workspace as much as possible and reports the 
        /// remaining conflicts. 
        /// </summary>
        /// <param name="parms">Auto merge parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Auto merge results.</returns>
        ResolveAutoMergeResultDTO postAutoResolve(ParmsAutoMerge parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Suspends changes in the specified change sets in the pending (non-current) change sets in the 
        /// workspace if the workspace is writable. Otherwise changes are suspended in the associated 
        /// components. The change sets can be specified directly or a workspace can be specified, in which 
        /// case all pending change sets in the workspace are specified. 
        /// 
        /// Suspending a change set marks it as such in the repository, causes any missing components in the 
        /// workspace to get loaded so that all changes are available for saving, and moves the changes into the 
        /// change sets' components.
        /// </summary>
        /// <param name="parms">Suspend change sets parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Suspend results.</returns>
        SuspendResultDTO postSuspendChangeSets(ParmsSuspendChangeSets parms, IProgressMonitor progress);

        /// <summary>
        /// Resumes suspended change sets in the specified workspace either by overwriting or combining with 
        /// current changes, or by making the suspended change set current.
        /// </summary>
        /// <param name="parms">Resume change sets parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Resume results.</returns>
        ResumeResultDTO postResumeChangeSets(ParmsResumeChangeSets parms, IProgressMonitor progress);

        /// <summary>
        /// Discards iterations or change sets in the workspace by undoing any changes associated with it if present.
        /// </summary>
        /// <param name="parms">Discard change sets parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Discard results.</returns>
        DiscardResultDTO postDiscardChangeSets(ParmsDiscardChangeSets parms, IProgressMonitor progress);

        /// <summary>
        /// Combines a delete and add of the same file into one change set.
        /// </summary>
        /// <param name="parms">Combine delete/add parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postCombineDeleteAdd(ParmsCombineDeleteAdd parms, IProgressMonitor progress);

        /// <summary>
        /// Removes suspended change sets from the specified workspace(s) by undo the effects of the suspend (this 
        /// does not undo the change sets themselves).
        /// </summary>
        /// <param name="parms">Remove suspended change sets parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postRemoveSuspendedChangeSets(ParmsRemoveSuspendedChangeSets parms, IProgressMonitor progress);

        /// <summary>
        /// Moves resources from one change set to another.
        /// </summary>
        /// <param name="parms">Move resource parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postMoveResources(ParmsMoveResources parms, IProgressMonitor progress);

        /// <summary>
        /// Creates a new change set (or iteration) in the specified workspace and component. If the named 
        /// change set (iteration) already exists in the workspace and the override flag is false, then the existing 
        /// change set (iteration) is returned.
        /// </summary>
        /// <param name="parms">Create change set parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Create change set results.</returns>
        CreateResultDTO postCreateChangeSet(ParmsCreateChangeSet parms, IProgressMonitor progress);

        /// <summary>
        /// Makes the specified pending change set the current change set (or iteration) in the workspace.
        /// </summary>
        /// <param name="parms">Set current change set parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postSetCurrentChangeSet(ParmsSetCurrentChangeSet parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the comment for the specified pending change set in the workspace.
        /// </summary>
        /// <param name="parms">Set change set comment parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postSetChangeSetComment(ParmsSetChangeSetComment parms, IProgressMonitor progress);
        
        /// <summary>
        /// Relocates changes from one change set to another change set within the same workspace/component or across 
        /// different workspaces/components.
        /// </summary>
        /// <param name="parms">Relocate changes parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postRelocateChanges(ParmsRelocateChanges parms, IProgressMonitor progress);
        
        /// <summary>
        /// Completes change sets in the specified stream for the given users. Calling this method is an 
        /// alternative to the desktop "accept" for the completed change sets. Your program must below call 
        /// <code>completeBaselines()</code> to commit a new baseline containing the completed change sets.
        /// 
        /// @param spec				The specification for completing change sets 
        /// @param progress			A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error
        /// @noimplement
        /// @see #completeBaselines(IStream, IBaselineSpec, IProgressMonitor)
        /// </summary>
        /// <param name="parms">Complete change set parameters.</param>
        /// <param name="progress">The progress monitor to use.</param>
        /// <returns>Results of the complete change sets operation.</returns>
        CompleteChangeSetsResultDTO postCompleteChangeSets(ParmsCompleteChangeSets parms, IProgressMonitor progress);
                
        /// <summary>
        /// Creates a baseline for each component in the given stream. This method does not set the baselines in the 
        /// stream to the new baselines; use the <code>IStream.updateBaseline()</code> method to do so.
        /// 
        /// To upgrade a baseline set, clients should use the create baseline set API and link it to the parent baseline 
        /// set with the upgrade link.  
        /// 
        /// @param parms		Input parameters (e.g., override existing)
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noimplement 
        /// @see #updateBaseline(IStream, IComponent, IBaseline, IProgressMonitor) 
        /// @see #createBaselineSet(IStream, ICreationSpec, IProgressMonitor)
        /// </summary>
        /// <param name="parms">Create baselines parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Create baselines results.</returns>
        CreateBaselineResultDTO postCreateBaselines(ParmsCreateBaselines parms, IProgressMonitor progress);
        
        /// <summary>
        /// Sets the baseline in the component in the specified stream to the given baseline.
        /// 
        /// @param spec			Specifies parameters
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noimplement 
        /// @see #updateBaselineSet(IStream, IBaselineSet, IProgressMonitor)
        /// </summary>
        /// <param name="parms">Update baseline parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postUpdateBaseline(ParmsUpdateBaseline parms, IProgressMonitor progress);
        
        /// <summary>
        /// Creates a baseline set including the given baselines and configures any other settings based on the creation 
        /// specification. This method is used when changing the configuration of one or more components or if snapshot 
        /// shares are required for newly created baselines, otherwise to set the repository to the same state "as is" use 
        /// the {@link #createBaselines(IStreamHandle, ICreationSpec, IProgressMonitor) createBaselines()} API. Note that a 
        /// baseline set does not have to be specified on creation and can be added to the stream later using 
        /// {@link #setBaselineSet} API.
        /// 
        /// To upgrade a baseline set, clients should use a createBaselineSet API and link it to the parent baseline set
        /// with the upgrade link.  
        /// 
        /// @param spec		The creation specification 
        /// @param progress	A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noimplement 
        /// @see #createBaselines(IStreamHandle, ICreationSpec, IProgressMonitor)
        /// </summary>
        /// <param name="parms">Create baseline set parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>Create baseline set results.</returns>
        CreateBaselineSetResultDTO postCreateBaselineSet(ParmsCreateBaselineSet parms, IProgressMonitor progress);
       
        /// <summary>
        /// Updates the given baseline set in the stream.
        /// 
        /// An attempt to update a baseline set that is not in the specified stream will fail.
        /// 
        /// @param spec				The specification for updating the baseline set 
        /// @param progress			A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error
        /// @noimplement
        /// </summary>
        /// <param name="parms">Update baseline set parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postUpdateBaselineSet(ParmsUpdateBaselineSet parms, IProgressMonitor progress);

        /// <summary>
        /// Deletes the specified baseline sets from their connections to their parent baseline sets 
        /// while deleting the baseline sets.
        /// 
        /// NOTE: Only managed links associated with the BaselineSet can be in a "To Delete" prior to this call.
        /// Any unmanaged links or links from other endpoints that need to be deleted should be completed 
        /// before making this call.
        /// 
        /// NOTE: Any reporting snapshots associated with the given baseline set are not deleted.
        /// 
        /// NOTE: A team area will need to call this operation to remove any baseline connections it has added
        /// to the BaselinSet being deleted.
        /// 
        /// @param baselineSet		The baseline set being deleted 
        /// @param progress			A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error
        /// @noimplement
        /// </summary>
        /// <param name="parms">Remove baseline set parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postRemoveBaselineSet(ParmsRemoveBaselineSet parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets local changes without changing cache if recompute is not needed. If a recompute can 
        /// be caused but possible, then this command does not invoke a recompute.
        /// </summary>
        /// <param name="parm">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void getRecomputeLocalChanges(ParmsRecomputeLocalChanges parm, IProgressMonitor progress);
        
        /// <summary>
        /// Gets local changes and recomputes if needed. If a recompute is needed then this command does cause
        /// the recompute.
        /// </summary>
        /// <param name="parm">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postGetRecomputeLocalChanges(ParmsRecomputeLocalChanges parm, IProgressMonitor progress);
        
        /// <summary>
        /// Gets workspace details.
        /// 
        /// @param parms		Specifies input parameters 
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noextend This interface is not intended to be extended by clients. 
        /// @noimplement This interface is not intended to be implemented by clients.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The workspace details.</returns>
        [Obsolete("use {@link IFilesystemRestClient#postGetWorkspaceDetails(ParmsGetWorkspaceDetails, IProgressMonitor)} instead.")]
        GetWorkspaceDetailsResultDTO getWorkspaceDetails(ParmsGetWorkspaceDetails parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets workspace details.
        /// 
        /// @param parms		Specifies input parameters 
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noextend This interface is not intended to be extended by clients. 
        /// @noimplement This interface is not intended to be implemented by clients.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The workspace details.</returns>
        GetWorkspaceDetailsResultDTO postGetWorkspaceDetails(ParmsGetWorkspaceDetails parms, IProgressMonitor progress);
        
        /// <summary>
        /// Runs validations (such as race condition checks) against the current sandbox metadata and cached 
        /// revisions and returns the findings.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The metadata validation results.</returns>
        MetadataValidationResultDTO postValidateSandbox(ParmsPostValidateSandbox parms, IProgressMonitor progress);
        
        /// <summary>
        /// Creates a new workspace in the given repository and connects it to its stream.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The workspace details.</returns>
        WorkspaceDetailsDTO postWorkspace(ParmsPostWorkspace parms, IProgressMonitor progress);
        
        /// <summary>
        /// Creates a new workspace in the given repository and connects it to its stream from the 
        /// history reference. If the historyReference is a component, the latest state of the stream
        /// will be used.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The workspace details.</returns>
        WorkspaceDetailsDTO postWorkspaceFromHistoryReference(ParmsPostWorkspaceFromHistoryReference parms, IProgressMonitor progress);
        
        /// <summary>
        /// Sets the name and/or description of an existing workspace.
        /// 
        /// @param parms		Specifies input parameters 
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noimplement This interface is not intended to be implemented by clients.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The put workspace result.</returns>
        PutWorkspaceResultDTO postPutWorkspace(ParmsPutWorkspace parms, IProgressMonitor progress);

        /// <summary>
        /// Deletes one or more local workspaces.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postDeleteWorkspace(ParmsDeleteWorkspace parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the name and/or description of an existing component in a workspace.
        /// 
        /// @param parms		Specifies input parameters 
        /// @param progress		A progress monitor for tracking progress 
        /// @throws TeamRepositoryException on error 
        /// @noimplement This interface is not intended to be implemented by clients.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postPutComponent(ParmsPutComponent parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets change set names for the change sets in the change set tree at the specified version.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The change set sync results from joining multiple streams.</returns>
        ChangeSetSyncDTO[] getChangeSets(ParmsGetChangeSets parms, IProgressMonitor progress);
        
        /// <summary>
        /// Gets sub-component information for specified components and change sets.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The sub-component information.</returns>
        SubComponentInfoDTO getSubComponentInfo(ParmsGetSubComponentInfo parms, IProgressMonitor progress);
        
        /// <summary>
        /// Issues a compare command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The compare output.</returns>
        string postCompareCE(ParmsCompareCE parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Issues a change log command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The change log entry.</returns>
        ChangeLogEntryDTO getChangeLogCE(ParmsChangeLogCE parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the change log as string.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The change log entry as a string.</returns>
        string getChangeLogString(ParmsChangeLogCE parms, IProgressMonitor progress);

        /// <summary>
        /// Issues an open command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The open output.</returns>
        string postOpenCE(ParmsOpenCE parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Issues a deallocate command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postDeallocateCE(ParmsDeallocateCE parms, IProgressMonitor monitor);

        /// <summary>
        /// Issues an input name command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The name of the input.</returns>
        string getInputNameCE(ParmsInputNameCE parms, IProgressMonitor monitor);

        /// <summary>
        /// Issues a changes command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The changes output for the specified CachedExploration.</returns>
        CESyncDTO getComponentsCE(ParmsGetComponentsCE parms, IProgressMonitor monitor);

        /// <summary>
        /// Issues a changes command for the specified cached exploration.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The changes output for the specified CachedExploration.</returns>
        CEComponentSyncDTO getChangedComponentCE(ParmsGetChangedComponentCE parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the changes that are present between the current state of workspace and the given input.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The changes output for the specified CachedExploration.</returns>
        CEBaselineSyncDTO getBaselineChangesCE(ParmsGetBaselineChangesCE parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the changes that are present on the stream since a given state.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The changes output for the specified CachedExploration.</returns>
        ChangeSetSyncDTO getStructuralChangesCE(ParmsGetStructuralChangesCE parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the changes that are present between the current state of workspace and the given input.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The changes output for the specified CachedExploration.</returns>
        ChangeSetSyncDTO[] getAllStructuralChangesCE(ParmsGetAllStructuralChangesCE parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Loads files at a given locations that may or may not already be shared with SCM and logs all operations that contain warnings or errors. 
        /// It is the caller's responsibility to check the operation results.
        /// 
        /// @param targets			A list of destinations where a folder path may be specified 
        ///                         The files will loaded to approximately the same location in the 
        ///                         respective folders at the destination. 
        /// @param override			A flag to indicate whether to overwrite existing newer files 
        ///                         even when version control cannot detect any conflict. If true, 
        ///                         existing files will be overwritten with the version in the repository. 
        ///                         If false, then if a newer file exists in the destination then no 
        ///                         operation will be performed for this file. 
        /// @param compactFormat	A flag indicating if compact format is preferred. 
        ///                         Compact format prints only some descriptive information prior to 
        ///                         any log information, and also does not print at all 
        ///                         when no verbosity is requested and no logs are present. 
        /// @param monitor			Progress monitor 
        /// @return					The message to display to the user 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The message to display to the user.</returns>
        LoadFileOperationResultDTO postLoadFiles(ParmsLoadFiles parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets all the pending patches in a workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The pending patches.</returns>
        PendingPatchesDTO getPendingPatches(ParmsPendingPatches parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Creates a patch from the differences between two versions of a workspace. The patch can then be applied to other workspaces.
        /// 
        /// @param referenceWsh		The workspace to get the current version of content 
        /// @param patchFileName	The file name for the patch e.g. patch.dif (written to the sandbox of the 
        ///                         referenceWsh workspace) 
        /// @param selector			The selector for choosing the changes to include within the patch 
        /// @param syncMonitor		For monitoring how the state of a sandbox compares with its controlling repository 
        /// @param monitor			Progress monitor 
        /// @return					results including the patch action and display message 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The patch action and display message.</returns>
        AcceptAsPatchDTO postAcceptAsPatch(ParmsAcceptAsPatch parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Takes the patch and applies it to the workspace.
        /// 
        /// @param target			The workspace to which the patch will be applied 
        /// @param selector			The selector for choosing the changes to include within the patch 
        /// @param useFilePath		Boolean whether to ignore UIDs. Proposed resolution should use the Uids and 
        ///                         therefore this should be false for proposed resolution to work. 
        /// @param continueOnErrors Boolean whether to continue on errors applying a patch. This will apply as much 
        ///                         as possible. 
        /// @param patchFileNames	The patches to merge 
        /// @param syncMonitor		For monitoring how the state of a sandbox compares with its controlling repository 
        /// @param monitor			Progress monitor 
        /// @return					Patch apply results including the list of warnings/errors and the display message 
        /// @throws TeamRepositoryException on error
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The list of warnings/errors and the display message.</returns>
        MergePatchDTO postMergePatch(ParmsMergePatch parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Removes given patches from the repository cache.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postRemovePatch(ParmsRemovePatch parms, IProgressMonitor monitor);

        /// <summary>
        /// Issues a corruption listener command.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postCorruptionListener(ParmsCorruptionListener parms, IProgressMonitor monitor);

        /// <summary>
        /// Rebuilds the copy file area for the specified workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The rebuild results.</returns>
        RebuildCopyFileAreaDTO postRebuildCopyFileArea(ParmsRebuildSandbox parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the check in policy for the connected source control.
        /// </summary>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The check in policy.</returns>
        CheckinPolicyDTO getCheckinPolicy(IProgressMonitor monitor);
        
        /// <summary>
        /// Sets the connected check in policy.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postCheckinPolicy(ParmsCheckinPolicy parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the Sync view filters for the connected source control.
        /// </summary>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The sync view filters.</returns>
        SyncViewFiltersDTO getSyncViewFilters(IProgressMonitor monitor);
        
        /// <summary>
        /// Sets the Sync view filters for the connected source control.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postSyncViewFilters(ParmsSyncViewFilters parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the change summary information for the given resource.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The change summary information.</returns>
        ChangeSummaryDTO getChangeSummary(ParmsChangeSummary parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the automatic content transfer preference value.
        /// </summary>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        /// <returns>The automatic content transfer preference value.</returns>
        ContentTransferDTO getContentTransfer(IProgressMonitor monitor);
        
        /// <summary>
        /// Sets the automatic content transfer preference.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postContentTransfer(ParmsContentTransfer parms, IProgressMonitor monitor);        

        /// <summary>
        /// Gets the baseline information for the baseline with the name and component in the workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The baseline information.</returns>
        [Obsolete("use {@link IFilesystemRestClient#postGetBaselines(ParmsGetBaselines, IProgressMonitor)} instead.")]
        GetBaselinesDTO getBaselines(ParmsGetBaselines parms, IProgressMonitor monitor);
              
        /// <summary>
        /// Gets the baseline information for the baseline with the name and component in the workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The baseline information.</returns>
        GetBaselinesDTO postGetBaselines(ParmsGetBaselines parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the baseline set information for the baselineSet with the name and configuration in the workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The baseline set information.</returns>
        GetBaselineSetsDTO getBaselineSets(ParmsWorkspace parms, IProgressMonitor monitor);

        /// <summary>
        /// Registers the sandbox at the given localPath with daemoned agent.  This method may need to wait for 
        /// the daemoned agent (if was not running already) to start up.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        /// <returns>The results for each registered sandbox.</returns>
        SandboxDTO[] postRegisterSandboxes(ParmsSandboxes parms, IProgressMonitor progress);

        /// <summary>
        /// Deregister the sandbox at the given localPath with daemoned agent.  Listening for changes on the sandbox will be
        /// discontinued.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postDeregisterSandbox(ParmsSandboxes parms, IProgressMonitor progress);

        /// <summary>
        /// Gets the sandboxes that are currently registered with scm daemon.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="mon">A progress monitor for tracking progress</param>
        /// <returns>The registered sandboxes.</returns>
        SandboxDTO[] getRegisteredSandboxes(ParmsRegisteredSandboxes parms, IProgressMonitor mon);

        /// <summary>
        /// Gets the enablement state of sandbox listening feature
        /// </summary>
        /// <param name="mon">A progress monitor for tracking progress</param>
        /// <returns>True if sandbox listening is enabled.</returns>
        bool getSandboxListeningEnablement(IProgressMonitor mon);

        /// <summary>
        /// Sets the enablement state of sandbox listening feature
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="mon">A progress monitor for tracking progress</param>
        void postSandboxListeningEnablement(ParmsSandboxListening parms, IProgressMonitor mon);

        /// <summary>
        /// Gets the shares in the given workspace or with the specified entry resource IDs.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="mon">The progress monitor.</param>
        /// <returns>The shares in the given workspace or with the specified entry resource IDs.</returns>
        ShareDTO[] getShares(ParmsGetShares parms, IProgressMonitor mon);
        
        /// <summary>
        /// Gets the magic settings for non-derived files for the given shared read-only file hierarchy (and versionable state IDs).
        /// </summary>
        /// <param name="monitor">A progress monitor for tracking progress.</param>
        /// <returns>The magic settings.</returns>
        MagicDTO[] getMagic(IProgressMonitor monitor);
        
        /// <summary>
        /// Sets the magic settings for non-derived files for the given shared read-only file hierarchy (and versionable state IDs).
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress.</param>
        void postMagic(ParmsMagicList parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Gets the default file encoding for this system.
        /// </summary>
        /// <param name="monitor">A progress monitor for tracking progress.</param>
        /// <returns>The default file encoding for this system.</returns>
        string getDefaultFileEncoding(IProgressMonitor monitor);

        /// <summary>
        /// Gets the shareables in the file system with specified names.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The shareables.</returns>
        FindShareablesDTO getFindShareables(ParmsFindShareablesList parms, IProgressMonitor monitor);

        /// <summary>
        /// Adds a change request (a.k.a. work item) to the specified change set.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The add change request results.</returns>
        AddChangeRequestDTO postAddChangeRequest(ParmsPostAddChangeRequest parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Removes a change request (a.k.a. work item) from the specified change set.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The remove change request results.</returns>
        RemoveChangeRequestDTO postRemoveChangeRequest(ParmsPostRemoveChangeRequest parms, IProgressMonitor monitor);
        
        /// <summary>
        /// Get list of project picker information which can be used to invoke all the filter options
        /// in the associate change request dialogue.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>An array of ProjectPickerInfo object.</returns>
        AssociateChangeRequestInfoDTO[] getProjectPickerInfo(ParmsProjectPickerInfo parms, IProgressMonitor monitor);

        /// <summary>
        /// Get list of change sets and associated change request both available for dragging and associated.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>An array of AssociateChangeRequestInfo object.</returns>
        AssociateChangeRequestInfoDTO[] getAllAssociateChangeRequestInfo(ParmsAssociateChangeRequestInfo parms, IProgressMonitor monitor);

        /// <summary>
        /// Get list of change sets and associated change request which are currently opened in open dialog.
        /// Used when refreshing or changing change request picker.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>An array of AssociateChangeRequestInfo object.</returns>
        AssociateChangeRequestInfoDTO[] getAssociateChangeRequestInfo(ParmsAssociateChangeRequestInfo parms, IProgressMonitor monitor);

        /// <summary>
        /// Set permissions for given resource handles in stream.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postSetVersionablePermissions(ParmsSetVersionablePermissionsRequest parms, IProgressMonitor monitor);

        /// <summary>
        /// Issues a delete content command.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">A progress monitor for tracking progress</param>
        void postDeleteContent(ParmsDeleteContent parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the accept queue for the specified stream with the given unique label. The unique label gets
        /// created when the queue is created on a stream.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The accept queue result.</returns>
        AcceptQueueDTO getAcceptQueue(ParmsGetAcceptQueue parms, IProgressMonitor monitor);

        /// <summary>
        /// Creates the current for the specified stream with the given unique label. The unique label gets
        /// created when the patch is created on a stream/workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The update current patch result.</returns>
        UpdateCurrentPatchResultDTO postCreateCurrentPatch(ParmsCreateCurrentPatch parms, IProgressMonitor monitor);

        /// <summary>
        /// Aborts the current patch for the specified stream.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The abort current patch result.</returns>
        AbortCurrentPatchResultDTO postAbortCurrentPatch(ParmsAbortCurrentPatch parms, IProgressMonitor monitor);

        /// <summary>
        /// Updates the given current patch on a stream
        /// content.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The update current patch result.</returns>
        UpdateCurrentPatchResultDTO postUpdateCurrentPatch(ParmsUpdateCurrentPatch parms, IProgressMonitor monitor);

        /// <summary>
        /// Completes the current patch for the stream.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The complete current patch result.</returns>
        CompleteCurrentPatchResultDTO postCompleteCurrentPatch(ParmsCompleteCurrentPatch parms, IProgressMonitor monitor);

        /// <summary>
        /// Processes the accept queue for the specified workspace  with the given unique label.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The process the accept queue result.</returns>
        ProcessAcceptQueueResultDTO postProcessAcceptQueue(ParmsProcessAcceptQueue parms, IProgressMonitor monitor);

        /// <summary>
        /// Reorders the accept queue for the specified workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postReorderAcceptQueue(ParmsReorderAcceptQueue parms, IProgressMonitor monitor);

        /// <summary>
        /// Adds the specified patches to the accept queue.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postAddToAcceptQueue(ParmsAddToAcceptQueue parms, IProgressMonitor monitor);

        /// <summary>
        /// Removes the specified patches from the accept queue.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postRemoveFromAcceptQueue(ParmsRemoveFromAcceptQueue parms, IProgressMonitor monitor);

        /// <summary>
        /// Get workspace custom attributes.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The workspace custom attributes.</returns>
        WorkspaceCustomAttributesDTO getWorkspaceCustomAttributes(ParmsWorkspace parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the custom attributes on the given workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postWorkspaceCustomAttributes(ParmsWorkspaceCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Get baseline custom attributes.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The baseline custom attributes.</returns>
        BaselineCustomAttributesDTO getBaselineCustomAttributes(ParmsBaselineCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the custom attributes on the given baseline.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postSetBaselineCustomAttributes(ParmsBaselineCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Get custom attributes on a baseline contained in a baseline set.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The baseline set custom attributes.</returns>
        BaselineCustomAttributesDTO getBaselineSetCustomAttributes(ParmsBaselineSetGetCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the custom attributes on the given baseline contained in a baseline set.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postSetBaselineSetCustomAttributes(ParmsBaselineSetCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Get component custom attributes.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The component custom attributes.</returns>
        ComponentCustomAttributesDTO getComponentCustomAttributes(ParmsComponentCustomAttributes parms, IProgressMonitor progress);

        /// <summary>
        /// Sets the custom attributes on the given component.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">A progress monitor for tracking progress</param>
        void postSetComponentCustomAttributes(ParmsComponentCustomAttributes parms, IProgressMonitor progress);
      
        /// <summary>
        /// Returns a repository URI based on the provided input.
        /// 
        /// NOTE: This operation provides a way to guess a repository URI for identifying or locating
        /// a particular team repository without needing to know its URI in advance.
        /// 
        /// @param input	Input to seed URI generation	
        /// @param monitor	A progress monitor for tracking progress 
        /// @return		A repository URI or <code>null</code> if none matches the input 
        /// @throws TeamRepositoryException on error (such as ambiguous input)
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The repository URI.</returns>
        string getGuessRepositoryURI(ParmsGuessRepositoryURI parms, IProgressMonitor monitor);

        /// <summary>
        /// Gets the baseline hierarchy with the root baseline with the name and component in the workspace.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The baseline information.</returns>
        BaselineDTO postBaselineHierarchy(ParmsBaseline parms, IProgressMonitor progress);

        /// <summary>
        /// Gets the baseline set hierarchy with the root baseline with the baselineset name and the child
        /// baseline name.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        /// <returns>The baseline information.</returns>
        BaselineDTO[] postGetBaselineSetHierarchyResult(ParmsGetBaselineSetHierarchyResult parms, IProgressMonitor progress);

        /// <summary>
        /// Resolves the resources with the specified actions.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        void postResolveLocalConflictsAsMerged(ParmsResolveLocalConflicts parms, IProgressMonitor monitor);

        /// <summary>
        /// Checks if any additional resolution is possible and automatically resolves new conflicts.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The results for local conflicts.</returns>
        AutoResolveLocalConflictsResultDTO postAutoResolveLocalConflicts(ParmsResolveLocalConflicts parms, IProgressMonitor monitor);

        /// <summary>
        /// This API allows users to change the name of the folder used to sandbox a workspace for
        /// default repositiories or sub-folder with repository name as parent using sync tool category page
        /// preferences.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="progress">The progress monitor.</param>
        void postWorkspaceSandboxSubfolder(ParmsWorkspaceSandboxSubfolder parms, IProgressMonitor progress);

        /// <summary>
        /// Releases the specified locks and locks the given resources.
        /// </summary>
        /// <param name="parms">The input parameters.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The lock results.</returns>
        LockResourcesResultDTO postTransferLockResources(ParmsTransferLockResources parms, IProgressMonitor monitor);
    }
}
