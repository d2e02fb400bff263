/*
 * Groups workspace, component, unload, flow-target and check-in-policy operations on the
 * filesystem client. Most public methods build a Parms request object and post it through an
 * IFilesystemRestClient obtained from FSServiceInterfaceManager.DefaultInstance. The methods that
 * unload, disconnect or change a check-in policy ask for a client tied to a copy file area; the
 * others ask for the default one. Most wrap their work in ProgressMonitorUtil.BeginWork, hand
 * fixed slices to SubProgressMonitor instances and call Done in a finally block. The private
 * helpers isFlowTarget and getFlowTarget serve AddOrChangeWorkspaceFlowTarget, and
 * GetCheckInOptions reads the shared ScmClient check-in settings.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Fileystem client.
    /// Provides an instance of the service to work with artifacts within the FileSystem Type.
    /// </summary>
    public partial class FilesystemClient
    {

        #region Parameter Objects

        /// <summary>
        /// Renames a workspace or stream by posting a put-workspace request that carries only the
        /// workspace identity and the new name. The monitor budget of 7 is spent as 1 up front, 1
        /// for getting the client, 4 for the post and 1 in the finally block.
        /// </summary>
        public void RenameWorkspace(ITeamRepository repository, Workspace workspace, String newName, IProgressMonitor monitor)
        {
            String operation = String.Empty;
            // The progress label depends on whether the item is a stream, so the two kinds of
            // workspace show different operation text.
            if (workspace.Stream) operation = FilesystemClientResources.FilesystemClient_operation_rename_stream;
            else operation = FilesystemClientResources.FilesystemClient_operation_rename_workspace;

            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, 7);
            try
            {
                monitor.Worked(1);
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                // Only the identity and name are filled in, so the request asks for nothing but
                // the rename.
                ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace
                {
                    workspace = new ParmsWorkspace
                    {
                        workspaceItemId = workspace.ItemId,
                        repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    },
                    name = newName
                };

                client.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                // Running in finally means the monitor is completed even when getting the client
                // or posting throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Renames a component through a put-component request holding the component id, repository
        /// URL and new name. The monitor budget of 7 is split the same way as in RenameWorkspace.
        /// </summary>
        public void RenameComponent(ITeamRepository repository, String componentId, String newName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_rename_component), 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                ParmsPutComponent parmsPutComponent = new ParmsPutComponent
                {
                    componentItemId = componentId,
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    name = newName
                };

                client.postPutComponent(parmsPutComponent, new SubProgressMonitor(monitor, 4));

            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Changes a component's owner to the given item id and type. Visibility can be changed in
        /// the same request, and the progress label includes the component name.
        /// </summary>
        public void ChangeComponentOwner(ITeamRepository repository, String componentId, String componentName, String newOwnerId, String newOwnerType, string visibility, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_change_component_owners, componentName), 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                ParmsPutComponent parmsPutComponent = new ParmsPutComponent
                {
                    componentItemId = componentId,
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    newOwnerItemId = newOwnerId,
                    newOwnerItemType = newOwnerType
                };
                // A null or empty visibility leaves readScope out of the request, so only the
                // owner change is sent.
                if (!String.IsNullOrEmpty(visibility))
                {
                    parmsPutComponent.readScope = new ParmsReadScope();
                    parmsPutComponent.readScope.scope = visibility;
                }

                client.postPutComponent(parmsPutComponent, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Changes a component's read access. Unlike ChangeComponentOwner, readScope is always
        /// attached here, even when newVisibility is null.
        /// </summary>
        public void ChangeComponentAccess(ITeamRepository repository, String componentId, String newVisibility, String newDefersToItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_change_component_access), 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                ParmsPutComponent parmsPutComponent = new ParmsPutComponent
                {
                    componentItemId = componentId,
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    readScope = new ParmsReadScope
                    {
                        scope = newVisibility,
                    },
                };
                // The check is for null only, so an empty string is still sent as defer_to, while
                // SaveComponent skips empty values.
                if (newDefersToItemId != null) {
                    parmsPutComponent.readScope.defer_to = newDefersToItemId;
                }

                client.postPutComponent(parmsPutComponent, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Sends a rename, an owner change and an access change in a single put-component request.
        /// The label reuses the change-owners resource formatted with the component name.
        /// </summary>
        public void SaveComponent(ITeamRepository repository, string componentId,
            String componentName, bool componentNameChanged, String newOwnerId, String newOwnerType, 
            String newVisibility, String newDefersToItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_change_component_owners, componentName), 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                var parmsPutComponent = new ParmsPutComponent
                {
                    componentItemId = componentId,
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                    newOwnerItemId = newOwnerId,
                    newOwnerItemType = newOwnerType
                };
                // The name is sent only when the caller says it changed, so an unchanged name is
                // left out of the request.
                if (componentNameChanged) {
                    parmsPutComponent.name = componentName;
                }
                // readScope is always attached; a null visibility and a null or empty defer target
                // leave their fields unset inside it.
                parmsPutComponent.readScope = new ParmsReadScope();
                if (newVisibility != null) {
                    parmsPutComponent.readScope.scope = newVisibility;
                }
                if (!String.IsNullOrEmpty(newDefersToItemId)) {
                    parmsPutComponent.readScope.defer_to = newDefersToItemId;
                }

                client.postPutComponent(parmsPutComponent, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Unloads components of a workspace from the given copy file area, optionally deleting
        /// their local content. Passing null for componentItemIds unloads every component of the
        /// workspace and then deactivates the workspace. Passing an array unloads just those ids.
        /// The budget of 10 is 1 + 1 for the client + 2 for the lookup + 4 for the unload + 1 for
        /// deactivation + 1 in finally.
        /// </summary>
        public void UnloadComponents(string copyFileArea, ITeamRepository repository, string workspaceItemId, string[] componentItemIds, bool deleteContent,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_unloading_components, 10);
            try
            {
                monitor.Worked(1);

                // The client is obtained for this copy file area so that the unload and deactivate
                // requests act on it.
                var fsRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                var unloadRequests = new List<ParmsWorkspaceComponent>();
                // One ParmsWorkspace instance is shared by every unload request and by the
                // deactivate request.
                var parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceItemId;

                // A null list means the whole workspace, so the component list is fetched from the
                // repository.
                if (componentItemIds == null)
                {
                    //Get the components so we can unload all of them
                    var components = ScmClient.DefaultInstance.GetComponentsByWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 2));
                    foreach (var component in components)
                    {
                        var wc = new ParmsWorkspaceComponent();
                        wc.workspace = parmsWorkspace;
                        wc.componentItemId = component.ItemId;
                        unloadRequests.Add(wc);
                    }
                }
                else
                {
                    foreach (String componentItemId in componentItemIds)
                    {
                        var wc = new ParmsWorkspaceComponent();
                        wc.workspace = parmsWorkspace;
                        wc.componentItemId = componentItemId;
                        unloadRequests.Add(wc);
                    }
                    // When the caller supplies the ids no lookup runs, so the 2 ticks reserved for
                    // it are reported here to keep the total at 10.
                    monitor.Worked(2);
                }

                // The unload post is skipped when there are no requests, for example with an empty
                // array or a workspace without components.
                if (unloadRequests.Count > 0)
                {
                    var unload = new ParmsUnload();
                    unload.deleteContent = deleteContent;
                    unload.unloadRequests = unloadRequests.ToArray();
                    fsRestClient.postUnloadCFA(unload, new SubProgressMonitor(monitor, 4));
                }

                // Deactivation follows only a whole-workspace unload, and it runs even when that
                // workspace had no components to unload.
                if (componentItemIds == null)
                {
                    var deactivate = new ParmsDeactivate();
                    deactivate.workspaces = new ParmsWorkspace[] { parmsWorkspace };
                    fsRestClient.postDeactivate(deactivate, new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    // This keeps the deactivation tick in the total when deactivation is skipped.
                    monitor.Worked(1);
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Wraps a single project name in a one-element array and delegates to DisconnectProjects.
        /// </summary>
        public UnLoadResultDTO DisconnectProject(string copyFileArea, String projectName, IProgressMonitor monitor)
        {
            return DisconnectProjects(copyFileArea, new String[] { projectName }, monitor);
        }

        /// <summary>
        /// Disconnects shared projects from a copy file area through an unload-by-path request and
        /// returns the server's UnLoadResultDTO.
        /// </summary>
        public UnLoadResultDTO DisconnectProjects(string copyFileArea, String[] projectNames, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_unloading_projects, 10);
            try
            {
                monitor.Worked(1);

                var fsRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                var unload = new ParmsUnload();
                // Content deletion is not requested, so this unload only disconnects the projects.
                unload.deleteContent = false;
                var fullSharePaths = new ParmsPath[projectNames.Length];
                // Each project name is turned into a path made of the sandbox root and the
                // relative path found by GetSandboxPath. Each lookup gets its own sub-monitor of
                // 2.
                for (int idx = 0; idx < projectNames.Length; ++idx) {
                    fullSharePaths[idx] = new ParmsPath();
                    fullSharePaths[idx].sandboxPath = copyFileArea;
                    fullSharePaths[idx].relativePath = GetSandboxPath(copyFileArea, projectNames[idx], new SubProgressMonitor(monitor, 2));
                }
                unload.fullSharePaths = fullSharePaths;
                return fsRestClient.postUnloadCFA(unload, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Finds the incoming and outgoing flow targets of one component in one workspace and
        /// returns them through the out parameters. It returns true only when the workspace and
        /// component are found in the sandbox's sync view. Missing sandbox, workspace or component
        /// ids are derived from the resource path where possible.
        /// </summary>
        public bool GetFlowTargetInfo(ITeamRepository repository, String resourcePath, String sandboxPath,
            String workspaceItemId, String componentItemId,
            out string targetIncomingRepositoryURI,
            out bool isTargetIncomingRepositoryLoggedIn,
            out string targetIncomingWorkspaceItemId,
            out string targetIncomingWorkspaceName,
            out string targetOutgoingRepositoryURI,
            out bool isTargetOutgoingRepositoryLoggedIn,
            out string targetOutgoingWorkspaceItemId,
            out string targetOutgoingWorkspaceName,
            IProgressMonitor monitor)
        {
            // Every out parameter is set before any return, so a false result always leaves nulls
            // and false flags.
            targetIncomingRepositoryURI = targetIncomingWorkspaceItemId = targetIncomingWorkspaceName = null;
            targetOutgoingRepositoryURI = targetOutgoingWorkspaceItemId = targetOutgoingWorkspaceName = null;
            isTargetIncomingRepositoryLoggedIn = isTargetOutgoingRepositoryLoggedIn = false;

            // The repository null check comes before ConnectionInfo is read, so a null repository
            // returns false instead of throwing.
            if (String.IsNullOrEmpty(resourcePath) || repository == null || String.IsNullOrEmpty(repository.ConnectionInfo.RepositoryURI)) {
                return false;
            }

            // With no sandbox path given, the copy file area is worked out from the resource path
            // itself.
            if (String.IsNullOrEmpty(sandboxPath)) {
                sandboxPath = GetCopyFileAreaLocally(resourcePath);
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 60);

            // If either id is missing, both are read from the share of the resource's local
            // properties. Resources that are not shared leave them empty.
            if (String.IsNullOrEmpty(workspaceItemId) || String.IsNullOrEmpty(componentItemId)) {
                var props = GetResourceProperties(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 20));
                if (props != null && props.Share != null) {
                    workspaceItemId = props.Share.ContextItemId;
                    componentItemId = props.Share.ComponentItemId;
                }
            }
            // This check is repeated after the derivations above, because they may still leave a
            // value empty.
            if (String.IsNullOrEmpty(sandboxPath) || String.IsNullOrEmpty(workspaceItemId) || String.IsNullOrEmpty(componentItemId)) {
                return false;
            }

            try {
                if (ResilientPath.IsPathRooted(resourcePath) == true) {
                    GetRelativePath(resourcePath, sandboxPath);
                }
                // The join sync view lists the workspaces and components known to this sandbox,
                // and it carries the flow-target details read below.
                var joinSyncView = GetJoinSyncView(sandboxPath, new SubProgressMonitor(monitor, 5));
                if (joinSyncView == null || joinSyncView.Workspaces == null) {
                    return false;
                }
                // Ids are matched by string equality. The first component with a matching id in
                // the matching workspace supplies all eight values.
                foreach (var ws in joinSyncView.Workspaces) {
                    if (ws.WorkspaceItemId == workspaceItemId) {
                        if (ws.Components == null) {
                            return false;
                        }
                        foreach (var comp in ws.Components) {
                            if (comp.ComponentItemId == componentItemId) {
                                targetIncomingRepositoryURI = comp.TargetIncomingRepositoryUrl;
                                targetIncomingWorkspaceItemId = comp.TargetIncomingWorkspaceItemId;
                                targetIncomingWorkspaceName = comp.TargetIncomingWorkspaceName;
                                isTargetIncomingRepositoryLoggedIn = comp.TargetIncomingRepositoryLoggedIn;
                                targetOutgoingRepositoryURI = comp.TargetOutgoingRepositoryUrl;
                                targetOutgoingWorkspaceItemId = comp.TargetOutgoingWorkspaceItemId;
                                targetOutgoingWorkspaceName = comp.TargetOutgoingWorkspaceName;
                                isTargetOutgoingRepositoryLoggedIn = comp.TargetOutgoingRepositoryLoggedIn;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                // Any failure is traced and the method falls through to return false, so callers
                // never see the exception.
                RTCTrace.Exception(e);
            }
            finally {
                monitor.Done();
            }

            return false;
        }

        /// <summary>
        /// Sets the flow target for the given components of the active workspace. There is no
        /// BeginWork here, so the caller's monitor is used directly for two one-tick sub-monitors
        /// and then marked done.
        /// </summary>
        public void ChangeComponentFlowTarget(ITeamRepository sourceRepository, String activeWorkspaceId, ITeamRepository targetRepository, String targetWorkspaceId, String[] componentId, IProgressMonitor monitor)
        {
            try {
                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
                var p = new ParmsComponentTarget
                {
                    activeWorkspace = new ParmsWorkspace
                    {
                        repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI,
                        workspaceItemId = activeWorkspaceId
                    }
                };
                // A null target workspace id leaves targetWorkspace out of the request, and
                // targetRepository is not read in that case.
                if (targetWorkspaceId != null) {
                    p.targetWorkspace = new ParmsWorkspace
                    {
                        repositoryUrl = targetRepository.ConnectionInfo.RepositoryURI,
                        workspaceItemId = targetWorkspaceId
                    };
                }
                p.activeComponentItemIds = componentId;
                restClient.postSetComponentTarget(p, new SubProgressMonitor(monitor, 1));
            }
            finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds the target workspace as a flow target of the active workspace or updates its
        /// direction, and can also make it the current or default target. Flow directions that
        /// already exist on the target are kept. The budget of 2 covers getting the client and
        /// reading the existing entry; the post itself receives the parent monitor.
        /// </summary>
        public void AddOrChangeWorkspaceFlowTarget(ITeamRepository sourceRepository, String activeWorkspaceId,
            ITeamRepository targetRepository, String targetWorkspaceId, bool isIncoming, bool isOutgoing,
            bool isSetAsDefault, bool isSetAsCurrent, IProgressMonitor monitor) {

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ChangeWorkspaceFlowTarget, 2);
            try {

                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                var putWorkspace = new ParmsPutWorkspace();
                var activeWorkspace = new ParmsWorkspace
                {
                    workspaceItemId = activeWorkspaceId,
                    repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI
                };
                var targetWorkspace = new ParmsWorkspace
                {
                    workspaceItemId = targetWorkspaceId,
                    repositoryUrl = targetRepository.ConnectionInfo.RepositoryURI
                };

                var flowChange = new ParmsFlowTargetChange();
                flowChange.workspace = targetWorkspace;

                var setIncoming = isIncoming;
                var setOutgoing = isOutgoing;

                // This is the existing flow entry for the target, or null when the target is not
                // yet a flow target of the active workspace.
                var targets = isFlowTarget(sourceRepository, activeWorkspaceId, targetWorkspaceId, new SubProgressMonitor(monitor, 1));
                if (targets != null) {
                    // Existing directions are merged in and never removed. For example, if the
                    // entry already flows incoming and only isOutgoing is true, both flags end up
                    // true.
                    setIncoming = targets.IncomingFlow ? true : setIncoming;
                    setOutgoing = targets.OutgoingFlow ? true : setOutgoing;
                }
                // Two true flags give "incoming_outgoing" and one gives its own direction. With
                // neither flag the direction is left null.
                flowChange.flowDirection = setIncoming && setOutgoing ? "incoming_outgoing" : setIncoming ? "incoming" : setOutgoing ? "outgoing" : null;
                putWorkspace.flowTargets = new ParmsFlowTargetChange[] { flowChange };
                putWorkspace.workspace = activeWorkspace;
                // Each current or default field is computed only when its flag is set; otherwise
                // it is null and stays out of the request. newFlow is true exactly when no
                // existing entry was found.
                putWorkspace.currentIncomingFlowTarget = isSetAsCurrent ? getFlowTarget(targets == null, isIncoming, targets != null && targets.CurrentIncomingFlow, activeWorkspace, targetWorkspace) : null;
                putWorkspace.currentOutgoingFlowTarget = isSetAsCurrent ? getFlowTarget(targets == null, isOutgoing, targets != null && targets.CurrentOutgoingFlow, activeWorkspace, targetWorkspace) : null;
                putWorkspace.defaultIncomingFlowTarget = isSetAsDefault ? getFlowTarget(targets == null, isIncoming, targets != null && targets.DefaultIncomingFlow, activeWorkspace, targetWorkspace) : null;
                putWorkspace.defaultOutgoingFlowTarget = isSetAsDefault ? getFlowTarget(targets == null, isOutgoing, targets != null && targets.DefaultOutgoingFlow, activeWorkspace, targetWorkspace) : null;

                restClient.postPutWorkspace(putWorkspace, monitor);
            }
            finally {
                monitor.Done();
            }

        }

        /// <summary>
        /// Reads the details of the active workspace and returns its flow entry whose
        /// WorkspaceItemId equals the target id. It returns null when there are no flow entries or
        /// no match.
        /// </summary>
        private WorkspaceFlowEntryDTO isFlowTarget(ITeamRepository repository, string workspaceItemId, string targetWorkspaceItemId, IProgressMonitor monitor){
            var wsDetails = GetWorkspaceDetails(repository, workspaceItemId, false, true, new SubProgressMonitor(monitor, 1));
            if (wsDetails.FlowEntries != null){
                foreach(var flowEntry in wsDetails.FlowEntries){
                    if(targetWorkspaceItemId.Equals(flowEntry.WorkspaceItemId)){
                        return flowEntry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decides which workspace to send as a current or default flow target. For a new flow, it
        /// returns the target when setFlow is true and null otherwise. For an existing entry, it
        /// returns the source when the flag is off but the entry already holds the role. It returns
        /// the target when the flag is on and the entry does not hold the role. When both are true
        /// or both are false, it returns null. Example: an entry that is current incoming with
        /// isIncoming false yields the source.
        /// </summary>
        private ParmsWorkspace getFlowTarget(bool newFlow, bool setFlow, bool hasFlow, ParmsWorkspace source, ParmsWorkspace target){
            ParmsWorkspace targets = null;
            if (newFlow){
                if (setFlow){
                    targets = target;
                }
            }else if(! setFlow && hasFlow){
                targets = source;
            } else if (setFlow && !hasFlow){
                targets = target;
            }
            return targets; 
        }

        /// <summary>
        /// Disconnects a copy file area through the service manager, using a label chosen by the
        /// client's mode of operation. The budget of 100 is 10 before, 80 for the disconnect and 10
        /// in finally.
        /// </summary>
        public void DisposeCFA(String cfa, IProgressMonitor monitor)
        {
            var processLabelText = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM) ? FilesystemClientResources.SyncCache_operation_disconnect_workarea : FilesystemClientResources.SyncCache_operation_disconnect_cfa;
            monitor = ProgressMonitorUtil.BeginWork(monitor, processLabelText, 100);
            try
            {
                monitor.Worked(10);
                FSServiceInterfaceManager.DefaultInstance.Disconnect(cfa, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }


        /// <summary>
        /// Reads the check-in policy of one copy file area with no progress reporting, which is why
        /// both calls receive a null monitor.
        /// </summary>
        public CheckinPolicyDTO GetCheckinPolicy(string copyFileArea)
        {
            var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null);
            return restClient.getCheckinPolicy(null);
        }

        /// <summary>
        /// Posts an auto check-in setting to one copy file area, with 2 of its 10 ticks for getting
        /// the client and 8 for the post.
        /// </summary>
        public void SetCheckinPolicy(string copyFileArea, bool autoCheckin, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
            try
            {
                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
                var parmsCheckinPolicy = new ParmsCheckinPolicy
                {
                    autoCheckin = autoCheckin
                };
                restClient.postCheckinPolicy(parmsCheckinPolicy, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Applies the same auto check-in setting to every local file area, one tick each, plus one
        /// tick before the loop and one after. For example, 3 areas give a budget of 5.
        /// </summary>
        public void SetCheckinPolicyOnAllCfas(bool autoCheckin, IProgressMonitor monitor)
        {
            // The budget is sized from the count returned by this call, while the loop below asks
            // for the list again.
            int workAmount = FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas().Count;
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, workAmount + 2);
            try
            {
                monitor.Worked(1);
                foreach (var cfa in FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas())
                {
                    SetCheckinPolicy(cfa, autoCheckin, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Turns the shared ScmClient check-in settings into request options. It returns them only
        /// when non-atomic commit is enabled and the upload threshold is positive; otherwise it
        /// returns null. For example, NonAtomicCommit true with a threshold of 0 returns null.
        /// </summary>
        private ParmsCheckInOptions GetCheckInOptions(){
			var checkinOptions = ScmClient.DefaultInstance.CheckinOptions;
        	if (checkinOptions != null){
                var parmsCheckinOptions = new ParmsCheckInOptions();
                parmsCheckinOptions.allowNonAtomicCommit = checkinOptions.NonAtomicCommit;
                parmsCheckinOptions.numberOfUploads = checkinOptions.NonAtomicCommitThreshold;
                if (parmsCheckinOptions.allowNonAtomicCommit == true && parmsCheckinOptions.numberOfUploads > 0)
                {
                    return parmsCheckinOptions;
                }
        	}
            return null;
        }

        /// <summary>
        /// Returns MaxThreads from the content-transfer settings that GetContentTransfer obtains
        /// with the given monitor.
        /// </summary>
        public int GetMaximumThreads(IProgressMonitor monitor) {
            return (this.GetContentTransfer(monitor).MaxThreads);
        }

        #endregion
    }
}
