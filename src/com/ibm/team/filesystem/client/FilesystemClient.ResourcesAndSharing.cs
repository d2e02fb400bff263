/*
 * Conflict resolution, remote file retrieval, resource property lookups and sharing for a copy
 * file area. Most public methods follow one pattern: begin a progress monitor with a fixed number
 * of work units, get a filesystem REST client with a sub-monitor, make one REST call with the rest
 * of the units, and call Done in a finally block so the monitor ends even when a call throws.
 * GetPreviousInRepositoryFile chains a property lookup, a sync status query and the two
 * GetRemoteFile overloads, the last of which writes repository content into a per-version folder
 * under the temp directory. The sharing overloads all end in the private ShareToComponent, which
 * builds a single ParmsShareRequest and hands it to Share.
 */
using System;
using System.Diagnostics;
using System.IO;
using Path = System.IO.Path;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.service.@internal.rest;
using com.ibm.team.process.common;
using com.ibm.team.foundation.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

using Rtc = com.ibm.team.filesystem.rest.client;
using com.ibm.team.RTC.NET.diagnostic;
using RestClient = com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client 
{
	public partial class FilesystemClient {
		/// <summary>
		/// Posts the auto-merge parameters through the REST client for the copy file area. Of the
		/// 10 units, 2 go to obtaining the client and 8 to the request.
		/// </summary>
		public Rtc.conflict.ResolveAutoMergeResultDTO AutoResolve(string cfa, ParmsAutoMerge parms, IProgressMonitor monitor) 
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_auto_resolve, 10);
			try 
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));        
				return client.postAutoResolve(
					parms,
					new SubProgressMonitor(monitor, 8)
				);
			}
			finally 
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Same shape as AutoResolve, but it issues getResolveWithProposed and returns an
		/// evaluation DTO. ResolveWithProposed below takes the same parameter type and posts it
		/// instead.
		/// </summary>
		public Rtc.conflict.ResolveWithProposedEvaluationDTO EvaluateResolveWithProposed(string cfa, ParmsResolveWithProposed parms, IProgressMonitor monitor) 
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_with_proposed, 10);
			try 
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));        
				return client.getResolveWithProposed(
					parms,
					new SubProgressMonitor(monitor, 8)
				);
			}
			finally 
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts the same ParmsResolveWithProposed that EvaluateResolveWithProposed sends with a
		/// GET, and returns a result DTO rather than an evaluation.
		/// </summary>
		public Rtc.conflict.ResolveWithProposedResultDTO ResolveWithProposed(string cfa, ParmsResolveWithProposed parms, IProgressMonitor monitor) 
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_with_proposed, 10);
			try 
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));        
				return client.postResolveWithProposed(
					parms,
					new SubProgressMonitor(monitor, 8)
				);
			}
			finally 
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts resolve-as-merged parameters. It uses the same 2/8 split of units between getting
		/// the client and making the request.
		/// </summary>
		public Rtc.conflict.ResolveAsMergedResultDTO ResolveAsMerged(string cfa, ParmsResolveAsMerged parms, IProgressMonitor monitor) 
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, 10);
			try 
			{
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));        
				return client.postResolveAsMerged(
					parms,
					new SubProgressMonitor(monitor, 8)
				);
			}
			finally 
			{
				monitor.Done();
			}
		}		

		/// <summary>
		/// Returns null without starting any progress work when the repository is null or any of
		/// resourcePath, sandboxPath, wsItemId, compItemId or remotePath is empty. The two target
		/// arguments are optional because they can be computed from the flow target.
		/// </summary>
		public ScmVersionable GetRemoteItemInfo(ITeamRepository repository, string resourcePath, string sandboxPath, string wsItemId, string targetWsItemId, string targetRepositoryUri, string compItemId, string remotePath, IProgressMonitor monitor) 
		{
			if (String.IsNullOrEmpty(resourcePath) || 
				String.IsNullOrEmpty(sandboxPath) || 
				String.IsNullOrEmpty(wsItemId) ||
				String.IsNullOrEmpty(compItemId) ||
				String.IsNullOrEmpty(remotePath) ||
				repository == null) 
			{
				return null;
			}

			// The 20 units split as 10 for the flow target lookup, which only runs when a target
			// is missing, and 10 for the versionable lookup.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 20);

			if (String.IsNullOrEmpty(targetWsItemId) || String.IsNullOrEmpty(targetRepositoryUri)) 
			{
				string flowModel, virtualWs, logicalWs, latestChangeSetUuid;
				bool isReplica, isVirtual;
				// This overwrites both targetWsItemId and targetRepositoryUri even if only one of
				// them was missing. The other out values are not used here, and a failed lookup
				// makes the method return null.
				if (!GetFlowTargetInfo(repository, resourcePath, sandboxPath, wsItemId, compItemId, out targetRepositoryUri, out isReplica, out targetWsItemId,
					out flowModel, out virtualWs, out isVirtual, out logicalWs, out latestChangeSetUuid, new SubProgressMonitor(monitor, 10))) 
				{
					return null;
				}
			}
			
			ScmVersionable lastItem = null;
			try 
			{
				// A target repository the client does not know leaves lastItem null. Any exception
				// from the lookup is traced and also gives null, so callers cannot tell a failure
				// from a missing item.
				ITeamRepository targetRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(targetRepositoryUri);
				if (targetRepository != null) 
				{
					// The path is looked up in the flow target workspace, not in wsItemId, so the
					// result describes remotePath in that target's copy of the component.
					lastItem = ScmClient.DefaultInstance.GetVersionableForPath(targetRepository, "Workspace", targetWsItemId, compItemId, remotePath, false, new SubProgressMonitor(monitor, 10));
				}
			} 
			catch (Exception e) 
			{
				RTCTrace.Exception(e);
				lastItem = null;
			} 
			finally 
			{
				monitor.Done();
			}
			
			return lastItem;
		}  

		/// <summary>
		/// Throws if the resource has no state id. Otherwise it picks a base version: the common
		/// ancestor state on a conflict, the before state on an outgoing change, and the current
		/// state for any other status or no status. All nested calls get a null monitor.
		/// </summary>
		public string GetPreviousInRepositoryFile(string copyFileArea, string resourcePath) {
			ResourcePropertiesDTO properties = GetResourceProperties(copyFileArea, resourcePath, null);
			if(string.IsNullOrEmpty(properties.StateId)) {
				throw new System.Exception(String.Format(FilesystemClientResources.FilesystemClient_error_resource_not_shared, resourcePath));
			}	

			string stateId = null;
			object status;
			SyncStatus? syncStatus = GetSyncStatus(copyFileArea, resourcePath, out status, null);
			if (syncStatus != null) {
				switch (syncStatus.Value) {
					case SyncStatus.Conflict:
						// The "as" casts rely on GetSyncStatus returning a ConflictSyncDTO for
						// Conflict and a ChangeSyncDTO for Outgoing. Any other object type would
						// make the cast yield null and the property access throw.
						stateId = (status as ConflictSyncDTO).CommonAncestorVersionableStateId;
						break;

					case SyncStatus.Outgoing:
						stateId = (status as ChangeSyncDTO).BeforeStateId;
						break;
				}
			}

			// If we couldn't calculate the ancestor uuid, just default to grabbing the current version for this file.
			if (stateId == null) 
			{
				stateId = properties.StateId;
			}

			return GetRemoteFile(copyFileArea, resourcePath, stateId, null);
		}

		/// <summary>
		/// Retrieve a copy of an RTC repository file.
		/// </summary>
		/// <returns>local filepath where the requested version is stored</returns>
		private string GetRemoteFile(string copyFileArea, string resourcePath, string stateId, IProgressMonitor monitor) {
			// Looks up the resource's share, finds the share's repository by id, and delegates to
			// the public overload with the share's context and component ids. An unshared resource
			// or an unconnected repository raises an exception.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_merge_output, 5);
			try 
			{
				ResourcePropertiesDTO properties = GetResourceProperties(copyFileArea, resourcePath, new SubProgressMonitor(monitor, 2));
				if (properties.Shared) 
				{
					ShareDTO share = properties.Share;
					ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(share.RepositoryId);
					if (teamRepo == null) 
					{
						throw new UnknownRepositoryException(share.RepositoryId, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
					}
					// Only the bare file name is passed on, because the public overload rejects
					// names that contain a directory separator.
					string fileName = PathUtil.GetFileNameFromPath(properties.FullPath);
					
					return GetRemoteFile(teamRepo, share.ContextItemId, share.ComponentItemId, properties.ItemId, stateId, fileName, new SubProgressMonitor(monitor, 2));
				} 
				else 
				{
					throw new System.Exception(FilesystemClientResources.FilesystemClient_error_file_not_shared);
				}
			} 
			finally 
			{
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Writes the content of one file state to
		/// &lt;temp&gt;/.jazz/&lt;itemId&gt;&lt;stateId&gt;/&lt;fileName&gt;, marks it read-only
		/// and returns its path. The four units cover the two folders (1 each) and the download
		/// (2).
		/// </summary>
		public string GetRemoteFile(ITeamRepository repository, 
									string workspaceId, 
									string componentId, 
									string itemId, 
									string stateId, 
									string fileName, 
									IProgressMonitor monitor) 
		{
			// Rejects null and any name containing a separator, so the file cannot land outside
			// its per-version folder.
			if (fileName == null || fileName.Contains(Path.DirectorySeparatorChar.ToString())) 
			{
				throw new ArgumentException(String.Format(FilesystemClientResources.FilesystemClient_error_invalid_file_name, fileName));
			}

			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_load_remote_file, 4);
			try 
			{
				// create a folder to place the content
				monitor.Subtask = FilesystemClientResources.FilesystemClient_operation_create_temp_folder;
				string tempFolder = ResilientPath.Combine(Path.GetTempPath(), ".jazz");
				if (!Directory.Exists(tempFolder)) 
				{
					Directory.CreateDirectory(tempFolder);
				}
				monitor.Worked(1);

				// create a folder for this file, to keep it separate from older revisions of the same file
				string tempFileSubFolder = ResilientPath.Combine(tempFolder, itemId + stateId);
				if (!Directory.Exists(tempFileSubFolder))
				{
					Directory.CreateDirectory(tempFileSubFolder);
				}
				monitor.Worked(1);

				// create the temp file
				string tempFile = ResilientPath.Combine(tempFileSubFolder, fileName);
				FileInfo tempFileInfo = new FileInfo(tempFile);
 
				// An existing copy is deleted so that fresh content is written. If the delete
				// still fails, the old file's path is returned at once and nothing is downloaded.
				if (tempFileInfo.Exists) 
				{
					if ((tempFileInfo.Attributes & FileAttributes.ReadOnly) != 0)
						tempFileInfo.Attributes &= ~FileAttributes.ReadOnly; // else it throws UnauthorizedAccessException
					try 
					{
						tempFileInfo.Delete();
					}
					catch (Exception e)  
					{
						RTCTrace.Msg(TraceLevel.Info, "Failed to delete file at path: " + tempFile + ": " + e);
						return tempFile;
					}
				}

				// With no state id, the method returns a new temp file from Path.GetTempFileName
				// rather than the path built above, although both folders have already been
				// created.
				if (System.String.IsNullOrEmpty(stateId)) 
				{
					return Path.GetTempFileName();			
				}

				// The content service comes from the interface manager of the given repository,
				// not from the copy file area's REST client.
				IFilesystemContentService contentService = 
					RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetRemoteContentRestServiceInterface<IFilesystemContentService>();

				// Content is requested by item and state id, scoped by workspaceId and
				// componentId, which may be "-" when called through
				// GetRemoteFileWithContextUnknown.
				ParmsGetContentForFileState parms = new ParmsGetContentForFileState();
				parms.itemId = itemId;
				parms.stateId = stateId;

				byte[] fileContent = null;
				bool versionedContentDeleted = false;
				try{
					fileContent = contentService.getContent(parms, workspaceId, componentId, new SubProgressMonitor(monitor, 2));
				}
				catch (VersionedContentDeletedException) {
					versionedContentDeleted = true;
				}

				// File.Create truncates. The writers dispose the stream, and the read-only flag is
				// set only after the file is closed, on the file's attributes then (tempFileInfo
				// still holds those from before the file was written).
				using (FileStream tempFileStream = File.Create(tempFile)) {
					if (versionedContentDeleted) {
						using (StreamWriter writed = new StreamWriter(tempFileStream)) {
							writed.Write(FilesystemClientResources.VersionedContentDeletedMessage);
						}
					} else {
						using (BinaryWriter writeb = new BinaryWriter(tempFileStream)) {
							writeb.Write(fileContent);
						}
					}
				}
				// The copy is left read-only; a later call for the same item and state clears that
				// flag before deleting the file.
				File.SetAttributes(tempFile, File.GetAttributes(tempFile) | FileAttributes.ReadOnly);
				return tempFile;
			}
			finally 
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Null workspace or component ids become "-" before delegating, so GetRemoteFile never
		/// receives null for either.
		/// </summary>
		public string GetRemoteFileWithContextUnknown(ITeamRepository repository, string workspaceId, string componentId, string itemId, string stateId, string fileName, IProgressMonitor monitor) {
			workspaceId = workspaceId ?? "-";
			componentId = componentId ?? "-";
			return GetRemoteFile(repository, workspaceId, componentId, itemId, stateId, fileName, monitor);
		}

		/// <summary>
		/// Single-path lookup with computeFully false.
		/// </summary>
		public ResourcePropertiesDTO GetResourceProperties(string copyFileArea, string resourcePath, IProgressMonitor monitor) {
			return GetResourceProperties(copyFileArea, resourcePath, false, monitor);
		}

		/// <summary>
		/// Multi-path lookup with computeFully false.
		/// </summary>
		public ResourcePropertiesDTO[] GetResourceProperties(String copyFileArea, string[] resourcePaths, IProgressMonitor monitor) {
			return GetResourceProperties(copyFileArea, resourcePaths, false, monitor);
		}

		/// <summary>
		/// Wraps the path in a one-element array and returns the first result, or null when the
		/// call returns null or an empty array.
		/// </summary>
		public ResourcePropertiesDTO GetResourceProperties(string copyFileArea, string resourcePath, bool computeFully, IProgressMonitor monitor) {
			ResourcePropertiesDTO[] properties = GetResourceProperties(copyFileArea, new string[]{resourcePath}, computeFully, monitor);

			if (properties != null && properties.Length > 0) {
				return properties[0];
			}

			return null;
		}

		/// <summary>
		/// Sends every path in one request. Of the 5 units, 1 goes to obtaining the client for the
		/// copy file area and 4 to the fetch.
		/// </summary>
		public ResourcePropertiesDTO[] GetResourceProperties(string copyFileArea, string[] resourcePaths, bool computeFully, IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 5);
			try {
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = resourcePaths;
				parms.computeFully = computeFully;
				return client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4)).ResourceProperties;

			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Single-path form of GetResourcePropertiesFromOSPaths; it returns null when no result
		/// comes back.
		/// </summary>
		public ResourcePropertiesDTO GetResourcePropertiesFromOSPath(string resourcePath, IProgressMonitor monitor) {
			ResourcePropertiesDTO[] properties = GetResourcePropertiesFromOSPaths(new string[]{resourcePath}, monitor);

			if (properties != null && properties.Length > 0) {
				return properties[0];
			}

			return null;
		}

		/// <summary>
		/// Gets the REST client without a copy file area and always sends computeFully false.
		/// </summary>
		public ResourcePropertiesDTO[] GetResourcePropertiesFromOSPaths(string[] resourcePaths, IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 5);
			try {
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = resourcePaths;
				parms.computeFully = false;
				return client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4)).ResourceProperties;

			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Like the array overload of GetResourceProperties, but it starts 8 units instead of 5
		/// while still giving out 1 for the client and 4 for the fetch.
		/// </summary>
		public ResourcePropertiesDTO[] GetResourcePropertiesFromOSPaths(string copyFileArea, string[] osPaths, bool computeFully, IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_resource_properties, 8);
			try {
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
				ParmsResourceProperties parms = new ParmsResourceProperties();
				parms.fullResourcePaths = osPaths;
				parms.computeFully = computeFully;
				return client.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, 4)).ResourceProperties;

			} finally {
				monitor.Done();
			}
		}
		
		
		/// <summary>
		/// A null change is replaced by an empty one. Its sandboxPath and filePath are then
		/// overwritten, including on a change object the caller passed in. dilemma must not be
		/// null, because its Instruction is read without a check. The change is sent as a
		/// one-element array.
		/// </summary>
		public RestClient.resource.ResourcePropertyChangeResultDTO SetResourceProperties(string sandbox, string resourcePath, ParmsResourcePropertyChange change, InvalidMimeTypeDilemma dilemma, IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_properties, 5);
			try {
				IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));
				ParmsResourcePropertyUpdates parms = new ParmsResourcePropertyUpdates();
				change = change ?? new ParmsResourcePropertyChange();
				change.sandboxPath = sandbox;
				change.filePath = resourcePath;
				parms.resourcePropertyChanges = new ParmsResourcePropertyChange[]{change};
				parms.invalidMimeTypeDilemmaHandler = dilemma.Instruction;
				return client.postResourceProperties(parms, new SubProgressMonitor(monitor, 4));
			} finally {
				monitor.Done();
			}
		}
		

		/// <summary>
		/// Delegates with no parent folder and no new folder path, so the share targets the new
		/// component's root folder.
		/// </summary>
		public Rtc.share.ShareResultDTO ShareToNewComponent(String copyFileArea, ITeamRepository repository, Workspace workspace, String componentName, SourceArtifactVisibility componentScope, bool checkInNewShareChildren,
			string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, IProgressMonitor monitor) 
		{
			return ShareToNewComponent(copyFileArea, repository, workspace, componentName, componentScope, checkInNewShareChildren, shareRoots, ignoreRules, null, null, monitor);
		}

		/// <summary>
		/// Creates the component in the workspace (30 units), reads it back from the workspace by
		/// its id to get a full Component (20), then shares into it (30).
		/// </summary>
		public Rtc.share.ShareResultDTO ShareToNewComponent(string copyFileArea, ITeamRepository repository, Workspace workspace, string componentName, SourceArtifactVisibility componentScope, bool checkInNewShareChildren,
			string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, string parentFolderItemId, string newFolderPath, IProgressMonitor monitor) 
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_sharing, 100);

			try 
			{
				Rtc.core.ComponentDTO componentHandle;
				string workspaceId = workspace.ItemId;
	
				CreateNewComponentForWorkspace(repository, workspace, componentName, componentScope, out componentHandle, new SubProgressMonitor(monitor, 30));
				Component component = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, workspaceId, componentHandle.ItemId, new SubProgressMonitor(monitor, 20));
				return ShareToComponent(copyFileArea, repository, workspaceId, component, checkInNewShareChildren, shareRoots, ignoreRules, parentFolderItemId, newFolderPath, new SubProgressMonitor(monitor, 30));

			}		
			finally 
			{
				monitor.Done();
			}		
		}

		/// <summary>
		/// Shares into an existing component's root folder by passing null for both
		/// parentFolderItemId and newFolderPath.
		/// </summary>
		public Rtc.share.ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository, Workspace workspace, Component component, bool checkInNewShareChildren,
			string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, IProgressMonitor monitor) 
		{
			return ShareToComponent(copyFileArea, repository, workspace.ItemId, component, checkInNewShareChildren, shareRoots, ignoreRules, null, null, monitor);
		}

		/// <summary>
		/// Unwraps the workspace to its item id for the private overload.
		/// </summary>
		public Rtc.share.ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository, Workspace workspace, Component component, bool checkInNewShareChildren,
			string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, string parentFolderItemId, string newFolderPath, IProgressMonitor monitor) 
		{
			return ShareToComponent(copyFileArea, repository, workspace.ItemId, component, checkInNewShareChildren, shareRoots, ignoreRules, parentFolderItemId, newFolderPath, monitor);
		}

		/// <summary>
		/// A component whose ItemId is "new" is identified by name only. Otherwise its item id is
		/// sent along with a parent folder: with parentFolderItemId "new", newFolderPath is created
		/// under the root folder; with any other id, that id is used; with null, the root folder is
		/// used. A root folder of null leaves the parent unset. Exceptions are traced as warnings
		/// and rethrown unchanged.
		/// </summary>
		private Rtc.share.ShareResultDTO ShareToComponent(string copyFileArea, ITeamRepository repository, string workspaceItemId, Component component, bool checkInNewShareChildren,
			string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, string parentFolderItemId, string newFolderPath, IProgressMonitor monitor) 
		{
			try {
				ParmsShareRequest share = new ParmsShareRequest();
				share.workspace = new ParmsWorkspace();
				share.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				share.workspace.workspaceItemId = workspaceItemId;
				if (component.ItemId.Equals("new")) 
				{
					share.componentName = component.Name;
				}
				else 
				{
					share.componentItemId = component.ItemId;
					if (parentFolderItemId != null) {
						if (parentFolderItemId.Equals("new")) {
							share.newFolderPath = newFolderPath;
							if(component.RootFolder != null) {
								share.parentFolderItemId = component.RootFolder.ItemId;
							}
						} else {
							share.parentFolderItemId = parentFolderItemId;
						}
					} else {
						if(component.RootFolder != null) {
							share.parentFolderItemId = component.RootFolder.ItemId;
						}
					}
				}

				// Rooted share roots are made relative to copyFileArea with GetRelativePath, while
				// relative ones pass through as given. shareRoots must not be null.
				string[] relativeShareRoots = new string[shareRoots.Length];
				for(int i=0; i<shareRoots.Length ;i++) {
					string root = shareRoots[i];
					relativeShareRoots[i] = ResilientPath.IsPathRooted(root) == true ? GetRelativePath(root, copyFileArea) : root;
				}
				share.itemsToShare = relativeShareRoots;
				share.sandboxPath = copyFileArea;
				share.ignoreRules = ignoreRules;

				// The caller's monitor goes straight to Share, since this method starts no
				// progress work of its own.
				return Share(copyFileArea, checkInNewShareChildren, new ParmsShareRequest[]{share}, monitor);
				
			} catch (Exception e) {
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Passes null for the argument after component. Because workspace is passed by ref, the
		/// callee can replace the caller's workspace string.
		/// </summary>
		public Rtc.share.ShareResultDTO ShareToNewWorkspace(ref String workspace, String copyFileArea, ITeamRepository repository, String newWorkspaceName,
			Workspace seedWorkspace, Component component, bool checkInNewShareChildren, string[] shareRoots, ParmsJazzIgnoreRule[] ignoreRules, IProgressMonitor monitor) 
		{
			return ShareToNewWorkspace(ref workspace, copyFileArea, repository, newWorkspaceName, seedWorkspace,component,null, checkInNewShareChildren, shareRoots, ignoreRules, monitor);			
		}
	}
}
