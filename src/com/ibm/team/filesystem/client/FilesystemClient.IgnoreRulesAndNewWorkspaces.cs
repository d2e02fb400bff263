/*
 * Forwards filesystem operations to a REST client taken from
 * FSServiceInterfaceManager.DefaultInstance: discarding, reversing and completing change sets,
 * baselines and snapshots, workspace updates, ignore rules, and creating workspaces and streams.
 * Each public method starts its own unit of work with ProgressMonitorUtil.BeginWork. It then
 * splits that budget with SubProgressMonitor between getting the REST client and sending the
 * request, and calls Done in a finally block so the monitor is closed even when the call throws.
 * Methods that take a copy file area string pass it on when asking for the REST client; the rest
 * use the default client. Most workspace and stream overloads reduce their arguments to component
 * item ids and defaults, then delegate to fuller overloads.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.client {

    /**
     * The FilesystemClient encapsulates the API signature
     * of the Filesystem operations that are available in RTC.
     */
    public partial class FilesystemClient {

        /// <summary>
        /// Of the 10 units, 2 go to getting the REST client and 8 to the discard request. The
        /// monitor is reassigned to what BeginWork returns, so the sub-monitors and Done below act
        /// on that instance. The server's DTO is returned unchanged.
        /// </summary>
        public DiscardResultDTO DiscardChangeSets(ParmsDiscardChangeSets parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_discard_change_sets, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postDiscardChangeSets(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                // Runs in finally, so the monitor is closed whether the request returns or throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Uses the same label and the same 2/8 split as DiscardChangeSets. Nothing is returned, so
        /// success shows only as the absence of an exception.
        /// </summary>
        public void DiscardSuspendedChangeSets(ParmsRemoveSuspendedChangeSets parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_discard_change_sets, 10);
            try {
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postRemoveSuspendedChangeSets(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// A reversal is sent as an accept-as-patch request through the default REST client, while
        /// AcceptAsPatch below picks its client by copy file area.
        /// </summary>
        public AcceptAsPatchDTO ReverseChangeSets(ParmsAcceptAsPatch parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ReverseChangeSetOperation_operation_description, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postAcceptAsPatch(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }
        

        /// <summary>
        /// Uses the same 2/8 split, with 2 units for the REST client and 8 for the baseline
        /// request.
        /// </summary>
        public CreateBaselineResultDTO CreateBaselines(ParmsCreateBaselines parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_base_lines, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postCreateBaselines(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// A snapshot is created as a baseline set, and the server's result DTO is returned.
        /// </summary>
        public CreateBaselineSetResultDTO CreateSnapshot(ParmsCreateBaselineSet parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_create_snapshot, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postCreateBaselineSet(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// The cfa string is handed to GetFilesystemRestClient to choose the client. The server's
        /// response is not returned.
        /// </summary>
        public void CompleteChangeSets(String cfa, ParmsCompleteChangeSets parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_complete_change_sets, 10);
            try {
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2)).postCompleteChangeSets(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }            

        /**
         * Updates a workspace or a single component of a workspace.
         * @param parms
         * @param monitor
         * @return
         */
        public WorkspaceUpdateResultDTO WorkspaceUpdate(ParmsWorkspaceUpdate parms, IProgressMonitor monitor) {
            // The 2/8 split applies here too, and the update result DTO comes back to the caller
            // unchanged.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_workspace, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postWorkspaceUpdate(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Posts the subfolder parameters and returns nothing. A failure reaches the caller only as
        /// an exception.
        /// </summary>
        public void UpdateWorkspaceSandboxSubfolder(ParmsWorkspaceSandboxSubfolder parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_subfolder, 10);
            try {
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postWorkspaceSandboxSubfolder(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// This overload only posts the baseline update. The three-argument overload below reuses
        /// it after applying custom attributes.
        /// </summary>
        public void UpdateBaseline(ParmsUpdateBaseline parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_baseline, 10);
            try {
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postUpdateBaseline(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }

        
        /// <summary>
        /// Budgets 15 units: 2 for the REST client, 5 for the custom attribute request and 8 for
        /// the nested UpdateBaseline call. When no attribute request is sent, its 5 units are never
        /// reported, so progress reaches 10 of 15 before Done closes the monitor.
        /// </summary>
        public void UpdateBaseline(ParmsUpdateBaseline parms, CustomAttributeChanges customAttributeChanges, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_snapshot, 15);
            try {
                IFilesystemRestClient rest = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

                // apply custom attribute modifications to the server except name and description
                if (customAttributeChanges != null) {
                    // The attribute request is sent only when at least one attribute is added or
                    // removed. If customAttributeChanges is null, or both lists are empty, control
                    // goes straight to the baseline update. With a non-null changes object, both
                    // lists are dereferenced here, so each must be non-null.
                    if ((customAttributeChanges.CustomAttributedToAdd.Count>0) ||
                        (customAttributeChanges.CustomAttributedToRemove.Count > 0)) {
                            // The request targets the same baseline as parms, so attributes and
                            // the later update apply to one baseline.
                            ParmsBaselineCustomAttributes @params = new ParmsBaselineCustomAttributes();
                            @params.baseline = parms.baseline;
                            @params.unsetCustomAttrs = customAttributeChanges.CustomAttributedToRemove.ToArray();
                            // The array is sized to the add count, and i advances once per
                            // property in enumeration order. Example: three properties to add fill
                            // slots 0, 1 and 2, and i ends at 3.
                            @params.setCustomAttrs = new ParmsProperty[customAttributeChanges.CustomAttributedToAdd.Count];
                            int i = 0;
                            foreach (Property property in customAttributeChanges.CustomAttributedToAdd) {
                                ParmsProperty setCustomAttribute = new ParmsProperty();

                                setCustomAttribute.propertyName = property.Key;
                                setCustomAttribute.propertyValue = property.Value;
                                @params.setCustomAttrs[i++] = setCustomAttribute;
                            }
                            // Sent before the baseline update. If this request throws, the update
                            // below is not attempted, and the finally block still closes the
                            // monitor.
                            rest.postSetBaselineCustomAttributes(@params, new SubProgressMonitor(monitor, 5));
                        
                    }
                
                }

                // Calls the two-argument overload, which begins its own 10-unit work on this
                // 8-unit sub-monitor and asks for a REST client again rather than reusing rest.
                UpdateBaseline(parms, new SubProgressMonitor(monitor, 8));

            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Like ReverseChangeSets, but the REST client is chosen by cfa. The patch result is
        /// returned to the caller.
        /// </summary>
        public AcceptAsPatchDTO AcceptAsPatch(String cfa, ParmsAcceptAsPatch parms, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_accept_as_patch, 10);
            try {
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2)).postAcceptAsPatch(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }
        }


        /// <summary>
        /// Defaults recurseIntoSubdirectories to false, so only the given paths are asked about.
        /// </summary>
        public IgnoreRuleDTO[] GetIgnorePatterns(String copyFileArea, String[] paths, IProgressMonitor monitor) {
            return GetIgnorePatterns(copyFileArea, paths, false, monitor);
        }
        public IgnoreRuleDTO[] GetIgnorePatterns(String copyFileArea, String[] paths, bool recurseIntoSubdirectories, IProgressMonitor monitor) {
            // The 10 units are split evenly: 5 for the REST client chosen by copyFileArea and 5
            // for the ignore pattern query.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_ignore_pattern, 10);
            try {
                IFilesystemRestClient rest = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

                ParmsIgnoreLocationList requestDTO = new ParmsIgnoreLocationList();
                // Rooted paths are rewritten in place as paths relative to copyFileArea, and
                // relative paths are left as they are. The caller's array is changed as a result.
                // A null paths array throws NullReferenceException here, which the
                // TeamRepositoryException handler does not catch.
                for (int i=0; i < paths.Length; i++) {
                    if (ResilientPath.IsPathRooted(paths[i]) == true) {
                        paths[i] = GetRelativePath(paths[i], copyFileArea);
                    }
                }
                // The request holds the same array reference, so it carries the rewritten relative
                // paths, while copyFileArea travels separately as sandboxRoot.
                requestDTO.paths = paths;
                requestDTO.recurseIntoSubdirectories = recurseIntoSubdirectories;
                requestDTO.sandboxRoot = copyFileArea;

                // Only the Rules member of the response is returned to the caller.
                return rest.getIgnorePatterns(requestDTO, new SubProgressMonitor(monitor, 5)).Rules;
            } catch (com.ibm.team.repository.TeamRepositoryException e) {
                // Only TeamRepositoryException is traced, as a warning header followed by the
                // exception text. The bare throw rethrows it with its stack trace intact, and
                // other exception types pass through untraced.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception occured while ignoring patterns: \n");
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                throw;
            }finally {
                monitor.Done();
            }
        }

        /**
         * 
         * @param copyFileArea
         * @param repository
         * @param workspace
         * @param rules
         * @param monitor
         */
        public void AddIgnorePatterns(String copyFileArea, ITeamRepository repository, Workspace workspace, ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor) {
            // Reduces the repository to its URI and the workspace to its item id, then delegates
            // to the string overload. Null arguments fail here before any monitor work starts.
            AddIgnorePatterns(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspace.ItemId, rules, monitor);
        }

        public void AddIgnorePatterns(String copyFileArea, String repositoryUrl, String workspaceItemId, ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor) {
            // Splits 10 units evenly: 5 for the REST client chosen by copyFileArea and 5 for the
            // add request.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_add_ignore_pattern, 10);
            try {
                // create the message object
                IFilesystemRestClient rest = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

                // Add and remove build the same request shape through CreateIgnoreRuleList and
                // differ only in the endpoint they post to.
                ParmsIgnoreRuleList requestDTO = CreateIgnoreRuleList(repositoryUrl, workspaceItemId, rules);

                // send the request
                rest.postAddIgnorePatterns(requestDTO, new SubProgressMonitor(monitor, 5));
            } catch (Exception e) {
                // Any exception is traced as a warning and rethrown with its stack trace kept, so
                // the caller still sees the failure.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                throw;
            }finally {
                monitor.Done();
            }
        }

        /**
         * 
         * @param copyFileArea
         * @param repository
         * @param workspace
         * @param rules
         * @param monitor
         */
        public void RemoveIgnorePatterns(String copyFileArea, ITeamRepository repository, Workspace workspace, ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor) {
            // Same reduction as the add overload: repository URI and workspace item id, then
            // delegation.
            RemoveIgnorePatterns(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspace.ItemId, rules, monitor);
        }

        public void RemoveIgnorePatterns(String copyFileArea, String repositoryUrl, String workspaceItemId, ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_remove_ignore_pattern, 10);
            try {
                // The REST client is chosen by copyFileArea, like the add path, with the same 5/5
                // split.
                IFilesystemRestClient rest = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

                // create the message object
                ParmsIgnoreRuleList requestDTO = CreateIgnoreRuleList(repositoryUrl, workspaceItemId, rules);

                // send the request
                rest.postRemoveIgnorePatterns(requestDTO, new SubProgressMonitor(monitor, 5));
            } catch (Exception e) {
                // Exceptions from the removal are traced here and rethrown, so the caller
                // sees the failure when the server request failed.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                throw;
            }finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Wraps the rules with a workspace reference made of the repository URL and workspace item
        /// id. The rules array is stored by reference, not copied.
        /// </summary>
        private ParmsIgnoreRuleList CreateIgnoreRuleList(String repositoryUrl, String workspaceItemId, ParmsJazzIgnoreRule[] rules) {
            ParmsIgnoreRuleList requestDTO = new ParmsIgnoreRuleList();

            requestDTO.workspace = new ParmsWorkspace();
            requestDTO.workspace.repositoryUrl = repositoryUrl;
            requestDTO.workspace.workspaceItemId = workspaceItemId;
            requestDTO.rules = rules;
            
            return requestDTO;
        }


        /**
         * 
         * @param repository
         * @param workspaceName
         * @param workspaceDescription
         * @param seedWorkspace
         * @param components
         * @param monitor
         * @return
         */
        public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, Workspace seedWorkspace, List<Component> components, IProgressMonitor monitor) {
            // Uses the target repository as the source repository too, for a seed workspace in the
            // same repository.
            return CreateWorkspace(repository, workspaceName, workspaceDescription, seedWorkspace, repository, components, monitor);
        }

        /**
         * Create an RTC Workspace given a nModel Workspace object
         * @param repository - Repository in which the Workspace will be created
         * @param workspaceName - Name of the Workspace
         * @param workspaceDescription - Description
         * @param seedWorkspace - If there are components that are to be attached as part of create, repository in which the components live
         * @param sourceRepository - The repository that the seed workspace belongs to
         * @param components - If there are components that are to be attached to the new Workspace as part of create, the set to be attached
         * @param monitor - Progress monitor
         * @return
         */
        public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, Workspace seedWorkspace, ITeamRepository sourceRepository, List<Component> components, IProgressMonitor monitor) {
            // Converts Component objects to their item ids. An empty list gives an empty id list,
            // and a null list throws when the loop starts.
            List<string> componentIds = new List<string>();
            foreach (Component c in components) {
                componentIds.Add(c.ItemId);
            }
            // Creates a plain workspace: isStream false, no owner id or type, no visibility, null
            // for the next parameter, and duplicateFlag false.
            return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, null, seedWorkspace, sourceRepository, componentIds, false, monitor);
        }

        /**
         * Create an RTC Workspace from a historical snapshot
         * @param repository - Repository in which the Workspace will be created
         * @param workspaceName - Name of the Workspace
         * @param workspaceDescription - Description
         * @param seed - A historical or current snapshot
         * @param monitor - Progress monitor
         * @return
         */
        public WorkspaceWorkingCopy CreateWorkspaceFromHistory(ITeamRepository repository, String workspaceName, String workspaceDescription, ParmsHistoryReference seed, IProgressMonitor monitor) {
            // The label is formatted with the workspace name. The 100 units go 10 to the REST
            // client, 70 to the create request and 20 to loading the new workspace.
            string operationLblFmt = FilesystemClientResources.FilesystemClient_operation_create_workspace;
            string operationLbl = String.Format(operationLblFmt, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, operationLbl, 100);
            try {
                IFilesystemRestClient rest = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                ParmsPostWorkspaceFromHistoryReference @params = new ParmsPostWorkspaceFromHistoryReference();
                @params.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                @params.name = workspaceName;
                // The description is set only when non-null; otherwise the DTO keeps whatever its
                // constructor left.
                if (workspaceDescription != null) {
                    @params.description = workspaceDescription;
                }
                @params.seed = seed;
                
                WorkspaceDetailsDTO wsDetails = rest.postWorkspaceFromHistoryReference(@params, new SubProgressMonitor(monitor, 70));
                // The new workspace is loaded by the item id the server returned, so the working
                // copy reflects the server's state after creation.
                return GetWorkspace(repository, wsDetails.ItemId, true, new SubProgressMonitor(monitor, 20));
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Same as the component overload above, but passes the caller's visibility through instead
        /// of null.
        /// </summary>
        public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, VisibilityData visibility, Workspace seedWorkspace, ITeamRepository sourceRepository, List<Component> components, IProgressMonitor monitor) {
            List<string> componentIds = new List<string>();
            foreach (Component c in components) {
                componentIds.Add(c.ItemId);
            }
            return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, visibility, seedWorkspace, sourceRepository, componentIds, false, monitor);
        }

        /**
         * 
         * @param repository
         * @param workspaceName
         * @param workspaceDescription
         * @param seedWorkspace
         * @param components
         * @param monitor
         * @return
         */
        public WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, Workspace seedWorkspace, List<String> components, IProgressMonitor monitor) {
            // Component ids are already strings, so they pass straight through, with the target
            // repository also serving as the source repository.
            return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, null, seedWorkspace, repository, components, false, monitor);
        }

        /**
         * 
         * @param repository
         * @param workspaceName
         * @param workspaceDescription
         * @param visibility
         * @param seedWorkspace
         * @param monitor
         * @return
         */
        public WorkspaceWorkingCopy DuplicateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, VisibilityData visibility, Workspace seedWorkspace, IProgressMonitor monitor) {
            // Passes an empty component list with duplicateFlag true and the target repository as
            // source. What the copy contains is therefore decided by how CreateWorkspaceDetails
            // handles the flag and the seed workspace.
            return CreateWorkspace(repository, workspaceName, workspaceDescription, false, null, null, visibility, seedWorkspace, repository, new List<string>(), true, monitor);
        }

        /**
         * 
         * @param repository
         * @param workspaceName
         * @param workspaceDescription
         * @param seedWorkspace
         * @param components
         * @param monitor
         * @return
         */
        public StreamWorkingCopy CreateStream(ITeamRepository repository, String workspaceName, String workspaceDescription, String ownerId, String ownerType, Workspace seedWorkspace, List<Component> components, ITeamRepository ComponentSourceRepository,  String exclusiveFileLockPatterns, IProgressMonitor monitor) {
            // Converts components to item ids, then calls the fuller CreateStream with isStream
            // true and duplicateFlag false.
            List<string> componentIds = new List<string>();
            foreach (Component c in components) {
                componentIds.Add(c.ItemId);
            }
            return CreateStream(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, seedWorkspace, componentIds, ComponentSourceRepository, false, exclusiveFileLockPatterns, monitor);
        }
        public StreamWorkingCopy CreateStream(ITeamRepository repository, String workspaceName, String workspaceDescription, String ownerId, String ownerType, Workspace seedWorkspace, List<Component> components, String exclusiveFileLockPatterns, IProgressMonitor monitor) {
            // Defaults the component source repository to the target repository.
            return CreateStream(repository, workspaceName, workspaceDescription, ownerId, ownerType, seedWorkspace, components, repository, exclusiveFileLockPatterns, monitor);
        }

        /**
         * 
         * @param sourceRepo
         * @param repository
         * @param workspaceName
         * @param workspaceDescription
         * @param seedWorkspace
         * @param monitor
         * @return
         */
        public StreamWorkingCopy DuplicateStream(ITeamRepository sourceRepo, ITeamRepository repository, String workspaceName, String workspaceDescription, String ownerId, String ownerType, Workspace seedWorkspace, IProgressMonitor monitor) {
            string operationLblFmt = FilesystemClientResources.FilesystemClient_operation_create_stream;
            string operationLbl = String.Format(operationLblFmt, workspaceName);
            // The 120 units add up as 10 start-up, 25 for reading components, 25 for reading
            // workspace details, 50 for creating the stream and 10 cleanup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operationLbl, 120);
            try {
                monitor.Worked(10); // start-up
                // Components are read from sourceRepo, which may differ from the repository the
                // stream is created in. Only their item ids are kept.
                List<WorkspaceComponentDTO> srcComponents = GetComponentsForWorkspace(sourceRepo, seedWorkspace.ItemId, new SubProgressMonitor(monitor, 25));
                List<String> components = new List<String>();
                foreach (WorkspaceComponentDTO component in srcComponents) {
                    components.Add(component.ItemId);
                }

                // The seed's details are fetched only to copy its exclusive file lock patterns
                // into the new stream.
                WorkspaceDetailsDTO srcWorkspace = GetWorkspaceDetails(sourceRepo, seedWorkspace.ItemId, false, false, new SubProgressMonitor(monitor, 25));

                // Passes the explicit component id list with duplicateFlag false, unlike
                // DuplicateWorkspace, which relies on the flag with an empty list.
                return CreateStream(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, seedWorkspace, components, sourceRepo, false, srcWorkspace.ExclusiveFileLockPatterns, new SubProgressMonitor(monitor, 50));
            }
            finally {
                // The cleanup units are reported in finally, so they are counted even when a step
                // above throws.
                monitor.Worked(10); // cleanup
                monitor.Done();
            }
        }

        /**
         * Create an RTC Workspace/Stream given a nModel Workspace object
         * @param repository - Repository in which the Workspace will be created
         * @param workspaceName - Name of the Workspace
         * @param workspaceDescription - Description
         * @param seedWorkspace - If there are components that are to be attached as part of create, repository in which the components live
         * @param sourceRepository - The repository that the seed workspace belongs to
         * @param componentIds - If there are components that are to be attached to the new Workspace as part of create, the set to be attached
         * @param monitor - Progress monitor
         * @return
         */
        private WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream, String ownerId, String ownerType, VisibilityData visibility, Workspace seedWorkspace, ITeamRepository sourceRepository, List<string> componentIds,
                                                     bool duplicateFlag, IProgressMonitor monitor) {
            string operationLblFmt = FilesystemClientResources.FilesystemClient_operation_create_workspace;
            string operationLbl = String.Format(operationLblFmt, workspaceName);
            // The 100 units add up as 10 start-up, 50 for creating the details, 30 for loading the
            // working copy and 10 cleanup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operationLbl, 100);

            try {
                monitor.Worked(10); // start-up

                // Builds the workspace or stream on the server from all the gathered options and
                // passes null for the trailing argument before the monitor. Only the ItemId of the
                // result is used afterwards.
                WorkspaceDetailsDTO wsRequest = CreateWorkspaceDetails(repository, workspaceName, workspaceDescription, isStream, ownerId, ownerType, visibility,
                                                                       seedWorkspace, duplicateFlag, componentIds, sourceRepository, null, new SubProgressMonitor(monitor, 50));

                // The working copy is loaded from the target repository using the new item id,
                // passing true as the third argument.
                return GetWorkspace(repository, wsRequest.ItemId, true, new SubProgressMonitor(monitor, 30));
            }
            finally {
                // Like DuplicateStream, the cleanup units are reported in finally before Done,
                // whether creation succeeded or not.
                monitor.Worked(10); // cleanup
                monitor.Done();
            }
        }
    }
}
