/*
 * Declares a cache of sandbox sync state: the current sandbox and copy file area, the default
 * repository, and the loaded workspaces and components. It also covers ignored paths and per-file
 * incoming, outgoing, unresolved and conflict change data. ScheduleUpdate takes the JobKind values
 * that name which kinds of data to refresh. GetSyncView and RaiseSyncViewEvent expose the sync
 * view. Most queries return their results through out parameters rather than return values. The
 * long-running queries also take an IProgressMonitor.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client
{
	/// <summary>
	/// Levels of tracing detail, from off to the most verbose.
	/// </summary>
	public enum TRACING
	{
		none,       // tracing off
		events,     // trace events
		all        // also tracing list and break
	}

	/// <summary>
	/// Names the kinds of cached data that ScheduleUpdate can be asked to refresh; a caller passes
	/// one or more of them in an array.
	/// </summary>
	public enum JobKind
	{
		SyncViewDTO,
		IgnoredResourcesDTO,
		LockedResourcesDTO,
		ChangeSetSyncDTO
	}

	public interface ISyncCache
	{
		SandboxWorkingCopy CurrentSandbox { get; }
		string Sandbox { get; }
		ITeamRepository LCS_DefaultRepository { get; }

		/// <summary>
		/// The copy file area is read with GetCopyFileArea and changed with the Set, Reset and
		/// Unset methods below, and the last three take a progress monitor.
		/// </summary>
		string GetCopyFileArea();
		ITeamRepository Get_LCSDefaultRepository();
		void SetCurrentCopyFileArea(string copyFileArea, IProgressMonitor monitor);
		/// <summary>
		/// Takes the repository as a URL string, while both getters hand back an ITeamRepository.
		/// </summary>
		void Set_LCSDefaultRepository(string repositoryUrl);
		void ResetCurrentCopyFileArea(IProgressMonitor monitor);
		void UnsetCurrentCopyFileArea(IProgressMonitor monitor);

		// -s [sandbox-descr] [-r [repository-URL]]
		string GetSyncViewDescription();

		/*
 * Performance helpers
 */
		bool IsComponentNotLocal(string componentId);
		/// <summary>
		/// Takes a resource path and answers whether that resource is ignored.
		/// </summary>
		bool IsIgnored(string resourcePath);
		string GetItemId(string workspaceId, string componentId, string path);
		string GetComponentName(string componentId);

		List<WorkspaceWrapper> GetLoadedWorkspaces();
		/// <summary>
		/// Both lookups take a repository URL and a component item id and return a string-to-string
		/// dictionary.
		/// </summary>
		System.Collections.Generic.Dictionary<string, string> GetLoadedWorkspacesForComponent(string repositoryUrl, string componentItemId);
		System.Collections.Generic.Dictionary<string, string> GetTrackedWorkspacesForComponent(string repositoryUrl, string componentItemId);
		/* Given a stream id and a component find the workspace loaded with that configuration or null */
		WorkspaceSyncDTO GetLoadedWorkspaceForStream(string streamId, string componentId, bool matchIncoming, bool matchOutgoing);
		/// <summary>
		/// Workspace and component are named by item id, and the repository by URL.
		/// </summary>
		bool IsLoadedComponent(string repositoryUrl, string workspaceItemId, string componentItemId);
		List<LoadedComponent> GetLoadedComponents();
		ComponentWrapper GetLoadedComponent(string componentItemId);
		bool IsWorkspaceLoaded(string repositoryUrl, string workspaceItemId);
		/// <summary>
		/// Unlike IsWorkspaceLoaded, this also takes the component item ids to check within that
		/// workspace.
		/// </summary>
		bool IsWorkspacePartiallyLoaded(string repositoryUrl, string workspaceItemId, List<string> componentItemIds);

		/// <summary>
		/// Takes an array, so a single call can request several kinds at once.
		/// </summary>
		void ScheduleUpdate(JobKind[] kinds);
		SyncViewDTO GetSyncView();
		void RaiseSyncViewEvent();

		/*
         * File changes data
         */
		SyncInfo GetSyncStatus(string resourcePath);
		/// <summary>
		/// Returns the status of the whole sandbox as one string, while GetSyncStatus returns a
		/// SyncInfo for a single resource path.
		/// </summary>
		string GetSandboxSyncStatus();

		/*
 * File change data
 */
		void GetChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		/// <summary>
		/// Same parameters as GetChangesetDataForOutgoingFiles.
		/// </summary>
		void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		void GetChangeSetDataForChangeSetIds(string[] changeSetItemIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		/// <summary>
		/// Of the "all workspaces" queries, only this one also takes a sandbox path.
		/// </summary>
		void GetOutgoingBaselineInformationForAllWorkspaces(string sandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor);
		void GetChangesetDataForIncomingFiles(IList<string> versionables, string[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		void GetChangesetDataForIncomingFilesByPath(IEnumerable<string> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		void GetIncomingBaselineDataForAllWorkspaces(out BaselineSyncInformation[] incomingBaselineInfos, IProgressMonitor monitor);
		void GetIncomingBaselinesInformation(List<string> componentIds, out BaselineSyncInformation[] baselineData, IProgressMonitor monitor);
		void Initialize();
		/// <summary>
		/// Takes versionable ids and returns two separate out lists, one of local changes and one
		/// of conflicting changes.
		/// </summary>
		void GetUnresolvedChangesDataById(IEnumerable<string> versionableIds, out List<string> bLocalChanges, out List<string> bConflictChanges, IProgressMonitor monitor);
		void GetUnresolvedLocalChangesDataByPath(IEnumerable<string> localFullPaths, out List<string> localChanges, IProgressMonitor monitor);
		void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] localChanges, IProgressMonitor monitor);
		/// <summary>
		/// The dictionary maps a workspace to the component item ids to query in it.
		/// </summary>
		void GetUnresolvedChangesDataForComponents(Dictionary<string, IList<string>> workspaceComponentItemIdsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, IProgressMonitor monitor);
		void GetConflictChangesDataById(IEnumerable<string> versionableIds, out List<ConflictFileSyncInfo> bConflictChanges, IProgressMonitor monitor);
		void GetUnresolvedConflictChangesDataByPath(IEnumerable<string> relativePaths, out List<string> conflictChanges, IProgressMonitor monitor);
		void GetChangesetDataForOutgoingFilesByPath(IEnumerable<string> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
		/// <summary>
		/// Maps one local path to a string array of versionable ids.
		/// </summary>
		string [] GetTargetVersionableIdsForLocalChange(string path, IProgressMonitor monitor);
		string GetVersionableName(string componentId, string versionableId);

		bool AreThereAdditionsUnderFolderPath(string parentFolderFullPath, IProgressMonitor monitor);
		bool AnyWorkspaceHasCurrentFlowTarget(string sandboxPath);
		/// <summary>
		/// Both take a sandbox path and return one info array through an out parameter.
		/// </summary>
		void GetWorkspaceSyncInformation(string sandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor);
		void GetComponentSyncInformation(string sandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor);
	}
}
