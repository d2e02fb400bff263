using System;
using com.ibm.team.repository.service;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Linq;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;



namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Process-wide facade. Every member forwards to CurrentSyncCache, so replacing that object
    /// redirects all callers at once.
    /// </summary>
    public class SyncCache
    {
        /// <summary>
        /// This is public, so other code can take the same lock. It guards only creation of the
        /// singleton.
        /// </summary>
        public static object lockClass = new object();
        private static SyncCache instance = null;
        public static SyncCache Instance
        {
            get
            {
                // Creation happens under the lock, so at most one SyncCache is ever built. The
                // read after the lock sees the assigned instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new SyncCache();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Holds the active implementation. It is null until first use or until a caller assigns
        /// null.
        /// </summary>
        private ISyncCache currentSyncCache;

        /// <summary>
        /// Lazily creates a SyncCache_Common when no implementation is set. Assigning null
        /// therefore resets to a fresh SyncCache_Common on the next read. This getter is not
        /// locked, so two first reads on different threads could each create one.
        /// </summary>
        public ISyncCache CurrentSyncCache
        {
            get 
            {
                if (currentSyncCache == null)
                {
                    currentSyncCache = new SyncCache_Common();
                }
                return currentSyncCache;
            }
            // Replaces the implementation for all later calls. Data cached in the previous
            // implementation is no longer reachable through this facade.
            set 
            {
                currentSyncCache = value;
            }
        }
        #region Constructor
        /// <summary>
        /// The private constructor forces all access through Instance.
        /// </summary>
        private SyncCache()
        {
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Reads go to whichever implementation is current at the moment of the call. A setter call
        /// between two reads can make them answer from different caches.
        /// </summary>
        public string GetComponentName(string componentId)
        {
            return CurrentSyncCache.GetComponentName(componentId);
        }

        /// <summary>
        /// This returns the implementation's current view as it is, with no refresh here.
        /// </summary>
        public SyncViewDTO GetSyncView()
        {
            return CurrentSyncCache.GetSyncView();
        }

        /// <summary>
        /// Get the sandbox being managed by the scm plugin for eclipse from RTC client
        /// </summary>
        /// <returns>SandboxWorkingCopy representing the currently managed sandbox</returns>
        public SandboxWorkingCopy CurrentSandbox
        {
            get
            {
                // Like the other members, this forwards on every access and keeps nothing.
                return CurrentSyncCache.CurrentSandbox;
            }
        }

        /// <summary>
        /// Get the full path of the sandbox being managed by the scm plugin for eclipse from RTC client
        /// </summary>
        /// <returns>full path of the sandbox being managed by the scm plugin for eclipse from RTC client</returns>
        public string GetCopyFileArea()
        {
            // Returns the sandbox path held by the implementation. Before a copy file area is set,
            // the result is whatever the implementation holds by default.
            return CurrentSyncCache.Sandbox;
        }

        /// <summary>
        /// Get the repository that is selected in the scm plugin for eclipse.  This repository may or
        /// may not have loaded workspaces or components inside the managed sandbox.
        /// </summary>
        /// <returns>repository selected in the scm plugin for eclipse.</returns>
        public ITeamRepository Get_LCSDefaultRepository()
        {
            return CurrentSyncCache.Get_LCSDefaultRepository();
        }

        /// <summary>
        /// Raises the SyncViewChanged event.  Useful for clients like VS plugin that need to notify
        /// the UI to come back alive.
        /// </summary>
        public void RaiseSyncViewEvent()
        {
            // Only forwards the request. Whether and when listeners run is up to the
            // implementation.
            CurrentSyncCache.RaiseSyncViewEvent();
        }

        /// <summary>
        /// Gets the status of the specified resource (a file or workspace) using the cached
        /// DTO.  It is assumed that the sync DTO has previously been filled via a call to Load()
        /// </summary>
        /// <param name="resourcePath">full file system path for the resource in the managed sandbox</param>
        /// <returns>the current sync status of the specified resource</returns>
        public SyncInfo GetSyncStatus(string resourcePath)
        {
            // Answers from cached data only. Unless the cache was loaded earlier, the status
            // reflects an empty cache.
            return CurrentSyncCache.GetSyncStatus(resourcePath);
        }

        /// <summary>
        /// Gets the status of the managed sandbox using the cached
        /// DTO.  It is assumed that the sync DTO has previously been filled via a call to Load()
        /// </summary>
        /// <returns>The current sync status of the managed sandbox</returns>
        public string GetSandboxSyncStatus()
        {
            // Like GetSyncStatus, this answers from the cached DTO and makes no remote request
            // here.
            return CurrentSyncCache.GetSandboxSyncStatus();
        }

        /// <summary>
        /// Gets the status of the view.
        /// 1. If the managed sandbox has pending local changes they will be 
        ///    "Outgoing" regardless of incoming changes.
        /// 2. If the managed sandbox has pending incoming displatches
        ///    they will be "Incoming"
        /// 3. If the managed sandbox has no local pending changes and no 
        ///    incoming changes they will be "Insync"
        /// </summary>
        /// <returns>The current sync status of the managed sandbox.</returns>
        public string GetSyncViewDescription()
        {
            // The order in the summary decides the result: local pending changes win over incoming
            // ones, and "Insync" holds only when neither exists.
            return CurrentSyncCache.GetSyncViewDescription();
        }

        /// <summary>
        /// use this method to set the current sandbox.  Setting to null.
        /// Loading will prevent sync from going out and fetching remote
        /// information.
        /// </summary>
        /// <param name="copyFileArea">Mandatory: full path of the managed sandbox</param>
        /// <param name="monitor">Optional used for cancellation ofI/O operations in future implementation.  Currently not used.</param>
        public void SetCurrentCopyFileArea(string copyFileArea, IProgressMonitor monitor)
        {
            // The monitor is passed through unchanged, and callers may pass null as the comment
            // allows.
            CurrentSyncCache.SetCurrentCopyFileArea(copyFileArea, monitor);
        }

        /// <summary>
        /// use this method to set the current repository.  
        /// Setting to null will not clear the current repository.      
        /// </summary>
        /// <param name="repositoryUrl">Mandatory repository to manage</param>
        public void Set_LCSDefaultRepository(string repositoryUrl)
        {
            // Passing null leaves the current repository in place, as noted above, so it cannot be
            // used to clear the repository.
            CurrentSyncCache.Set_LCSDefaultRepository(repositoryUrl);
        }

        /// <summary>
        /// use this method to set remove all of the cached sync data.
        /// Does not clear the sandbox or the repository.
        /// In the CLI the sandbox and repository information will be 
        /// unset by a call to the command line.
        /// </summary>
        /// <param name="monitor">Optional used for cancellation of I/O operations in future implementation.  Currently not used. </param>
        public void ResetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            // Clears cached sync data but keeps the sandbox and repository. Use
            // UnsetCurrentCopyFileArea to drop those as well.
            CurrentSyncCache.ResetCurrentCopyFileArea(monitor);
        }

        /// <summary>
        /// use this method to clear the sandbox and the repository and
        /// clear the managed sync data cache
        /// </summary>
        /// <param name="monitor">Optional used for cancellation of I/O operations in future implementation.  Currently not used. </param>
        public void UnsetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            // This is the full reset. Afterwards the sandbox and repository must be set again
            // before queries are meaningful.
            CurrentSyncCache.UnsetCurrentCopyFileArea(monitor);
        }

        /// <summary>
        /// Return the workspaces that are loaded in the managed sandbox and containing the repository
        /// that is managed in the scm plugin for eclipse
        /// </summary>
        /// <returns>workspaces that are loaded in the managed sandbox</returns>
        public List<WorkspaceWrapper> GetLoadedWorkspaces()
        {
            // The result is the implementation's list. Callers should not assume it is a copy they
            // may change freely.
            return CurrentSyncCache.GetLoadedWorkspaces();
        }

        /// <summary>
        /// Get the list of loaded components in the managed sandbox.
        /// </summary>
        /// <returns>list of components loaded in the managed sandbox.</returns>
        public List<LoadedComponent> GetLoadedComponents()
        {
            return CurrentSyncCache.GetLoadedComponents();
        }

        /// <summary>
        /// return true if the component is loaded in the sandbox AND the component belongs to the 
        /// selected repository.  Users with multiple repository URLs may only manage content
        /// in one of those repository instances at a time.
        /// </summary>
        /// <param name="repositoryUrl">repository to match</param>
        /// <param name="workspaceItemId">workspace uuid</param>
        /// <param name="componentItemId">component uuid</param>
        /// <returns>return true if the component is loaded in the sandbox</returns>
        public bool IsLoadedComponent(string repositoryUrl, string workspaceItemId, string componentItemId)
        {
            // The match requires all three ids together. A component loaded from a different
            // repository URL yields false.
            return CurrentSyncCache.IsLoadedComponent(repositoryUrl, workspaceItemId, componentItemId);
        }

        /// <summary>
        /// Is there a repository to manage but nothing is loaded into the sandbox.
        /// Also used to determine if a sandbox has been set or is active in the scm plugin.
        /// </summary>
        /// <param name="componentId"></param>
        /// <returns>if up and running with repository, yet no components/workspaces are loaded.</returns>
        public bool IsComponentNotLocal(string componentId)
        {
            // Despite its name, the summary describes a sandbox-level state question, and the
            // component id is passed through unchanged.
            return CurrentSyncCache.IsComponentNotLocal(componentId);
        }

        /// <summary>
        /// Get the workspaces that are loaded in the current sandbox managed by the scm plugin and
        /// have the specified component loaded.  Returns list of workspaces with name, itemid, and
        /// baselineid of the workspace.
        /// </summary>
        /// <param name="repositoryUrl">the repository owning or containing the workspace and component under query</param>
        /// <param name="componentItemId">the id of the component to match in each workspace</param>
        /// <returns>list of workspaces that are loaded with the component</returns>
        public Dictionary<string, string> GetLoadedWorkspacesForComponent(string repositoryUrl, string componentItemId)
        {
            // Limited to workspaces loaded in the current sandbox.
            // GetTrackedWorkspacesForComponent searches beyond it.
            return CurrentSyncCache.GetLoadedWorkspacesForComponent(repositoryUrl, componentItemId);
        }

        /// <summary>
        /// Same as GetLoadedWorkspacesForComponent except this does not look at current 
        /// sandbox but all workspaces and returns the stream, name, itemid, and baselineid.
        /// </summary>
        /// <param name="repositoryUrl">the repository owning or containing the workspace and component under query</param>
        /// <param name="componentItemId">the id of the component to match in each workspace</param>
        /// <returns>list of workspaces that are loaded with the component</returns>
        public Dictionary<string, string> GetTrackedWorkspacesForComponent(string repositoryUrl, string componentItemId)
        {
            // The same shape of result as the loaded variant, but not limited to the current
            // sandbox.
            return CurrentSyncCache.GetTrackedWorkspacesForComponent(repositoryUrl, componentItemId);
        }

        /// <summary>
        /// Return the workspace that can be flowed to the target stream.
        /// </summary>
        /// <param name="streamId">stream to match</param>
        /// <param name="componentId">component to match in the workspace, or "" to match all.</param>
        /// <param name="matchIncoming">return first incoming work area if found</param>
        /// <param name="matchOutgoing">return first outgoing work area if found</param>
        /// <returns></returns>
        public WorkspaceSyncDTO GetLoadedWorkspaceForStream(String streamId, String componentId, Boolean matchIncoming, Boolean matchOutgoing)
        {
            // An empty componentId matches every component. The two flags select which kind of
            // workspace may be returned first.
            return CurrentSyncCache.GetLoadedWorkspaceForStream(streamId, componentId, matchIncoming, matchOutgoing);
        }

        /// <summary>
        /// Is the specified workspace all loaded in the sandbox managed by the scm plugin.
        /// </summary>
        /// <param name="repositoryUrl">owner of the workspace</param>
        /// <param name="workspaceItemId">item id of the workspace in RTC</param>
        /// <returns> TRUE if the workspace is loaded into the managed sandbox.</returns>
        public bool IsWorkspaceLoaded(string repositoryUrl, string workspaceItemId)
        {
            // "All loaded" and "partially loaded" are separate questions with separate methods.
            return CurrentSyncCache.IsWorkspaceLoaded(repositoryUrl, workspaceItemId);
        }

        /// <summary>
        /// Is the specified workspace partially loaded in the sandbox managed by the scm plugin.
        /// </summary>
        /// <param name="repositoryUrl">owner of the workspace</param>
        /// <param name="workspaceItemId">item id of the workspace in RTC</param>
        /// <param name="componentItemIds">List of item ids of the components to be tested for being loaded in RTC.</param>
        /// <returns> TRUE if the workspace is partially loaded into the managed sandbox.</returns>
        public bool IsWorkspacePartiallyLoaded(string repositoryUrl, string workspaceItemId, List<string> componentItemIds)
        {
            // The component ids list defines which components count toward partial loading.
            return CurrentSyncCache.IsWorkspacePartiallyLoaded(repositoryUrl, workspaceItemId, componentItemIds);
        }

        /// <summary>
        /// is the specified resource being ignored by RTC?
        /// </summary>
        /// <param name="resourcePath">file path in the managed sandbox to test</param>
        /// <returns>TRUE if the file path is specified to be ignored by RTC</returns>
        public bool IsIgnored(string resourcePath)
        {
            // Answers from the implementation's ignore rules for paths in the managed sandbox.
            return CurrentSyncCache.IsIgnored(resourcePath);
        }

        /// <summary>
        /// gets the item Id of the versionable item given the sandbox relative path
        /// </summary>
        /// <param name="workspaceId">workspace item id</param>
        /// <param name="componentId">component item id</param>
        /// <param name="path">path in sandbox</param>
        /// <returns>item id for the resource under test</returns>
        public string GetItemId(string workspaceId, string componentId, string path)
        {
            // The path is sandbox-relative, unlike GetSyncStatus, which takes a full path.
            return CurrentSyncCache.GetItemId(workspaceId, componentId, path);
        }


        /// <summary>
        /// Schedule the background job to gather change information on all components contained in managed
        /// sandbox. When the managed sandbox is NOT loaded, then this will gather incoming changes for all
        /// uuids defined by the managed repository.
        /// </summary>
        /// <param name="kinds">
        ///    CombinedChangesJob = sync view at the top level containing the overall status
        ///    BaselineUtil.BaselineJob = baslines in the sync view
        ///    ConflictUtil.ConflictJob = conflict status in sync view
        ///    LocalChangesUtil.LocalChangesJob = local file changes
        ///    IncomingCombinedChangesJob = changes in incoming files and folders in sync view
        ///    IncomingChangesUtil.BaselinesJob = incoming change sets and baselines without files or folders attached
        /// </param>
        public void ScheduleUpdate(JobKind[] kinds)
        {
            // Only schedules work; results arrive later through the implementation's jobs. Callers
            // must not expect the cache to be updated when this returns.
            CurrentSyncCache.ScheduleUpdate(kinds);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files.
        /// </summary>
        /// <param name="versionableIds">versionable itemIds to match (generally these are returned from local changes)</param>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetChangesetDataForOutgoingFiles(string[] versionableIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // This overload always refreshes by passing true, which discards the existing cache.
            // Use the overload with shouldRefresh to read cached data.
            CurrentSyncCache.GetChangesetDataForOutgoingFiles(versionableIds, true, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files.
        /// </summary>
        /// <param name="versionableIds">versionable itemIds to match (generally these are returned from local changes)</param>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="shouldRefresh">FALSE will pull cached info from the namespace.  It is the responsiblity of the caller to ensure cache is up to date.  TRUE will remove the existing cache.</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // With shouldRefresh false the cached data is returned as is, and keeping it current
            // is the caller's job.
            CurrentSyncCache.GetChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out fileSyncData, monitor);
        }
        /// <summary>
        /// Looks data up by change set ids rather than versionable ids, and there is no refresh
        /// flag to pass.
        /// </summary>
        public void GetChangeSetDataForChangeSetIds(string[] changeSetItemIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            CurrentSyncCache.GetChangeSetDataForChangeSetIds(changeSetItemIds, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files.
        /// </summary>
        /// <param name="versionableIds">versionable itemIds to match (generally these are returned from local changes)</param>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Like GetChangesetDataForOutgoingFiles, this overload always forces a refresh.
            CurrentSyncCache.GetActiveChangesetDataForOutgoingFiles(versionableIds, true, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files.
        /// </summary>
        /// <param name="versionableIds">versionable itemIds to match (generally these are returned from local changes)</param>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="shouldRefresh">FALSE will pull cached info from the namespace.  It is the responsiblity of the caller to ensure cache is up to date.  TRUE will remove the existing cache.</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Same refresh rule as the outgoing overload, limited to active change sets.
            CurrentSyncCache.GetActiveChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files.
        /// </summary>
        /// <param name="relativePaths">sandbox relative paths to match</param>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetChangesetDataForOutgoingFilesByPath(IEnumerable<string> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Matches by sandbox-relative paths instead of versionable ids.
            CurrentSyncCache.GetChangesetDataForOutgoingFilesByPath(relativePaths, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of CSharpFileSyncInformation corresponding to outgoing files. Unlike the other version of
        /// GetChangesetDataForOutgoingFiles we return information for all loaded workspaces in the current sandbox.
        /// </summary>
        /// <param name="fileSyncData">information about outgoing/edited files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Covers every loaded workspace in the sandbox rather than a filtered set of files.
            CurrentSyncCache.GetOutgoingChangesetDataForAllWorkspaces(out fileSyncData, monitor);
        }

        /// <summary>
        /// Get outgoing baselines for all components inside all workspaces.
        /// We do not allow a user to submit for a single component inside a workspace
        /// </summary>
        /// <param name="baselineInfos">returned information about the associated baseline</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetOutgoingBaselineInformationForAllWorkspaces(string sandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
        {
            // The sandbox path is passed explicitly instead of taken from the current copy file
            // area.
            CurrentSyncCache.GetOutgoingBaselineInformationForAllWorkspaces(sandbox, out baselineInfos, monitor);
        }

        /// <summary>
        /// Returns an array of IncomingFileSyncInformation corresponding to incoming files.
        /// </summary>
        /// <param name="versionables">versionables f</param>
        /// <param name="versionableIds">versionable itemIds to match (generally these are returned from local changes)</param>
        /// <param name="fileSyncData">information about incoming/unloaded files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetChangesetDataForIncomingFiles(IList<string> versionables, string[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Both the versionables list and the id array are passed through together without
            // checking.
            CurrentSyncCache.GetChangesetDataForIncomingFiles(versionables, versionableIds, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of IncomingFileSyncInformation corresponding to incoming files.
        /// </summary>
        /// <param name="relativePaths">ignored</param>
        /// <param name="fileSyncData">information about incoming/unloaded files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetChangesetDataForIncomingFilesByPath(IEnumerable<string> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Per its own comment the paths are ignored, so the result does not depend on
            // relativePaths.
            CurrentSyncCache.GetChangesetDataForIncomingFilesByPath(relativePaths, out fileSyncData, monitor);
        }

        /// <summary>
        /// Returns an array of IncomingFileSyncInformation corresponding to incoming files, 
        /// without the filtering and instead we grab all incoming files across all components.
        /// </summary>
        /// <param name="fileSyncData">information about incoming/unloaded files</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            // Returns incoming files across all components, with no filtering.
            CurrentSyncCache.GetIncomingChangesetDataForAllWorkspaces(out fileSyncData, monitor);
        }

        /// <summary>
        /// Get incoming baselines for all workspaces 
        /// 
        /// We do not allow a user to accept a single component inside a workspace
        /// </summary>
        /// <param name="baselineInfos">base line sync information</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetIncomingBaslineDataForAllWorkspaces(out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
        {
            // The public name is spelled "Basline" while the forwarded method is spelled
            // "Baseline". Renaming either side affects callers.
            CurrentSyncCache.GetIncomingBaselineDataForAllWorkspaces(out baselineInfos, monitor);
        }

        /// <summary>
        /// Get incoming baselines for all components specified regardless of workspace
        /// </summary>
        /// <param name="componentIds">used in preference when specified; set to null to find ALL incoming; baseline id must be specified.</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetIncomingBaselinesInformation(List<string> componentIds, out BaselineSyncInformation[] baselineData, IProgressMonitor monitor)
        {
            // A null componentIds asks for all incoming baselines.
            CurrentSyncCache.GetIncomingBaselinesInformation(componentIds, out baselineData, monitor);
        }

        /// <summary>
        /// Gets all unresolved changes for versionableIds
        /// </summary>
        /// <param name="versionableIds">versionableIds to match</param>
        /// <param name="bLocalChanges">list of local changes in versionableIds</param>
        /// <param name="bConflictChanges">list of conflict changes in versionableIds</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetUnresolvedChangesDataById(IEnumerable<string> versionableIds, out List<string> bLocalChanges, out List<string> bConflictChanges, IProgressMonitor monitor)
        {
            // Both lists come back through out parameters, so callers get local and conflict
            // changes from a single call.
            CurrentSyncCache.GetUnresolvedChangesDataById(versionableIds, out bLocalChanges, out bConflictChanges, monitor);
        }

        /// <summary>
        /// Gets all unresolved changes for local paths
        /// </summary>
        /// <param name="localFullPaths">localFullPaths to match</param>
        /// <param name="localChanges">list of local changes at versionableIds</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetUnresolvedLocalChangesDataByPath(IEnumerable<string> localFullPaths, out List<string> localChanges, IProgressMonitor monitor)
        {
            // Takes full local paths, while the conflict variant below takes relative paths.
            CurrentSyncCache.GetUnresolvedLocalChangesDataByPath(localFullPaths, out localChanges, monitor);
        }

        /// <summary>
        /// Gets all unresolved conflict changes for paths
        /// </summary>
        /// <param name="relativePaths">relativePaths to match</param>
        /// <param name="conflictChanges">list of conflict changes at relativePaths</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetUnresolvedConflictChangesDataByPath(IEnumerable<string> relativePaths, out List<string> conflictChanges, IProgressMonitor monitor)
        {
            // Paths here are relative, unlike the full paths in the local-change variant.
            CurrentSyncCache.GetUnresolvedConflictChangesDataByPath(relativePaths, out conflictChanges, monitor);
        }

        /// <summary>
        /// Gets all conflict changes in versionableIds
        /// </summary>
        /// <param name="versionableIds">versionableIds to match</param>
        /// <param name="conflictChanges">list of conflict changes in versionableIds</param>
        /// <param name="monitor">progress monitor - optional</param>
        public void GetConflictChangesDataById(IList<string> versionableIds, out List<ConflictFileSyncInfo> conflictChanges, IProgressMonitor monitor)
        {
            // Returns conflict details rather than ids, and does not limit the result to
            // unresolved changes.
            CurrentSyncCache.GetConflictChangesDataById(versionableIds, out conflictChanges, monitor);
        }


        /// <summary>
        /// get the unresolved changes for the loaded workspaces
        /// </summary>
        /// <param name="localChanges"></param>
        /// <param name="monitor"></param>
        public void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] localChanges, IProgressMonitor monitor)
        {
            // Covers every loaded workspace; use the components variant for a subset.
            CurrentSyncCache.GetUnresolvedChangesDataForLoadedWorkspaces(out localChanges, monitor);
        }

        /// <summary>
        /// The dictionary maps a workspace item id to the component item ids to include. This
        /// overload requires a SubProgressMonitor instead of an IProgressMonitor.
        /// </summary>
        public void GetUnresolvedChangesDataForComponents(Dictionary<string, IList<string>> workspaceComponentItemIdsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, SubProgressMonitor monitor)
        {
            CurrentSyncCache.GetUnresolvedChangesDataForComponents(workspaceComponentItemIdsDict, out unresolvedFileSyncInfos, monitor);
        }
        public bool AnyWorkspaceHasCurrentFlowTarget(string sandboxPath)
        {
            // Takes an explicit sandbox path rather than using the current one.
            return CurrentSyncCache.AnyWorkspaceHasCurrentFlowTarget(sandboxPath);
        }

        /// <summary>
        /// Compare local file structure against incoming to see if parent has additions
        /// (ie folders that don't exist yet on disk)
        /// </summary>
        /// <param name="parentFolderFullPath">full path to parent</param>
        /// <param name="monitor"></param>
        /// <returns> TRUE if there are additions UNDER the parent (and ignore parentFolder itself) </returns>
        public bool AreThereAdditionsUnderFolderPath(string parentFolderFullPath, IProgressMonitor monitor)
        {
            // The parent folder itself is not counted; only additions strictly beneath it return
            // true.
            return CurrentSyncCache.AreThereAdditionsUnderFolderPath(parentFolderFullPath, monitor);
        }

        /// <summary>
        /// Static, so it logs through SyncCache_Common regardless of which implementation is
        /// current.
        /// </summary>
        public static void LOG(string msg, TRACING level)
        {
            SyncCache_Common.LOG(msg, level);
        }

        public void TestClear()
        {
            // Reinitializes the current implementation in place. Unlike assigning null to
            // CurrentSyncCache, this keeps the same object.
            CurrentSyncCache.Initialize();
        }

        /// <summary>
        /// get the versionable ids impacted by a local change to the file at sandbox path path
        /// </summary>
        /// <param name="path">the sandbox path to the file for which we need the affected versionables</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>an array of the affected versionables</returns>
        public string[] GetTargetVersionableIdsForLocalChange(string path, IProgressMonitor monitor)
        {
            // A single local path can map to several versionables, so the result is an array.
            return CurrentSyncCache.GetTargetVersionableIdsForLocalChange(path, monitor);
        }

        /// <summary>
        /// Get the name of the versionable
        /// </summary>
        /// <param name="componentId">the id of the component that contains the versionable</param>
        /// <param name="versionableId">the id of the versionable to query</param>
        /// <returns></returns>
        public string GetVersionableName(string componentId, string versionableId)
        {
            // The component id is needed because the versionable is looked up within that
            // component.
            return CurrentSyncCache.GetVersionableName(componentId, versionableId);
        }

        /// <summary>
        /// Get a loaded component
        /// </summary>
        /// <param name="componentItemId"></param>
        /// <returns></returns>
        public ComponentWrapper GetLoadedComponent(string componentItemId)
        {
            // Only loaded components can be returned; see IsLoadedComponent for a check that also
            // takes the repository into account.
            return CurrentSyncCache.GetLoadedComponent(componentItemId);
        }

        /// <summary>
        /// Get the workspace sync information
        /// </summary>
        /// <param name="workspaceSyncInfos"></param>
        /// <param name="monitor"></param>
        public void GetWorkspaceSyncInformation(string sandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor)
        {
            // The sandbox path is given explicitly, as in
            // GetOutgoingBaselineInformationForAllWorkspaces.
            CurrentSyncCache.GetWorkspaceSyncInformation(sandbox, out workspaceSyncInfos, monitor);
        }

        /// <summary>
        /// Get the component sync information
        /// </summary>
        /// <param name="componentSyncInfos"></param>
        /// <param name="monitor"></param>
        public void GetComponentSyncInformation(string sandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor)
        {
            // This is the per-component counterpart of GetWorkspaceSyncInformation, for the same
            // sandbox path.
            CurrentSyncCache.GetComponentSyncInformation(sandbox, out componentSyncInfos, monitor);
        }

        #endregion Public Functions
    }
}
