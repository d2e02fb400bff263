/*
 * Collects the source-control properties of one local file or folder for display.
 * GetResourceProperties refreshes the resource, asks the filesystem client for a
 * ResourcePropertiesDTO and hands it to FillInProperties. FillInProperties copies the basic fields
 * and the share's component, workspace and repository. When computeFully is set it also queries
 * flow targets, locks and remote deletion, and it then works out a read-access label.
 * GetIgnoredResourceProperties builds a path-only result without contacting any service, and
 * ShowJazzPropertiesDialog opens the modal property browser for a path.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.Collections.Generic;

using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.common.rest;
using com.ibm.team.repository;
using System.Collections;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ResourcePropertyData
    {
        public string RepositoryUUID { get; private set; }
        public string RepositoryURI { get; private set; }
        public string TargetIncomingRepositoryURI { get; set; }
        public string TargetIncomingRepositoryUUID { get; private set; }
        public string TargetIncomingWorkspaceId { get; set; }
        public string TargetOutgoingRepositoryURI { get; set; }
        public string TargetOutgoingRepositoryUUID { get; private set; }
        public string TargetOutgoingWorkspaceId { get; set; }
        public string SandboxPath { get; private set; }
        public string WorkspaceName { get; private set; }
        public string WorkspaceId { get; private set; }
        public string ComponentName { get; private set; }
        public string ComponentId { get; private set; }
        public string Path { get; private set; }
        public string LocalFullPath { get; private set; }
        public string FullPath { get; private set; }
        public string RemotePath { get; set; }
        public string ShareName { get; private set; }
        public string VersionableItemType { get; private set; }
        public string ItemId { get; private set; }
        public string StateId { get; set; }
        public bool IsShared { get; private set; }
        public bool IsIgnored { get; private set; }
        public bool IsLocal { get; private set; }
        public bool IsRemote { get; private set; }
        public bool IsDirty { get; private set; }
        public bool IsLocked { get; set; }
        public string LockedBy { get; set; }
        public bool IsDeleted { get; set; }
        public string ReadAccess { get; private set; }
        public Property[] UserProperties { get; internal set; }
        public SymlinkPropertyData SymlinkProperties { get; private set; }
        public FilePropertyData FileProperties { get; private set; }


        /// <summary>
        /// Private, so instances come only from the static factories. Every string starts null and
        /// every flag false, which is what a caller sees when nothing could be filled in.
        /// </summary>
        private ResourcePropertyData()
        {
            this.LockedBy = this.VersionableItemType = this.ShareName = this.FullPath = this.RemotePath = this.Path = this.RepositoryURI = this.SandboxPath = this.WorkspaceName = this.WorkspaceId = this.ComponentName = this.ComponentId = this.ItemId = this.StateId = null;
            this.IsLocked = this.IsDeleted = this.IsIgnored = this.IsRemote = this.IsLocal = this.IsDirty = this.IsShared = false;
            this.ReadAccess = this.TargetIncomingRepositoryUUID = this.TargetIncomingRepositoryURI = this.RepositoryUUID = this.TargetIncomingWorkspaceId = null;
            this.TargetOutgoingRepositoryUUID = this.TargetOutgoingRepositoryURI = this.TargetOutgoingWorkspaceId = null;
            this.LocalFullPath = null;
            this.UserProperties = null;
            this.SymlinkProperties = null;
        }

		public static void ShowJazzPropertiesDialog(string resourcePath, bool computeFully)
		{
			BasicResourceExtenderProvider provider = new BasicResourceExtenderProvider(computeFully);
			ArrayList list = new ArrayList();
			// The list holds a single extender for the given path, in in-place edit mode.
			list.Add(provider.CreateExtender(resourcePath, com.ibm.team.scm.ui.jazzproperties.PROPERTIES_EDIT_MODE.IN_PLACE));
			com.ibm.team.scm.ui.dialogs.PropertyBrowserDialog dialog =
				new com.ibm.team.scm.ui.dialogs.PropertyBrowserDialog(
				null,
				resourcePath,
				list);
			com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialogOverridableByChildren(dialog);
			// The provider is disposed only after the modal dialog has returned, while the
			// extender it created is no longer shown.
			provider.Dispose();
		}

        /// <summary>
        /// Sets only the two path fields and IsIgnored and contacts no service, so workspace,
        /// component and repository fields stay null.
        /// </summary>
        public static ResourcePropertyData GetIgnoredResourceProperties(string resourcePath, string sandboxPath)
        {
            ResourcePropertyData data = new ResourcePropertyData();
            data.LocalFullPath = resourcePath;
            data.FullPath = resourcePath;
            data.IsIgnored = true;
            data.IsRemote = false;
            return data;
        }

        public static ResourcePropertyData GetResourceProperties(string resourcePath, string sandboxPath, bool computeFully, IProgressMonitor monitor)
        {
            ResourcePropertyData data = new ResourcePropertyData();
            // If either path is missing, the blank object is returned without starting the
            // progress monitor.
            if (string.IsNullOrEmpty(resourcePath) || string.IsNullOrEmpty(sandboxPath))
            {
                return data;
            }

            // Work units used below: 20 for the refresh, 50 for the full property query with
            // another 50 reported after it, and 10 plus 10 each for the fallback query and for
            // filling in.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GettingResourceProperties, 100);
            ResourcePropertiesDTO dto = null;
            try
            {
                //we should always refresh the file first
                try
                {
                    // Always refresh the resource first to ensure we have all the information that this API requires
                    FilesystemClient.DefaultInstance.RefreshResource(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 20));

                    // If the refresh or this query throws, the exception is only traced and dto
                    // stays null for the fallback below.
                    dto = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxPath, resourcePath, computeFully, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);
                }
                catch (Exception e)
                {
                    // don't show an error, there's just no resource found so there's no properties to display
                    RTCTrace.Exception(e);
                }
				finally
				{
					// Runs when the full query failed or returned null, making a second request
					// through the overload without computeFully. An exception from it is not
					// caught in this method; it leaves after the outer finally has called
					// monitor.Done.
					if (dto == null)
					{
						dto = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 10));
						monitor.Worked(10);
					}
				}

                // If even the fallback gives null, the caller gets the blank object from the
                // private constructor.
                if (dto != null)
                {
                    data.FillInProperties(resourcePath, dto, computeFully, new SubProgressMonitor(monitor, 10));
                    monitor.Worked(10);
                }
            }
            finally
            {
                monitor.Done();
            }
            return data;
        }

        /// <summary>
        /// Public, so a caller that already holds a DTO can fill an instance directly. A null dto
        /// leaves every field untouched, and a non-null dto must carry a non-null Path.
        /// </summary>
        public void FillInProperties(string resourcePath, ResourcePropertiesDTO dto, bool computeFully, IProgressMonitor monitor)
        {
            if (dto == null)
            {
                return;
            }
            LocalFullPath = PathUtil.GetResourcePath(dto.Path.RelativePath);
            FullPath = dto.FullPath;
            VersionableItemType = dto.VersionableItemType;
            ItemId = dto.ItemId;
            StateId = dto.StateId;
            IsIgnored = dto.Ignored;
            IsDirty = dto.Dirty;
            IsLocal = dto.Local;
            IsRemote = dto.Remote;
            // User properties are copied into new Property objects only when the DTO has at least
            // one. Otherwise UserProperties keeps its previous value, which is null on a fresh
            // instance.
            if (dto.UserProperties != null && dto.UserProperties.Length > 0)
            {
                UserProperties = new Property[dto.UserProperties.Length];
                for (int i = 0; i < dto.UserProperties.Length; i++)
                {
                    UserProperties[i] = new Property();
                    UserProperties[i].Key = dto.UserProperties[i].Key;
                    UserProperties[i].Value = dto.UserProperties[i].Value;
                }
            }
            SymlinkProperties = new SymlinkPropertyData(dto.SymlinkProperties);
            FileProperties = new FilePropertyData(dto.FileProperties);

            // Taken from the DTO's path first and overwritten by the share's sandbox path when a
            // share exists.
            SandboxPath = dto.Path.SandboxPath;
            // Without a share, the component, workspace and repository fields stay null, and the
            // computeFully step below then passes a null RepositoryURI to the repository lookup.
            if (dto.Share != null)
            {
                ComponentId = dto.Share.ComponentItemId;
                ShareName = ComponentName = dto.Share.ComponentName;
                WorkspaceId = dto.Share.ContextItemId;
                // Incoming and outgoing targets default to the share's own workspace and
                // repository; the computeFully step may replace them with the actual flow targets.
                TargetIncomingWorkspaceId = dto.Share.ContextItemId;
                TargetOutgoingWorkspaceId = dto.Share.ContextItemId;
                WorkspaceName = dto.Share.ContextName;
                SandboxPath = dto.Share.SandboxPath;
                RepositoryURI = FilesystemClient.DefaultInstance.GetRepositoryUrl(dto.Share.RepositoryId);
                TargetIncomingRepositoryURI = RepositoryURI;
                TargetOutgoingRepositoryURI = RepositoryURI;
                RepositoryUUID = dto.Share.RepositoryId;
                TargetIncomingRepositoryUUID = dto.Share.RepositoryId;
                TargetOutgoingRepositoryUUID = dto.Share.RepositoryId;
                if (dto.Share.Path != null)
                {
                    Path = PathUtil.GetResourcePath(dto.Share.Path);
                }
            }
            // Shared is reported only when the item also exists remotely; Shared true with Remote
            // false gives false.
            IsShared = dto.Shared && dto.Remote;
            // Lock state is reset on every call, so a refill without computeFully never keeps an
            // earlier lock result.
            IsLocked = false;
            LockedBy = null;
            if (dto.RemotePath != null)
            {
                RemotePath = PathUtil.GetResourcePath(dto.RemotePath);
            }
            if (computeFully)
            {
                ITeamRepository repository = null;
                string lockedBy = null;
                string tIncomingRepoUri = null;
                string outgoingWorkspaceId = null;
                string outgoingRepoURI = null;
                bool usesCommonFlowTable = false;
                string incomingWorkspaceId = null;
                string incomingRepoURI = null;
                string outgoingFlowId = null;
                bool outgoingUsesCommonFlowTable = false;

                // The flow target query fills the out variables. When it returns false, nothing
                // else in this block runs and the target fields keep the share defaults.
                repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(RepositoryURI);
                if (FilesystemClient.DefaultInstance.GetFlowTargetInfo(repository, resourcePath, SandboxPath, WorkspaceId, ComponentId, out tIncomingRepoUri, out usesCommonFlowTable, out incomingWorkspaceId, out incomingRepoURI, out outgoingRepoURI, out outgoingUsesCommonFlowTable, out outgoingWorkspaceId, out outgoingFlowId, new SubProgressMonitor(monitor, 20)))
                {
                    // Locks are searched in the outgoing flow target's workspace, not the local
                    // one.
                    if (IsResourceLocked(resourcePath, outgoingWorkspaceId, out lockedBy, repository, new SubProgressMonitor(monitor, 10)))
                    {
                        IsLocked = true;
                        LockedBy = lockedBy;
                    }
                    // Deletion is checked against the incoming target workspace and repository
                    // URI, using the RemotePath set above.
                    this.IsDeleted = IsResourceDeleted(repository, resourcePath, SandboxPath, WorkspaceId, incomingWorkspaceId, tIncomingRepoUri, ComponentId, RemotePath, new SubProgressMonitor(monitor, 10));
                    RTCTrace.Msg(TraceLevel.Error, string.Format("Resource {0} is deleted: {1}", resourcePath, IsDeleted));

                    TargetIncomingRepositoryURI = tIncomingRepoUri;
                    TargetIncomingWorkspaceId = incomingWorkspaceId;
                    TargetOutgoingRepositoryURI = outgoingRepoURI;
                    TargetOutgoingWorkspaceId = outgoingWorkspaceId;
                    // The UUIDs are cleared rather than left at the share's repository id, since
                    // the flow target query supplies only URIs and workspace ids.
                    TargetIncomingRepositoryUUID = null;
                    TargetOutgoingRepositoryUUID = null;
                }
            }

            // Read access is decided by a chain of early returns. A missing or inaccessible
            // permissions context gives the unknown label, and a missing read context means
            // component-scoped access. If the read context type matches none of the branches
            // below, ReadAccess keeps its previous value.
            if (dto.PermissionsContext == null)
            {
                ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }
            if (!dto.PermissionsContext.Accessible)
            {
                ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }
            if (dto.PermissionsContext.ReadContext == null)
            {
                ReadAccess = SCMUILibraryResources.COMPONENT_SCOPED;
                return;
            }
            // A contributor context is resolved by item id, and the name is used only if exactly
            // one contributor comes back; otherwise the label is unknown.
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.repository.Contributor")
            {
                string contributorId = dto.PermissionsContext.ReadContext.ItemId;
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(RepositoryURI);
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IScmRichClientRestService client = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

                com.ibm.team.scm.common.rest.ParmsGetContributors parms = new com.ibm.team.scm.common.rest.ParmsGetContributors();
                parms.contributorItemIds = new string[] { contributorId };
                ScmContributorList contributor = client.getContributors(parms, new SubProgressMonitor(monitor, 10));
                if (contributor != null && contributor.Contributors != null && contributor.Contributors.Length == 1)
                {
                    ReadAccess = string.Format(SCMUILibraryResources.CONTRIBUTOR_AND_NAME, contributor.Contributors[0].Name);
                    return;
                }
                ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }
            // Team and project areas share one lookup, and both the item name sent and the label
            // format depend on the type. For example, a TeamArea context with one result named X
            // yields the TEAM_AREA_AND_NAME text formatted with X.
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.ProjectArea" || dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea")
            {
                string paId = dto.PermissionsContext.ReadContext.ItemId;
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(RepositoryURI);
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IScmRichClientRestService client = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

                com.ibm.team.scm.common.rest.ParmsGetProcessAreas parms = new com.ibm.team.scm.common.rest.ParmsGetProcessAreas();
                parms.processAreaItemIds = new string[] { paId };
                parms.processAreaItemName = dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea" ? new string[] { ScmClient.TEAM_AREA } : new string[] { ScmClient.PROJECT_AREA };
                parms.processAreaItemNamespace = new string[] { ScmClient.PROCESS_AREA_NAME_SPACE };
                ScmProcessAreaResult result = client.postGetProcessAreas2(parms, new SubProgressMonitor(monitor, 10));
                if (result != null && result.ProcessAreas != null && result.ProcessAreas.Length == 1)
                {
                    if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea")
                    {
                        ReadAccess = string.Format(SCMUILibraryResources.TEAM_AREA_AND_NAME, result.ProcessAreas[0].Name);
                        return;
                    }
                    ReadAccess = string.Format(SCMUILibraryResources.PROJECT_AREA_AND_NAME, result.ProcessAreas[0].Name);
                    return;
                }
                ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.AccessGroup")
            {
                // access group
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(RepositoryURI);
                string accessGroupId = dto.PermissionsContext.ReadContext.ItemId;


                List<string> accessGroupItemIds = new List<string>() { accessGroupId };
                ScmAccessGroupList accessgroups = ScmClient.DefaultInstance.GetAccessGroups(repo, accessGroupItemIds, null, new SubProgressMonitor(monitor, 10));

                // Unlike the other branches, any non-empty result is accepted and the first
                // group's name is used.
                if (accessgroups != null && accessgroups.AccessGroups != null && accessgroups.AccessGroups.Length > 0)
                {
                    ReadAccess = string.Format(SCMUILibraryResources.ACCESS_GROUP_AND_NAME, accessgroups.AccessGroups[0].Name);
                    return;
                }
                ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// Exceptions from GetRemoteItemInfo are not caught here and reach the caller.
        /// </summary>
        private bool IsResourceDeleted(ITeamRepository repository, string resourcePath, string sandboxPath, string wsItemId, string targetWsItemId, string targetRepositoryUri, string componentItemId, string remotePath, IProgressMonitor monitor)
        {
            ScmVersionable ver = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, resourcePath, sandboxPath, wsItemId, targetWsItemId, targetRepositoryUri, componentItemId, remotePath, new SubProgressMonitor(monitor, 5));
            // Deleted means the remote lookup found no item, or found one whose Versionable is
            // null.
            return ver == null || ver.Versionable == null;
        }

        /// <summary>
        /// Returns true when any lock exists on the item. lockedBy is null when the result is
        /// false. It is empty when a lock exists but its holder could not be resolved, and
        /// otherwise holds the contributor's name. Relies on
        /// ComponentId and ItemId already being set.
        /// </summary>
        private bool IsResourceLocked(string resourcePath, string streamId, out string lockedBy, ITeamRepository repository, IProgressMonitor monitor)
        {
            // Assigned before any early return because out parameters must be set, so every false
            // result leaves it null.
            lockedBy = null;

            if (string.IsNullOrEmpty(resourcePath) || repository == null)
            {
                return false;
            }

            // A budget of 50 units covers the client lookup, the lock search and the contributor
            // lookup; the finally block marks the monitor done on every path, including the early
            // returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GettingLockInformation, 50);
            try
            {
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService client = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
                if (client == null)
                {
                    return false;
                }
                monitor.Worked(10);

                // Without a target workspace id no search is made, and the item counts as
                // unlocked.
                if (string.IsNullOrEmpty(streamId))
                {
                    return false;
                }
                com.ibm.team.scm.common.rest.ParmsLockSearchCriteria parms = new com.ibm.team.scm.common.rest.ParmsLockSearchCriteria();
                parms.componentItemIds = new string[] { ComponentId };
                parms.streamItemIds = new string[] { streamId };
                parms.versionableItemId = new string[] { ItemId };
                // The search criteria ask only for the FileItem type in the filesystem namespace.
                parms.versionableItemType = new string[] { "FileItem" };
                parms.versionableItemTypeNamespace = new string[] { "com.ibm.team.filesystem" };

                ScmWorkspaceLocks[] locks = null;

                ScmWorkspaceLocksResult lockResults = null;
                try
                {
                    // A failed search is traced and then treated the same as finding no locks.
                    lockResults = client.postFindLocks(parms, new SubProgressMonitor(monitor, 10));
                    if (lockResults != null && lockResults.WorkspaceLocksList != null)
                    {
                        locks = lockResults.WorkspaceLocksList.ToArray();
                    }

                    monitor.Worked(10);
                }
                catch (Exception e)
                {
                    // don't show an error here... it just might be invalid data
                    RTCTrace.Exception(e);
                }

                if (locks == null || locks.Length == 0)
                {
                    return false;
                }

                // Set to empty before the holder is resolved, so every exit from this point on
                // reports a lock.
                lockedBy = string.Empty;
                // assume there's at most 1 lock, there can be more but there 
                // really shouldn't be.  I don't want to push that into the UI.
                ScmContributorList contributors = null;
                try
                {
                    com.ibm.team.scm.common.rest.ParmsGetContributors parms2 = new com.ibm.team.scm.common.rest.ParmsGetContributors();
                    // Only the first contributor of the first component lock in the first
                    // workspace lock is looked up. Any exception here, including an index error
                    // from empty nested arrays, is caught below.
                    parms2.contributorItemIds = new string[] { locks[0].ComponentLocks[0].ContributorLocks[0].Contributor.ItemId };
                    contributors = client.getContributors(parms2, new SubProgressMonitor(monitor, 10));
                }
                catch (Exception e)
                {
                    // don't show an error here... it just might be invalid data
                    RTCTrace.Exception(e);
                    contributors = null;
                }

                if (contributors == null || contributors.Contributors == null || contributors.Contributors.Length == 0)
                {
                    return true;
                }
                // The first returned contributor's name becomes lockedBy.
                lockedBy = contributors.Contributors[0].Name;
            }
            finally
            {
                monitor.Done();
            }
            return true;
        }
    }
}
