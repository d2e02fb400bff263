/*
 * Sends check-in, undo, sync-view, patch, activation and share requests to the filesystem REST
 * client that serves a given copy file area. Most public operations follow one pattern: open the
 * caller's progress monitor with a fixed work total, get the client from the default
 * FSServiceInterfaceManager, make a single REST call on sub-monitors, and call Done in a finally
 * block. The public check-in overloads build a ParmsCheckInChanges from components, shareables or
 * versionables, fill in default dilemma handlers where the caller passed null, and reach the REST
 * service through CheckInChanges(cfa, parms, monitor). That method adds check-in options and a
 * pre-operation refresh mode before posting. ShareToNewWorkspace creates a workspace, and a
 * component if needed, before handing the actual share to ShareToComponent.
 */
namespace com.ibm.team.filesystem.client
{
	using System;
	using System.Collections.Generic;

	using com.ibm.team.filesystem.client.resources;

	using com.ibm.team.filesystem.rest.client.core;
	using com.ibm.team.filesystem.rest.client.patch;
	using com.ibm.team.filesystem.rest.client.share;
	using com.ibm.team.filesystem.rest.client.resource;
	using com.ibm.team.filesystem.rest.client.changeset;
	using com.ibm.team.filesystem.rest.client.sync;

	using com.ibm.team.repository.common;
	using com.ibm.team.repository.client;

	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.core.client;

	using com.ibm.team.scm;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.rest.dto;
	using ComponentDTO = com.ibm.team.filesystem.rest.client.core.ComponentDTO;
	using com.ibm.team.filesystem.client.rest.parameters;

	using com.ibm.team.filesystem.service.rest;



	using com.ibm.team.filesystem.client.dilemma;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.foundation.core.io;
	using com.ibm.team.scm.common.preferences;
	using System.Collections.Concurrent;
	using com.ibm.team.foundation.core.preferences;
	using System.Runtime.Serialization.Json;


	public partial class FilesystemClient
	{
		/// <summary>
		/// Checks in one component of one workspace by wrapping them in a single-element components
		/// array. A null commit or out-of-sync handler is replaced by the Instruction of a newly
		/// created CommitDilemma or OutOfSyncDilemma. The request then goes through the shared
		/// CheckInChanges path.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInComponents(String copyFileArea, String repositoryUrl, String workspaceItemId, String componentItemId, ParmsCommitDilemmaHandler commitDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, IProgressMonitor monitor)
		{
			ParmsCheckInChanges parms = new ParmsCheckInChanges();
			parms.components = new ParmsCheckInComponentRequest[1];
			parms.components[0] = new ParmsCheckInComponentRequest();
			parms.components[0].componentItemId = componentItemId;
			parms.components[0].workspace = new ParmsWorkspace();
			parms.components[0].workspace.workspaceItemId = workspaceItemId;
			parms.components[0].workspace.repositoryUrl = repositoryUrl;

			if (commitDilemmaHandler != null)
			{
				parms.commitDilemmaHandler = commitDilemmaHandler;
			}
			else
			{
				CommitDilemma handler = new CommitDilemma();
				parms.commitDilemmaHandler = handler.Instruction;
			}
			if (outOfSyncDilemmaHandler != null)
			{
				parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
			}
			else
			{
				OutOfSyncDilemma handler = new OutOfSyncDilemma();
				parms.outOfSyncInstructions = handler.Instruction;
			}
			return CheckInChanges(copyFileArea, parms, monitor);
		}


		/// <summary>
		/// The shared end point for the check-in overloads in this class. Of the 10 work units, 2
		/// go to obtaining the REST client and 8 to the post, so progress advances in that
		/// proportion.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String cfa, ParmsCheckInChanges parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_checking_in_resources, 10);
			IFilesystemRestClient client;
			try
			{
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				
				// A null result leaves parms.checkInOptions as the caller set it instead of
				// clearing it.
				ParmsCheckInOptions checkInOptions = GetCheckInOptions();
				if (checkInOptions != null)
				{
					parms.checkInOptions = checkInOptions;
				}
				ParmsPreOperationRefresh parmsPreOperationRefresh = new ParmsPreOperationRefresh();
				// Refresh mode is "complete" only when checking for changes before upload is
				// enabled and automatic sync of external changes is disabled. For example, with
				// both preferences true the mode is "none". Any mode already on parms is
				// overwritten.
				if (ScmPreferences.Instance.CheckForChangesBeforeUpload && ! ScmPreferences.Instance.SyncExternalChangesAutomatically)
				{
					parmsPreOperationRefresh.refreshMode = "complete";
				}
				else
				{
					parmsPreOperationRefresh.refreshMode = "none";
				}
				parms.preoperationRefresh = parmsPreOperationRefresh;

				return client.postCheckInChanges(parms, new SubProgressMonitor(monitor, 8));
				
			}
			finally
			{
				// Runs in finally so the monitor is completed even when getting the client or the
				// post throws.
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts the caller's undo-local-changes parameters unchanged. Work is split 2/8 between
		/// getting the client and the post, as in CheckInChanges.
		/// </summary>
		public UndoLocalChangesResultDTO UndoLocalChanges(String cfa, ParmsUndoLocalChanges parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_undo_local_changes, 10);
			IFilesystemRestClient client;
			try
			{
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postUndoLocalChanges(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Same pattern as UndoLocalChanges, but posts an undo of changes that are already checked
		/// in.
		/// </summary>
		public UndoCheckedInChangesResultDTO UndoCheckedInChanges(String cfa, ParmsUndoCheckedInChanges parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_undo_checked_in_changes, 10);
			IFilesystemRestClient client;
			try
			{
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postUndoCheckedInChanges(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Same pattern as UndoLocalChanges, but posts an undo of merges.
		/// </summary>
		public UndoMergesResultDTO UndoMerges(String cfa, ParmsUndoMerges parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_undo_merges, 10);
			IFilesystemRestClient client;
			try
			{
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postUndoMerges(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Convenience overload that takes the repository URL from the repository's connection
		/// info. A null repository fails here before any monitor work begins.
		/// </summary>
		public void Activate(String copyFileArea, ITeamRepository repository, String workspaceItemId, IProgressMonitor monitor)
		{
			Activate(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspaceItemId, monitor);
		}

		public void Activate(String copyFileArea, String repositoryURL, String workspaceItemId, IProgressMonitor monitor)
		{
			IFilesystemRestClient client = null;
			// The progress label depends on the mode of operation: CLIENT_SCM gets the
			// set-workarea message, and every other mode gets the set-cfa message.
			string op =
				ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM) ? FilesystemClientResources.SyncCache_operation_set_workarea : FilesystemClientResources.SyncCache_operation_set_cfa;

			monitor = ProgressMonitorUtil.BeginWork(monitor, op, 10);
			try
			{
				// Here the 10 units are split evenly, 5 for obtaining the client and 5 for the
				// activate post.
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

				ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
				parmsWorkspace.repositoryUrl = repositoryURL;
				parmsWorkspace.workspaceItemId = workspaceItemId;

				ParmsActivate parms = new ParmsActivate();
				// Only one workspace is ever activated per call, although ParmsActivate accepts an
				// array.
				parms.workspaces = new ParmsWorkspace[] { parmsWorkspace };

				client.postActivate(parms, new SubProgressMonitor(monitor, 5));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Fetches the sync view for the copy file area. It takes no parameters beyond the area,
		/// and all the work happens in the client's getSyncView.
		/// </summary>
		public SyncViewDTO GetSyncView(String copyFileArea, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
				return client.getSyncView(new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Identical to GetSyncView except that it calls getJoinSyncView. It reuses the same
		/// compute-pending-changes progress label.
		/// </summary>
		public SyncViewDTO GetJoinSyncView(String copyFileArea, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
				return client.getJoinSyncView(new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Identical to GetSyncView except that it calls getRefreshSyncView.
		/// </summary>
		public SyncViewDTO GetRefreshSyncView(String copyFileArea, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
				return client.getRefreshSyncView(new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Passes the caller's pending-patch query straight to the client, with 2/8 progress
		/// weighting.
		/// </summary>
		public PendingPatchesDTO GetPendingPatches(String cfa, ParmsPendingPatches parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_pending_patches, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.getPendingPatches(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts a merge of patches into the workspace and returns the client's merge result
		/// unchanged.
		/// </summary>
		public MergePatchDTO MergePatches(String cfa, ParmsMergePatch parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_merging_into_workspace, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				return client.postMergePatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts a patch removal. No result is returned, so failures surface only as exceptions
		/// from the client.
		/// </summary>
		public void RemovePatches(String cfa, ParmsRemovePatch parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_removing_from_workspace, 10);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				client.postRemovePatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Single-path wrapper: the path becomes a one-element array for
		/// RefreshResourcesInBackground.
		/// </summary>
		public void RefreshResourceInBackground(String copyFileArea, String path)
		{
			RefreshResourcesInBackground(copyFileArea, new string[] { path });
		}


		/// <summary>
		/// The monitor is given 100 units, and the final share takes 80 of them. The ref parameter
		/// workspace is overwritten with the new workspace's item id as soon as that workspace
		/// exists, so the caller sees it even if the later share throws.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.share.ShareResultDTO ShareToNewWorkspace(ref String workspace, String copyFileArea, ITeamRepository repository, String newWorkspaceName, Workspace seedWorkspace, Component component, com.ibm.team.scm.common.SourceArtifactVisibility componentScope, bool checkInNewShareChildren, String[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_sharing, 100);
			try
			{
				bool createNewComponent = false;
				List<string> components = null;

				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				// Three cases. A null component means one is created later, inside the new
				// workspace. A component whose ItemId is "new" is created first from
				// seedWorkspace. Any other component is added by its existing id.
				if (component == null)
				{
					// wants the default component or new component!
					createNewComponent = true;
				}
				else if ("new".Equals(component.ItemId))
				{
					// create and new component
					ComponentDTO newComponent;
					// If creation returns no component, components stays null and the workspace is
					// created without this component. The RootFolder scan below then finds no
					// match.
					CreateNewComponentForWorkspace(repository, seedWorkspace, component.Name, null, out newComponent, new SubProgressMonitor(monitor, 6));
					if (newComponent != null)
					{
						component.ItemId = newComponent.ItemId;
						components = new List<string>();
						components.Add(component.ItemId);
					}
				}
				else
				{
					components = new List<string>();
					components.Add(component.ItemId);
					// In the existing-component case no creation call runs, so 9 units are
					// reported as done in its place.
					monitor.Worked(9);
				}
				// Creates the workspace from seedWorkspace with the chosen component ids. When
				// components is null, no component list is passed.
				WorkspaceDetailsDTO aNewWorkspace = CreateWorkspaceDetails(repository, newWorkspaceName, null, false, null, null, null, seedWorkspace, false, components, null, new SubProgressMonitor(monitor, 5));
				workspace = aNewWorkspace.ItemId;
				// The component handle passed in has no root folder. It gets one from the matching
				// entry in the new workspace, and the scan stops at the first item id match.
				if (!createNewComponent && aNewWorkspace.Components != null)
				{
					// scan components to find the one we added
					foreach (WorkspaceComponentDTO aComp in aNewWorkspace.Components)
					{
						if (aComp.ItemId == component.ItemId)
						{
							component.RootFolder = new FolderHandle() {ItemId = aComp.RootFolder};
							break;
						}
					}
				}
				// The component is created only now, because it must be created inside the
				// just-created workspace. It is named after the new workspace and uses
				// componentScope for visibility.
				if (createNewComponent)
				{
					// publish the new component
					WorkspaceDTO fromWorkspace = ScmClient.DefaultInstance.GetWorkspace(repository, workspace, new SubProgressMonitor(monitor, 3));
					if (fromWorkspace != null)
					{
						ComponentDTO aComponent;
						CreateNewComponentForWorkspace(repository, fromWorkspace.Workspace, newWorkspaceName, componentScope, out aComponent, new SubProgressMonitor(monitor, 5));
						if (aComponent != null)
						{
							// The component is re-read from the workspace so that ShareToComponent
							// gets the workspace's view of it. If the workspace or the new
							// component comes back null, component stays null.
							component = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, workspace, aComponent.ItemId, new SubProgressMonitor(monitor, 10));
						}
					}
				}
				// The share targets aNewWorkspace.ItemId, which is the same value already assigned
				// to the ref parameter.
				return ShareToComponent(copyFileArea, repository, aNewWorkspace.ItemId, component, checkInNewShareChildren, shareRoots, ignoreRules, null, null, new SubProgressMonitor(monitor, 80));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Builds a ParmsShare for the given share requests. It always continues when multiple
		/// sandboxes are involved, and it uses default sandbox-update and commit dilemma
		/// instructions. The monitor has an empty label and 5 units, with 1 for the client and 4
		/// for the post.
		/// </summary>
		private com.ibm.team.filesystem.rest.client.share.ShareResultDTO Share(String copyFileArea, bool checkInNewShareChildren, ParmsShareRequest[] shareRequests, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, "", 5);
			try
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				// This local is not used again in this method.
				ScmClient scmClient = ScmClient.DefaultInstance;
				ParmsShare parmsShare = new ParmsShare();
				parmsShare.checkInNewShareChildren = checkInNewShareChildren;
				parmsShare.shareRequests = shareRequests;
				parmsShare.multipleSandboxInstruction = "continue";
				parmsShare.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
				parmsShare.commitDilemmaHandler = new CommitDilemma().Instruction;
				return client.postShare(parmsShare, new SubProgressMonitor(monitor, 4));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Single-resource wrapper around the array overload.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String copyFileArea, String resourceToCheckIn, IProgressMonitor monitor)
		{
			return CheckInChanges(copyFileArea, new String[] { resourceToCheckIn }, monitor);
		}

		/// <summary>
		/// Only the first resource's properties are read, and they decide for the whole array. If
		/// that resource is not shared, nothing is posted and the method returns null after
		/// reporting the remaining 5 units. An empty array fails at the first index access.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String copyFileArea, String[] resourcesToCheckIn, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_checking_in_resources, 10);
			CheckInResultDTO result = null;
			try
			{

				ResourcePropertiesDTO resourceProps = GetResourceProperties(copyFileArea, resourcesToCheckIn[0], new SubProgressMonitor(monitor, 5));

				if (resourceProps.Shared)
				{

					// Rooted paths are replaced in place, so the caller's array holds relative
					// paths after this call.
					for (int i = 0; i < resourcesToCheckIn.Length; i++)
					{
						// the send to server sync-tasks expect repo relative paths.
						if (ResilientPath.IsPathRooted(resourcesToCheckIn[i]) == true)
						{
							resourcesToCheckIn[i] = GetRelativePath(resourcesToCheckIn[i]);
						}
					}

					monitor.Subtask = String.Format(FilesystemClientResources.FilesystemClient_operation_checking_in_resource, resourcesToCheckIn[0]);
					// The repository URL comes from the first resource's share. Every resource in
					// the array is therefore checked in against that one repository.
					String repoURL = GetRepositoryUrl(resourceProps.Share.RepositoryId);
					// No change set id is passed, so no changeSet is attached to the request. All
					// dilemma handlers are null, so the defaults in CheckInShareables apply.
					result = CheckInShareables(copyFileArea, repoURL, null, String.Empty, resourcesToCheckIn, null, null, null, new SubProgressMonitor(monitor, 5));
				}
				else
				{
					monitor.Worked(5);
				}
				return result;
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Builds one shareables request rooted at the copy file area. It holds every resource path
		/// and goes to the shared CheckInChanges path.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInShareables(String copyFileArea, String repositoryURL, String changeSetItemId, String newChangeSetComment, String[] resourcesToCheckIn, ParmsCommitDilemmaHandler commitDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, ParmsSandboxUpdateDilemmaHandler updateDilemmaHandler, IProgressMonitor monitor)
		{
			ParmsCheckInChanges parms = new ParmsCheckInChanges();
			ParmsCheckInShareablesRequest checkInRequest = new ParmsCheckInShareablesRequest();
			checkInRequest.sandboxPath = copyFileArea;
			// A null or empty change set id leaves changeSet unset. Only a non-empty id attaches
			// an existing change set, paired with the repository URL.
			if (!String.IsNullOrEmpty(changeSetItemId))
			{
				checkInRequest.changeSet = new ParmsChangeSet();
				checkInRequest.changeSet.repositoryUrl = repositoryURL;
				checkInRequest.changeSet.changeSetItemId = changeSetItemId;
			}
			// Only null is skipped here, so an empty comment string is still sent.
			if (newChangeSetComment != null)
			{
				checkInRequest.newChangeSetComment = newChangeSetComment;
			}
			checkInRequest.resourcesToCheckIn = resourcesToCheckIn;
			parms.paths = new ParmsCheckInShareablesRequest[] { checkInRequest };

			if (commitDilemmaHandler != null)
			{
				parms.commitDilemmaHandler = commitDilemmaHandler;
			}
			else
			{
				CommitDilemma commitDilemma = new CommitDilemma();
				parms.commitDilemmaHandler = commitDilemma.Instruction;
			}
			if (outOfSyncDilemmaHandler != null)
			{
				parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
			}
			else
			{
				OutOfSyncDilemma outOfSyncDilemma = new OutOfSyncDilemma();
				parms.outOfSyncInstructions = outOfSyncDilemma.Instruction;
			}
			// Unlike the component and versionable overloads, this one also sets a sandbox-update
			// handler, using a new UpdateSandboxDilemma's Instruction when none is given.
			parms.sandboxUpdateDilemmaHandler = updateDilemmaHandler ?? new UpdateSandboxDilemma().Instruction;

			return CheckInChanges(copyFileArea, parms, monitor);
		}

		/// <summary>
		/// Checks in versionables by workspace and component rather than by sandbox path. The
		/// change-set and comment rules match CheckInShareables: the change set id is sent only
		/// when it is non-empty, and the comment whenever it is non-null. No sandbox-update handler
		/// is set.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInVersionables(String copyFileArea, String repositoryURL, String workspaceItemId, String componentItemId, String changeSetItemId, String newChangeSetComment, String[] versionablesToCheckIn, ParmsCommitDilemmaHandler commitDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, IProgressMonitor monitor)
		{
			ParmsCheckInChanges parms = new ParmsCheckInChanges();
			com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest checkInRequest = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest();
			checkInRequest.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
			checkInRequest.workspace.repositoryUrl = repositoryURL;
			checkInRequest.workspace.workspaceItemId = workspaceItemId;
			checkInRequest.componentItemId = componentItemId;

			if (!String.IsNullOrEmpty(changeSetItemId))
			{
				checkInRequest.changeSetItemId = changeSetItemId;
			}
			if (newChangeSetComment != null)
			{
				checkInRequest.newChangeSetComment = newChangeSetComment;
			}
			checkInRequest.versionablesToCheckIn = versionablesToCheckIn;
			parms.versionables = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest[] { checkInRequest };

			if (commitDilemmaHandler != null)
			{
				parms.commitDilemmaHandler = commitDilemmaHandler;
			}
			else
			{
				CommitDilemma handler = new CommitDilemma();
				parms.commitDilemmaHandler = handler.Instruction;
			}
			if (outOfSyncDilemmaHandler != null)
			{
				parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
			}
			else
			{
				OutOfSyncDilemma handler = new OutOfSyncDilemma();
				parms.outOfSyncInstructions = handler.Instruction;
			}
			return CheckInChanges(copyFileArea, parms, monitor);
		}

		/// <summary>
		/// Builds one component request per distinct loaded component. Each request carries the
		/// workspace of that component's workspace artifact, plus the shared change set id and
		/// comment.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInComponents(String copyFileArea, List<ComponentArtifact> componentArtifacts, String changeSetItemId, String newChangeSetComment, ParmsCommitDilemmaHandler commitDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, IProgressMonitor monitor)
		{
			ParmsCheckInChanges parms = new ParmsCheckInChanges();
			List<ParmsCheckInComponentRequest> checkInComponents = new List<ParmsCheckInComponentRequest>();
			List<String> existIds = new List<String>();
			foreach (ComponentArtifact componentArtifact in componentArtifacts)
			{
				// Unloaded components are skipped, and a repeated component id keeps its first
				// occurrence. For example, artifacts A in ws1, A in ws2 and an unloaded B yield a
				// single request for A in ws1.
				if (componentArtifact.component.Loaded && !existIds.Contains(componentArtifact.component.ComponentItemId))
				{
					existIds.Add(componentArtifact.component.ComponentItemId);
					ParmsCheckInComponentRequest aCheckInComponent = new ParmsCheckInComponentRequest();
					aCheckInComponent.componentItemId = componentArtifact.component.ComponentItemId;
					aCheckInComponent.workspace = new ParmsWorkspace();
					aCheckInComponent.workspace.workspaceItemId = componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					aCheckInComponent.workspace.repositoryUrl = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					aCheckInComponent.changeSetItemId = changeSetItemId;
					aCheckInComponent.newChangeSetComment = newChangeSetComment;
					checkInComponents.Add(aCheckInComponent);
				}
			}
			// If nothing qualifies, an empty components array is still posted through
			// CheckInChanges.
			parms.components = checkInComponents.ToArray();

			// Null handlers fall back to default CommitDilemma and OutOfSyncDilemma instructions,
			// as in the single-component overload.
			if (commitDilemmaHandler != null)
			{
				parms.commitDilemmaHandler = commitDilemmaHandler;
			}
			else
			{
				CommitDilemma handler = new CommitDilemma();
				parms.commitDilemmaHandler = handler.Instruction;
			}
			if (outOfSyncDilemmaHandler != null)
			{
				parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
			}
			else
			{
				OutOfSyncDilemma handler = new OutOfSyncDilemma();
				parms.outOfSyncInstructions = handler.Instruction;
			}
			return CheckInChanges(copyFileArea, parms, monitor);
		}
	}
}
