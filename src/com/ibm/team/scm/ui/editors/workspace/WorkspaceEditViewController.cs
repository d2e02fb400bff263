/*
 * Drives an editor for a repository workspace or stream: it loads the item's details, shows them
 * in an overview tab, saves edits and announces the results. SetEditorData supplies the shared
 * WorkspaceEditorData model and LayoutEditor builds the caption and tab controls.
 * FetchEditDataOperation then fills the model through GetWorkspaceAndComponentDetails,
 * GetWorkspaceFlowTargets, GetWorkspaceOwnerAndVisibility and, for streams,
 * GetWorkspaceCustomAttributes, and DisplayInitialEditData pushes the model to the tab.
 * RunSaveOperation sends the edits and reloads the same details, and DoPostSave turns the outcome
 * into dialogs or mediator events before clearing pending changes. The saveSucceeded field links
 * the two save steps, so that a permission failure can be told apart by whether the write itself
 * completed.
 */
using System;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;
using com.ibm.team.vs.@internal.service.dto;



namespace com.ibm.team.scm.ui.editors.workspace
{
    public class WorkspaceEditViewController : RtcEditViewController
    {
        /// <summary>
        /// Shared editor model, assigned in SetEditorData. Nearly every method reads or writes it,
        /// and LayoutEditor dereferences it directly, so it must be set before layout, loading or
        /// saving runs.
        /// </summary>
        private WorkspaceEditorData data;
        /// <summary>
        /// Overview tab built in LayoutEditor. FetchEditDataOperation, RunSaveOperation and
        /// DoPostSave disable and re-enable it around remote work, so those calls need LayoutEditor
        /// to have run first.
        /// </summary>
        private WorkspaceEditOverviewTab tabControl;
        /// <summary>
        /// Name caption panel created in LayoutEditor. Its CaptionChangedEvent feeds
        /// WorkspaceNameChanged and is unhooked again in Cleanup.
        /// </summary>
        private TabbedEditorDefaultCaption captionControl;
        /// <summary>
        /// Folder chosen by setContainer at construction. When it is set, a newly created item is
        /// filed into it at the end of RunSaveOperation. It stays null if the parent was not a tree
        /// view or the selection did not resolve to a folder.
        /// </summary>
        private ScmTreeItem containerNode;
        /// <summary>
        /// Set false at the start of RunSaveOperation and true once SaveChangesToWorkspace returns.
        /// DoPostSave reads it to tell a permission failure during the write apart from one raised
        /// by the follow-up reads or the folder step.
        /// </summary>
        private bool saveSucceeded;
        
        /// <summary>
        /// Raised through OnComponentAdded after a save that added components taken from another
        /// workspace or from baselines.
        /// </summary>
        public event EventHandler<ComponentOperationEventArgs> ComponentAddedInEditor;

        /// <summary>
        /// Backing store for EditedArtifactId. It holds the workspace item id from SetEditorData
        /// and is replaced after a save with the id read back from the server.
        /// </summary>
        private string workspaceId;

        /// <summary>
        /// Creates a new WorkspaceEditorViewController. The isNew flag is set to false by default.
        /// </summary>
        /// <param name="parent">The parent of this Editor</param>
        /// <param name="uniqueFileName">The unique file name to use</param>
        /// <param name="uniqueDocumentId">The unique document id to use</param>
        public WorkspaceEditViewController(DependencyObject parent, String uniqueFileName, uint uniqueDocumentId) :
            base(parent, uniqueFileName, uniqueDocumentId, false)
        {
        }

        /// <summary>
        /// Passes newArtifact through as the base class's new flag. The tree selection is examined
        /// for a target folder only when the parent is a CustomTreeView, so an editor opened from
        /// anywhere else never files a new item into a folder.
        /// </summary>
        public WorkspaceEditViewController(DependencyObject parent, String uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
            if (parent is CustomTreeView)
            {
                setContainer(parent as CustomTreeView);
            }
        }

        /// <summary>
        /// Finds the selected folder (if it exists) and sets it as the containerNode instance field.
        /// </summary>
        /// <param name="treeView"></param>
        private void setContainer(CustomTreeView treeView) {
            if (treeView != null)
            {
                List<Object> selectedItems = treeView.GetSelectedItems();
                // Only a single selected ScmTreeItem counts. A selected folder is used directly,
                // and a selected non-folder item whose parent is a folder yields that parent; for
                // example, selecting a stream inside a folder picks the folder. Any other
                // selection leaves containerNode null.
                if (selectedItems.Count == 1 && selectedItems[0] is ScmTreeItem) {
                    ScmTreeItem item = selectedItems[0] as ScmTreeItem;
                    if (item.Type == ScmTreeItemType.CONTAINER) {
                        containerNode = item;
                    } else if (item.Parent != null && item.Parent is ScmTreeItem && (item.Parent as ScmTreeItem).Type == ScmTreeItemType.CONTAINER) {
                        containerNode = item.Parent as ScmTreeItem;
                    }
                }
            }
        }

	    /// <summary>
        /// Class specific initialization before the edit operation is executed.
        /// </summary>
        protected override void InitializeBeforeLoad()
        {
        }

        /// <summary>
        /// Only streams have required fields. A stream fails when its owner is still the no-owner
        /// placeholder (compared case-insensitively) or its name is null or empty. Workspaces, and
        /// a controller with no model yet, always pass.
        /// </summary>
        public override bool CheckMandatoryFields()
        {
            if (data != null && data.IsStream)
            {
                if (((data.Owner.Equals(ScmUILibrary_VSResources.OWNER_NONE, StringComparison.OrdinalIgnoreCase)) || String.IsNullOrEmpty(data.WorkspaceName))) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Re-reads the workspace details and rebuilds the flow target list without touching
        /// component owner data. It does nothing beyond reporting progress when the repository is
        /// missing or not logged in, and throws TeamRepositoryException when the details come back
        /// null.
        /// </summary>
        internal void RefreshFlowTargets(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                if (data.Repository != null && data.Repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    data.WorkspaceDetails = client.GetWorkspaceDetails(data.Repository, data.WorkspaceId, true, true, true,
                        new SubProgressMonitor(monitor, 50));
                    if (data.WorkspaceDetails == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                        throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                    }
                    // Needs the WorkspaceDetails fetched just above, because the flow entries are
                    // read from them.
                    GetWorkspaceFlowTargets(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Handle clean-up tasks
        /// </summary>
        protected override void Cleanup()
        {
            // Unhooks the caption handler before the base cleanup so the caption control stops
            // writing into the model. Both controls are null if LayoutEditor never ran, which is
            // why each is checked.
            if (captionControl != null)
            {
                captionControl.CaptionChangedEvent -= WorkspaceNameChanged;
            }
            if (tabControl != null)
            {
                tabControl.Cleanup();
            }
            base.Cleanup();
        }

	    #region operations

        /// <summary>
        /// Reloads workspace details together with component owner data. Like RefreshFlowTargets,
        /// it does nothing beyond reporting progress when the repository is missing or not logged
        /// in.
        /// </summary>
        internal void RefreshWorkspaceComponents(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                if (data.Repository != null && data.Repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    GetWorkspaceAndComponentDetails(monitor);
                    if (data.WorkspaceDetails == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                        throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }
	
        /// <summary>
        /// Loads all data for an existing workspace or stream in a fixed order and always returns
        /// null; the results land in the model. A new artifact returns at once after clearing
        /// pending changes, since there is nothing on the server to read yet.
        /// </summary>
        protected override Object FetchEditDataOperation(Object arg, IProgressMonitor monitor)
        {
            // The tab stays disabled for the whole load and is re-enabled only at the end of a
            // load that ran against a logged-in repository. If the repository is not logged in,
            // the method returns with the tab still disabled.
            if (!NewFlag)
            {
                tabControl.DisableEditorTab();
            }
            // Pending edits are discarded before loading, so a reload starts from the server
            // state.
            data.ClearChanges();
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering FetchEditDataOperation");
            if (NewFlag)
            {
	            return null;
            }
            String message = data.IsStream ? ScmUILibrary_VSResources.LOAD_STREAM_MESSAGE : ScmUILibrary_VSResources.LOAD_WORKSPACE_MESSAGE;
            // Progress budget of 100 units: 10 here, 20 for details, 30 for the workspace item, 10
            // for flow targets, 10 for the owner, 10 for custom attributes on streams only, and 10
            // in the finally block. A workspace load therefore reports 90 units and a stream load
            // 100.
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                monitor.Worked(10);
                if (data.Repository != null && data.Repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    GetWorkspaceAndComponentDetails(new SubProgressMonitor(monitor, 20));
                    if (data.WorkspaceDetails == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                        throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                    }
                    // The workspace item itself is needed later for its owner handle and Stream
                    // flag. A null result is treated the same way as missing details.
                    WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(data.Repository, data.WorkspaceId, new SubProgressMonitor(monitor, 30));
                    if (workspaceDTO != null)
                    {
                        data.Workspace = workspaceDTO.Workspace;
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                        throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                    }
                    // Flow targets and owner are read only once both WorkspaceDetails and
                    // Workspace are set, since these steps use FlowEntries, ReadScope and Owner
                    // from them.
                    GetWorkspaceFlowTargets(new SubProgressMonitor(monitor, 10));
                    GetWorkspaceOwnerAndVisibility(new SubProgressMonitor(monitor, 10));
                    // Custom attributes are fetched only for streams; for a workspace,
                    // OriginalCustomAttributes is not touched here.
                    if (data.Workspace.Stream) {
                        GetWorkspaceCustomAttributes(new SubProgressMonitor(monitor, 10));
                    }
	                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting FetchEditDataOperation");
                    tabControl.EnableEditorTab();
                }
                return null;
            }
            finally
            {
                // Runs on both success and exception, so the last 10 units are always reported
                // before Done.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Query RTC for the custom attributes of this workspace.  This will set the OriginalCustomAttributes in the 
        /// data object.
        /// </summary>
        /// <param name="monitor">A progress monitor to show progress</param>
        private void GetWorkspaceCustomAttributes(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceCustomAttributes");
            String message = data.IsStream ? ScmUILibrary_VSResources.LOAD_STREAM_MESSAGE : ScmUILibrary_VSResources.LOAD_WORKSPACE_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                WorkspaceCustomAttributesDTO workspaceCustomAttributes = FilesystemClient.DefaultInstance.GetWorkspaceCustomAttributes(data.Repository,
                    data.WorkspaceId,
                    new SubProgressMonitor(monitor, 100));
                // A null response clears OriginalCustomAttributes rather than leaving an earlier
                // value in place.
                if (workspaceCustomAttributes == null)
                {
                    data.OriginalCustomAttributes = null;
                }
                else
                {
                    data.OriginalCustomAttributes = workspaceCustomAttributes.CustomAttributes;
                }

                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceCustomAttributes");
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Query RTC for the list of components that belong to this workspace.  This will set the ComponentDetails object in the 
        /// data object.
        /// </summary>
        /// <param name="monitor">A progress monitor to show progress</param>
        /// <exception cref="TeamRepositoryException">Unable to get the WorkspaceDetails</exception>
        private void GetWorkspaceAndComponentDetails(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceAndComponentDetails");
            String message = data.IsStream ? ScmUILibrary_VSResources.LOAD_STREAM_MESSAGE : ScmUILibrary_VSResources.LOAD_WORKSPACE_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                monitor.Worked(10);
                // Call the System client to get the workspace details cached
                FilesystemClient client = FilesystemClient.DefaultInstance;
                data.WorkspaceDetails = client.GetWorkspaceDetails(data.Repository, data.WorkspaceId, true, true, true,
                                                                        new SubProgressMonitor(monitor, 50));

                // The owner pass below reads WorkspaceDetails.Components, so a null result throws
                // here instead of continuing. The progress budget adds up to 100 units: 10 before,
                // 50 for details, 30 for owners and 10 in the finally block.
                if (data.WorkspaceDetails == null) {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                    throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                } else {
                    // Now use the System dlls to get the component details for this workspace.
                    SetComponentDetails(new SubProgressMonitor(monitor, 30));
                }

                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceAndComponentDetails");
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds the model's ComponentOwners map from the owners of the workspace's components.
        /// Owners are split into process areas and contributors, and each group is de-duplicated by
        /// item id; for example, five components owned by one team area cause only one lookup
        /// entry. Both groups are resolved in two batch calls, and FillInComponentDetails then
        /// combines the results with the components.
        /// </summary>
        private void SetComponentDetails(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 100);
            try
            {
                monitor.Worked(10);
                // this list will hold all proj areas and team areas
                List<ProcessAreaWorkingCopy> areaList = new List<ProcessAreaWorkingCopy>();
                // this list will hold all contributors
                List<String> contributorList = new List<String>();

                // populate the proj area/team area list and contributor list
                WorkspaceComponentDTO[] workspaceDTOComponents = data.WorkspaceDetails.Components;
                // A null or empty component array skips collection. The batch lookups still run
                // with empty lists, and the map is still cleared.
                if (workspaceDTOComponents != null && workspaceDTOComponents.Length > 0) {
                    foreach (WorkspaceComponentDTO component in workspaceDTOComponents) {
                        // An owner that is neither a process area nor a contributor is ignored and
                        // gets no entry in the map.
                        if (component.Owner is IProcessAreaHandle) {
                            Boolean found = false;
                            foreach (ProcessAreaWorkingCopy area in areaList) {
                                // Linear scan by item id. The loop keeps going after a match, but
                                // the outcome is the same.
                                if (area.ItemId.Equals(component.Owner.ItemId)) {
                                    found = true;
                                }
                            }
                            if (!found) {
                                // get project or team area
                                string type = ProcessAreaWorkingCopy.PROJECT_AREA;
                                // The outer check accepts any process area handle, so a team area
                                // is detected here. Anything that is not a team area is recorded
                                // as a project area.
                                if (component.Owner is ITeamAreaHandle) {
                                    type = ProcessAreaWorkingCopy.TEAM_AREA;
                                }
                                ProcessAreaWorkingCopy procArea = new ProcessAreaWorkingCopy(component.Owner.ItemId, data.Repository, type);
                                areaList.Add(procArea);
                            }
                        } else if (component.Owner is IContributorHandle) {
                            Boolean found = false;
                            foreach (String contributorId in contributorList) {
                                if (contributorId.Equals(component.Owner.ItemId)) {
                                    found = true;
                                }
                            }
                            if (!found) {
                                contributorList.Add(component.Owner.ItemId);
                            }
                        }
                    }
                }

                // get project and team areas
                List<ComponentOwnerWorkingCopy> areaComponentOwnerList = ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(
                    data.Repository, areaList, new SubProgressMonitor(monitor, 20));
                // get contributors
                List<ComponentOwnerWorkingCopy> contributorComponentOwnerList = ScmClient.DefaultInstance.GetUserDetailsForComponentOwners(
                    data.Repository, contributorList, new SubProgressMonitor(monitor, 20));

                // Cleared so that owners from an earlier load or save do not linger. Entries are
                // keyed by OwnerId, project and team areas first, then contributors.
                data.ComponentOwners.Clear();

                // fill in data container with a dictionary containing component owners
                foreach (ComponentOwnerWorkingCopy owner in areaComponentOwnerList) {
                    data.ComponentOwners.Add(owner.OwnerId, owner);
                }
                foreach (ComponentOwnerWorkingCopy owner in contributorComponentOwnerList) {
                    data.ComponentOwners.Add(owner.OwnerId, owner);
                }

                // Must run after the map is refilled, because the component details are completed
                // from it.
                data.FillInComponentDetails();
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Rebuilds ExistingFlowTargets from the flow entries in WorkspaceDetails and resolves each
        /// target's name and stream flag. A target on a repository that is not logged in, or one
        /// the lookup cannot find, gets a placeholder name and is marked as a stream. With no flow
        /// entries, the list is just emptied, no progress task is begun and UpdateFlowTargetDetails
        /// is not called.
        /// </summary>
        private void GetWorkspaceFlowTargets(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceFlowTargets");
            // Cleared first, so entries do not pile up across repeated loads and saves.
            data.ExistingFlowTargets.Clear();
            WorkspaceFlowEntryDTO[] flowEntries = data.WorkspaceDetails.FlowEntries;
            if (flowEntries != null && flowEntries.Length > 0)
            {
                List<QueryWorkspace> flowTargetsToQuery = new List<QueryWorkspace>();
                foreach (WorkspaceFlowEntryDTO workspace in flowEntries)
                {
                    FlowTargetWorkingCopy flowTarget = new FlowTargetWorkingCopy(workspace.RepositoryURL, workspace.WorkspaceItemId);
                    flowTarget.IncomingFlow = workspace.IncomingFlow;
                    flowTarget.OutgoingFlow = workspace.OutgoingFlow;
                    flowTarget.CurrentIncomingFlow = workspace.CurrentIncomingFlow;
                    flowTarget.CurrentOutgoingFlow = workspace.CurrentOutgoingFlow;
                    flowTarget.DefaultIncomingFlow = workspace.DefaultIncomingFlow;
                    flowTarget.DefaultOutgoingFlow = workspace.DefaultOutgoingFlow;

                    // Scoped component ids are copied only when present; an empty scope leaves the
                    // list as it was created.
                    if (workspace.ScopedComponentItemIds != null && workspace.ScopedComponentItemIds.Length != 0) {
                        flowTarget.ScopedComponentItemIds.AddRange(workspace.ScopedComponentItemIds);
                    }

                    // Each entry may point at a different repository. Only targets on a logged-in
                    // repository are queried; the rest are named as missing straight away.
                    ITeamRepository iRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspace.RepositoryURL);
                    if (iRepo != null && iRepo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        QueryWorkspace targetToQuery = new QueryWorkspace(flowTarget.RepositoryUri, flowTarget.ItemId, false, false);
                        flowTargetsToQuery.Add(targetToQuery);
                    }
                    else
                    {
                        // Placeholder of the form "<MISSING_FLOW_TARGET text #itemId>". The target
                        // is still added to ExistingFlowTargets, and the pass below gives it the
                        // same placeholder again and marks it as a stream.
                        flowTarget.Name = "<" + ScmUILibrary_VSResources.MISSING_FLOW_TARGET + " #" + workspace.WorkspaceItemId + ">";
                    }
                    data.ExistingFlowTargets.Add(flowTarget);
                }

                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_FLOWTARGETS_MESSAGE, 100);
                try
                {
                    monitor.Worked(10);
                    List<WorkspaceDetailsDTO> foundFlowTargets = new List<WorkspaceDetailsDTO>();
                    List<String> missingFlowTargets = new List<String>();
                    // One batch call covers all queryable targets. Results are matched by
                    // position, so entry i belongs to flowTargetsToQuery[i], and a null entry
                    // marks that target as missing.
                    WorkspaceDetailsDTO[] flowTargetDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(flowTargetsToQuery, 
                        new SubProgressMonitor(monitor, 30));
                    if (flowTargetDetails != null && flowTargetDetails.Length > 0) 
                    {
                        for (int i = 0; i < flowTargetDetails.Length; i++)
                        {
                            if (flowTargetDetails[i] == null)
                            {
                                // This flow target could not be determined, it is missing using the provider and repo URI.
                                missingFlowTargets.Add(flowTargetsToQuery[i].WorkspaceId);
                            }
                            else
                            {
                                foundFlowTargets.Add(flowTargetDetails[i]);
                            }
                        }
                    }

                    // We have to add this again to fill in name and stream, so I'm going to take an idea from the 
                    // scm_client and throw the data away and re-create
                    foreach (FlowTargetWorkingCopy flowTarget in data.ExistingFlowTargets)
                    {
                        // Search through the found flow targets
                        bool found = false;
                        foreach (WorkspaceDetailsDTO workspace in foundFlowTargets)
                        {
                            if (workspace.ItemId.Equals(flowTarget.ItemId))
                            {
                                flowTarget.Name = workspace.Name;
                                flowTarget.IsStream = workspace.Stream;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // Not found, add this to the missing flow targets to update after
                            missingFlowTargets.Add(flowTarget.ItemId);
                        }
                    }

                    // Each missing id renames every matching target with the placeholder and flags
                    // it as a stream. For example, an unreachable target with id abc ends up named
                    // "<MISSING_FLOW_TARGET text #abc>".
                    foreach (String missingFlowTarget in missingFlowTargets)
                    {
                        foreach (FlowTargetWorkingCopy flowTarget in data.ExistingFlowTargets)
                        {
                            if (missingFlowTarget.Equals(flowTarget.ItemId))
                            {
                                flowTarget.Name = "<" + ScmUILibrary_VSResources.MISSING_FLOW_TARGET + " #" + missingFlowTarget + ">";
                                flowTarget.IsStream = true;
                            }
                        }
                    }

                    // Lets the model finish its flow target data now that names and stream flags
                    // are filled in.
                    data.UpdateFlowTargetDetails();
                }
                finally
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceFlowTargets");
                    monitor.Done();
                }
            }

        }
        
        /// <summary>
        /// Resolves the workspace owner into the model's owning project area, team area or
        /// contributor, and records it as OldOwner for later change detection. It also fills in the
        /// visibility settings. Process area names are remembered by id in processAreaNames, so a
        /// read scope that defers to the owner or its project area needs no second query. Errors
        /// from the owner lookups propagate, and errors while resolving the deferred scope are
        /// logged and rethrown.
        /// </summary>
        private void GetWorkspaceOwnerAndVisibility(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceOwnerAndVisibility");
            // Get the owner information.
            // Owner needs to be either a ProcessArea, TeamArea, or a Contributor
            // Owning process area is any process area that defines the workspace visibility scope. It is necessary to present
            // users with a choice between defining the scope by including/excluding certain areas.
            //
            // Note that in rich client, the access group is displayed instead of components in cases where the
            // access group is defined for each component. In CC client we will display a list of components with the
            // missing/non-missing process area in the owned by column.
            IAuditableHandle owner = data.Workspace.Owner;
            String ownerUUID = owner.ItemId;
            Dictionary<String, String> processAreaNames = new Dictionary<String, string>();
            IProcessClient client = ProcessClient.DefaultInstance;
            // Visibility and the list of selectable process areas are set only for a process-area
            // owner; for a contributor owner they keep their earlier values.
            if (owner is ProjectAreaHandle || owner is TeamAreaHandle)
            {
                data.AvailableProcessAreasForVisibility.Clear();
                // The read scope level comes from the fetched details, not from the workspace
                // item.
                data.Visibility = data.WorkspaceDetails.ReadScope.ReadScope;

                if (owner is ProjectAreaHandle)
                {
                    ProjectAreaWorkingCopy projectArea = client.GetProjectAreaByUUID(data.Repository, ownerUUID, new SubProgressMonitor(monitor, 10));
                    if (projectArea != null)
                    {
                        processAreaNames.Add(projectArea.DTO.ItemId, projectArea.DTO.Name);
                        data.OwningProjectArea = projectArea;
                        data.OldOwner = projectArea;
                        data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                    }
                }
                else if (owner is TeamAreaHandle)
                {
                    // A team area owner needs both the team area and its project area. If the
                    // project area lookup returns null, OwningTeamArea and OldOwner stay as they
                    // were, although the team area name is still cached.
                    TeamAreaDTO teamArea = client.GetTeamAreaByUUID(data.Repository, ownerUUID, new SubProgressMonitor(monitor, 5));
                    if (teamArea != null)
                    {
                        processAreaNames.Add(teamArea.ItemId, teamArea.Name);
                        ProjectAreaWorkingCopy projectArea = client.GetProjectAreaForTeamArea(
                                        data.Repository, ownerUUID, new SubProgressMonitor(monitor, 5));
                        if (projectArea != null)
                        {
                            processAreaNames.Add(projectArea.DTO.ItemId, projectArea.DTO.Name);
                            data.OwningTeamArea = new TeamAreaWorkingCopy(projectArea, teamArea.ItemId, teamArea.Name, teamArea.Archived);
                            data.OldOwner = data.OwningTeamArea;
                            // Both areas are offered as visibility choices, the project area
                            // first.
                            data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                            data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(data.OwningTeamArea));
                        }
                    }
                }
            }
            else if (owner is ContributorHandle)
            {
                // For a contributor owner, only OwningContributor and OldOwner change; a null
                // lookup leaves them as before.
                ContributorWorkingCopy contributor = com.ibm.team.process.client.AdminClient.DefaultInstance.GetContributorByUUID(data.Repository, ownerUUID,
                    new SubProgressMonitor(monitor, 10));
                if (contributor != null)
                {
                    data.OwningContributor = contributor;
                    data.OldOwner = contributor;
                }
            }

            try
            {
                // DefersTo names the area or access group that the read scope points at. With no
                // handle, VisibilityDefersToName is not touched.
                IAuditableHandle handle = data.WorkspaceDetails.ReadScope.DefersTo;
                if (handle != null)
                {
                    String id = handle.ItemId;
                    if (handle is IProcessAreaHandle)
                    {
                        // Names already fetched above are reused; only other areas need a query.
                        if (processAreaNames.ContainsKey(id))
                        {
                            data.VisibilityDefersToName = processAreaNames[id];
                        }
                        else if (handle is IProjectAreaHandle)
                        {
                            ProjectAreaWorkingCopy areaDTO = client.GetProjectAreaByUUID(data.Repository, id, new SubProgressMonitor(monitor, 10));
                            if (areaDTO != null)
                            {
                                data.VisibilityDefersToName = areaDTO.DTO.Name;
                            }
                        }
                        else if (handle is ITeamAreaHandle)
                        {
                            TeamAreaDTO areaDTO = client.GetTeamAreaByUUID(data.Repository, id, new SubProgressMonitor(monitor, 10));
                            if (areaDTO != null)
                            {
                                data.VisibilityDefersToName = areaDTO.Name;
                            }
                        }
                    }
                    // Checked separately from the process-area branch. An access group's display
                    // name is taken from the first group returned for its id.
                    if (handle is IAccessGroupHandle)
                    {
                        List<String> ids = new List<String> { handle.ItemId };
                        ScmAccessGroupList groupList = ScmClient.DefaultInstance.GetAccessGroups(data.Repository, ids, null, new SubProgressMonitor(monitor, 20));
                        if ((groupList != null) && (groupList.AccessGroups != null) && (groupList.AccessGroups.Length > 0))
                        {
                            data.VisibilityDefersToName = groupList.AccessGroups[0].Name;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the full exception text at warning level, then rethrows it unchanged, so
                // the calling load or save still fails.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                throw;
            }

            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceOwnerAndVisibility");
        }

	    #endregion

	    #region tabs methods

        /// <summary>
        /// Sets the window caption from GetCaption and hands the model to the overview tab. It is
        /// called from DisplayInitialEditData once loading is done.
        /// </summary>
        private void SetOverviewTabData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetOverviewTabData");
            SetCaption(GetCaption());
            tabControl.InitializeData(data);
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetOverviewTabData");
        }
	
	    #endregion

	    #region display methods

        public override void SetEditorData(Object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering SetEditorData");
            // Input that is not a WorkspaceEditorData leaves data null and EditedArtifactId
            // unchanged.
            this.data = editorData as WorkspaceEditorData;
            if (this.data != null)
            {
                this.EditedArtifactId = data.WorkspaceId;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting SetEditorData");
        }
        
        /// <summary>
        /// Builds the editor UI before any data is loaded, so the model must already be set. Stream
        /// editors also get the auto-locking and custom attribute controls, and the tab's component
        /// and flow target labels are chosen by IsStream.
        /// </summary>
        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the workspace/stream editor");
            tabControl = new WorkspaceEditOverviewTab(this);

            // The caption panel is given an empty string rather than null for a new or unnamed
            // item.
            if (data.WorkspaceName == null) {
                data.WorkspaceName = String.Empty;
            }
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.WorkspaceName);
            captionControl.CaptionChangedEvent += WorkspaceNameChanged;

            if (data.IsStream)
            {
                tabControl.ShowAutoLockingControls();
                tabControl.ShowCustomAttributesControl();
            }
            
            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);

            tabControl.SetComponentAndFlowTargetLabels(data.IsStream);
            tabControl.DisableControlsAtStartup();

            RTCTrace.Msg(TraceLevel.Info, "Done laying out the workspace/stream editor");
        }

        /// <summary>
        /// Keeps the model's name in step with what the user types in the caption panel.
        /// RunSaveOperation compares this value with the server name to decide whether to send it.
        /// </summary>
        private void WorkspaceNameChanged(Object sender, EventArgs e)
        {
            data.WorkspaceName = captionControl.ItemName;
        }

        /// <summary>
        /// Updates the editor's caption info item controls with the current workspace information.
        /// </summary>
        public void SyncCaptionName()
        {
            // Copies the server name into the caption panel without changing a clean editor's
            // state. If the assignment marks the editor dirty, a previously clean editor is reset
            // to clean, while an already dirty editor stays dirty. Requires data.Workspace to be
            // loaded.
            Boolean wasDirty = editor.Dirty;
            captionControl.ItemName = data.Workspace.Name;
            if (!wasDirty)
            {
                editor.Dirty = false;
            }
        }

        protected override void DisplayInitialEditData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DisplayInitialEditData");
            // For an existing item, the info panel shows the loaded name before the tab is filled;
            // a new item keeps the panel as laid out.
            if (!NewFlag)
            {
                editor.UpdateDefaultInfoPanel(data.WorkspaceName);
            }
            SetOverviewTabData();
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DisplayInitialEditData");
        }

        public override String GetCaption()
        {
            // Prefers the loaded item's name. Before anything is loaded, a new item shows the
            // new-stream caption and an existing one the loading text.
            if (data.Workspace != null)
            {
                return data.Workspace.Name;
            }
            else if (NewFlag)
            {
                return ScmUILibrary_VSResources.NEW_STREAM_WINDOW_CAPTION;
            }
            else
            {
                return CommonMessages.LOADING_MESSAGE;
            }
	    }
	
	    #endregion
	
	    #region save

        /// <summary>
        /// Writes the edits to the server and reloads everything the editor shows, returning the
        /// refreshed WorkspaceDTO for DoPostSave. Name, description and lock patterns are sent as
        /// null when unchanged, while components and flow targets are sent as current lists plus
        /// pending changes. Any exception propagates, and saveSucceeded then records whether the
        /// write itself completed.
        /// </summary>
        protected override Object RunSaveOperation(Object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering RunSaveOperation");
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(CommonMessages.Saving_Message, data.WorkspaceName), 120);
            WorkspaceDTO dto = new WorkspaceDTO();
            try 
            {
                saveSucceeded = false;
                tabControl.DisableEditorTab();

                // With no loaded Workspace, the name and description always count as changed and
                // are sent. For an existing item whose name "Dev" is unchanged, null is sent
                // instead.
                String workspaceName = IsWorkspaceNameChanged() ? data.WorkspaceName : null;
                String description = IsWorkspaceDescriptionChanged() ? data.Description : null;

                // Owner precedence is team area, then project area, then contributor (which may be
                // null); DoPostSave uses the same order for OldOwner.
                Object owner;
                if (data.OwningTeamArea != null)
                {
                    owner = data.OwningTeamArea;
                }
                else if (data.OwningProjectArea != null)
                {
                    owner = data.OwningProjectArea;
                }
                else
                {
                    owner = data.OwningContributor;
                }

                String newExclusiveFileLockPatterns = IsExclusiveFileLockPatternsChanged() ? data.ExclusiveFileLockPatterns : null;
                // A null item id is passed when no Workspace is loaded. The returned details
                // replace the model's, so the component and flow target reloads below work from
                // the saved state.
                data.WorkspaceDetails = FilesystemClient.DefaultInstance.SaveChangesToWorkspace(data.Repository, (data.Workspace == null)?null:data.Workspace.ItemId,
                                        workspaceName, description, data.IsStream, owner, data.Visibility,
                                        data.VisibilityDefersToItemID, data.ExistingComponents, data.ComponentChanges, data.ExistingFlowTargets,
                                        data.FlowTargetChanges, newExclusiveFileLockPatterns,
                                        data.GetCustomAttributeChanges(),
                                        new SubProgressMonitor(monitor, 20));
                
                // Set immediately after the write, so that any later failure, in the reloads or
                // the folder step, is recognised in DoPostSave as happening after the save.
                saveSucceeded = true;
                // Get the component details again in case they were changed as well as the name
                SetComponentDetails(new SubProgressMonitor(monitor, 20));

                // The workspace is read back by the model's WorkspaceId. Its item id then becomes
                // both the model id and EditedArtifactId, and the caption is synced to the server
                // name.
                dto = ScmClient.DefaultInstance.GetWorkspace(data.Repository, data.WorkspaceId, new SubProgressMonitor(monitor, 20));
                if (dto != null) {
                    data.Workspace = dto.Workspace;
                    data.WorkspaceId = data.Workspace.ItemId;
                    EditedArtifactId = data.WorkspaceId;

                    SyncCaptionName();
                } else {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
                    throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
                }

                // get flow targets
                GetWorkspaceFlowTargets(new SubProgressMonitor(monitor, 20));

                // get owner and visibility again in case it was changed, do this after updating flow targets incase the component list was changed
                // with new flow targets.
                GetWorkspaceOwnerAndVisibility(new SubProgressMonitor(monitor, 20));

                // Add to the selected folder path if one is seleceted
                if (NewFlag && containerNode != null) {
                    // The item is filed only when the folder's repository has the same repository
                    // id as the saved item's; otherwise the new item stays unfiled. It is added
                    // with a fixed type and label, and then the folder node is refreshed.
                    ContainerWrapper containerWrapper = containerNode.Handle as ContainerWrapper;
                    if (TeamRepositoryClient.DefaultInstance.GetTeamRepository(containerWrapper.RepositoryURL).RepositoryId.Equals(data.WorkspaceDetails.RepositoryId)) {
                        String containerItemId = containerWrapper.ItemId;
                        // the container/folder is on the repo that the created workspace belongs to so we can add the workspace to the folder.
                        List<String> itemIds = new List<String>{data.Workspace.ItemId};
                        List<String> rdfTypes = new List<String>{"com.ibm.team.scm"};
                        List<String> labels = new List<String> {"Workspace"};

                        ContainerDataProvider.DefaultInstance.addToContainerHelper(
                            containerItemId,
                            itemIds,
                            rdfTypes,
                            labels,
                            data.Repository,
                            new SubProgressMonitor(monitor, 10));
                        ContainerDataProvider.DefaultInstance.refresh_container(containerNode,
                            new SubProgressMonitor(monitor, 20));
                    }
                }

                // Becomes the result handed to DoPostSave, where it is wrapped for the refresh
                // event.
                return dto;
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting RunSaveOperation");
                monitor.Done();
            }
        }

        /// <summary>
        /// Updates the UI after the save is done
        /// </summary>
        protected override void DoPostSave(Object arg, Object result, bool isCancelled, Exception error)
        {
            // Exceptions thrown while updating the UI are caught below and only logged, so a
            // failure here never reaches the caller. A cancelled save returns with no change to
            // the editor.
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DoPostSave");
                if (isCancelled)
                {
                    // ignore this if it was cancelled by the user.
                    return;
                }

                if (error != null)
                {
                    // This is an error.  Could be network.  Could be permissions. Let's check.
                    // Permission denial on a stream is handled apart from other errors. It is
                    // told apart by the remote exception type name, and the branch depends on
                    // saveSucceeded and NewFlag.
                    if (error is TeamRepositoryException && ((error as TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.PermissionDeniedException")) && data.IsStream)
                    {
                        // Depending if it was a save, or a new stream, several things can happen.
                        // 1. If it was a save, we will refresh what the visibility should be with the initial read scope.
                        // 2. If it was a new stream, then we need to err.

                        // Close the editor if we were saving so the user doesn't see the stale data to work with before the editor closes.
                        if (saveSucceeded)
                        {
                            // The editor is closed before any dialog appears when the write had
                            // gone through; it stays open when the write itself was denied.
                            this.CloseEditor(false);
                        }
                        // A new stream whose write was denied shows the create error, and the
                        // editor remains open.
                        if (NewFlag && !saveSucceeded)
                        {
                            // This was a new stream and we need to show an error.
                            WPFUtil.ShowModalDialog(
                                new ErrorDialog(editor,
                                                    ScmUILibrary_VSResources.CREATE_NEW_STREAM_ERROR, 
                                                    new Status(Severity.ERROR, error.Message)));
                        } 
                        // Fix for 245803 - Needed to show a different warning for this.
                        else if (NewFlag && containerNode != null && saveSucceeded)
                        {
                            // A new stream that was written but then hit a permission denial
                            // afterwards, when a target folder had been chosen, gets the
                            // folder-permission message naming the stream.
                            WPFUtil.ShowModalDialog(
                                new ErrorDialog(editor,
                                                    ScmUILibrary_VSResources.NO_FOLDER_PERMISSIONS_TITLE, 
                                                    new Status(Severity.ERROR, String.Format(ScmUILibrary_VSResources.CANNOT_CREATE_STREAM_UNDER_FOLDER_MESSAGE, data.WorkspaceName))));
                        }
                        else
                        {
                            // We tried to save this, so show an error, notify the user this operation will not complete.
                            MessageDialog.Warn(editor, 
                                                   ScmUILibrary_VSResources.Stream_Permission_Changed_Visibility_Error_Title,
                                                   ScmUILibrary_VSResources.Stream_Permission_Changed_Visibility_Error);
                            RTCTrace.Msg(TraceLevel.Warning, "Error editing stream "+error);
                        }
                    } 
                    else 
                    {
                        // Other failures keep the edits: the editor stays dirty and the tab is
                        // re-enabled so the user can retry. The error is reported with a stream-
                        // or workspace-specific message.
                        editor.Dirty = true;
                        tabControl.EnableEditorTab();
                        string title = ScmUILibrary_VSResources.Save_Workspace_Failed_Title;
                        string message = data.IsStream ? String.Format(ScmUILibrary_VSResources.Save_Stream_Failed_Message, data.WorkspaceName) : String.Format(ScmUILibrary_VSResources.Save_Workspace_Failed_Message, data.WorkspaceName);
                        ExceptionHandler.Handle(Parent, title, message, error);
                    }
                }
                else 
                {
	                // Events are raised only when the editor still had unsaved edits. Either way,
	                // the tab is re-enabled and the editor is marked clean below.
	                if (editor.Dirty)
                    {
                        StreamWorkingCopy streamWC = null;
                        WorkspaceWorkingCopy workspaceWC = null;
                        // Exactly one working copy is built, chosen by kind; the other stays null.
                        // A stream without an owning project area is wrapped with OwningTeamArea.
                        if (data.Workspace.Stream)
                        {
                            if (data.OwningProjectArea != null)
                            {
                                streamWC = new StreamWorkingCopy(data.OwningProjectArea, data.Workspace);
                            }
                            else
                            {
                                streamWC = new StreamWorkingCopy(data.OwningTeamArea, data.Workspace);
                            }
                        }
                        else
                        {
                            workspaceWC = new WorkspaceWorkingCopy(data.Repository, data.Workspace);
                        }

                        SetCaption(data.WorkspaceName);

                        // Owner change events carry the previous owner. For a stream this is its
                        // project area, taken from the team area's parent when the old owner was a
                        // team area; for a workspace it is the old contributor.
                        if (data.OwnerChanged)
                        {
                            if (data.Workspace.Stream)
                            {
                                ProjectAreaWorkingCopy procArea = null;
                                if (data.OldOwner is TeamAreaWorkingCopy)
                                {
                                    procArea = (data.OldOwner as TeamAreaWorkingCopy).Parent;
                                }
                                else
                                {
                                    procArea = data.OldOwner as ProjectAreaWorkingCopy;
                                }
                                ScmEventMediator.DefaultInstance.OnStreamOwnerChanged(streamWC, procArea);
                            }
                            else
                            {
                                ScmEventMediator.DefaultInstance.OnWorkspaceOwnerChanged(workspaceWC, data.OldOwner as ContributorWorkingCopy);
                            }

                            // newly saved owner becomes the old owner
                            if (data.OwningTeamArea != null)
                            {
                                data.OldOwner = data.OwningTeamArea;
                            }
                            else if (data.OwningProjectArea != null)
                            {
                                data.OldOwner = data.OwningProjectArea;
                            }
                            else
                            {
                                data.OldOwner = data.OwningContributor;
                            }
                            data.OwnerChanged = false;
                        }
                        
                        // Component working copies are rebuilt from the saved details and given
                        // owners from ComponentOwners, which SetComponentDetails refreshed during
                        // the save. Components whose owner id is not in the map are left as
                        // created.
                        List<ComponentWorkingCopy> workspaceComponentList = new List<ComponentWorkingCopy>();
                        if (data.WorkspaceDetails != null) {
                            WorkspaceComponentDTO[] components = data.WorkspaceDetails.Components;
                            if (components != null && components.Length > 0)
                            {
                                workspaceComponentList = FilesystemClient.DefaultInstance.CreateComponentWorkingCopyList(data.Repository, data.Workspace, components);
                                foreach (ComponentWorkingCopy component in workspaceComponentList)
                                {
                                    if (data.ComponentOwners.ContainsKey(component.OwnerId))
                                    {
                                        component.Owner = data.ComponentOwners[component.OwnerId];
                                    }
                                }
                            }
                        }

                        // use the wrapper class to send an event about the created/refreshed stream
                        WorkspaceDTO workspaceDTO = result as WorkspaceDTO;
                        // The wrapper, built from the saved workspace and the DTO returned by
                        // RunSaveOperation, becomes this controller's Wrapper and is marked for
                        // refresh.
                        WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(data.Repository.ConnectionInfo.RepositoryURI, data.Workspace.ItemId, 
                            data.Workspace.Name, data.Workspace, workspaceDTO, data.Workspace.Stream);
                        workspaceWrapper.ViewHint = WrapperViewContext.REFRESH;
                        this.Wrapper = workspaceWrapper;
                        // Creation is announced through the stream event with streamWC, which is
                        // null when the new item is a workspace.
                        if (NewFlag) {
                            ScmEventMediator.DefaultInstance.OnStreamCreated(this, streamWC, workspaceComponentList);
                        }

                        // Bug 253882 - We create and send the changes to renamed components here.
                        if (data.ComponentChanges.RenamedComponents.Count > 0) {
                            ScmEventMediator.DefaultInstance.OnComponentRenamed(Parent, data.Repository, data.Workspace,
                                workspaceComponentList, true /*We always refresh on a save*/);
                        }

                        // One owner-change event is raised per changed component, each with a map
                        // from that component's id to its old owner id. The new owner is the
                        // contributor, team area or project area, checked in that order. The
                        // parentId is the team area's project area, the project area itself, or
                        // null for a contributor.
                        if (data.ComponentChanges.ComponentsThatChangedOwner.Count > 0) {
                            foreach (ComponentOwnerChange change in data.ComponentChanges.ComponentsThatChangedOwner) {
                                string procAreaId = null;
                                string procAreaName = null;
                                Boolean isOwnerContributor = false;
                                string parentId = null;

                                if (change.OwningContributor != null) {
                                    procAreaId = change.OwningContributor.ItemId;
                                    procAreaName = change.OwningContributor.Name;
                                    isOwnerContributor = true;
                                } else if (change.OwningTeamArea != null) {
                                    procAreaId = change.OwningTeamArea.ItemId;
                                    procAreaName = change.OwningTeamArea.Name;
                                    parentId = change.OwningTeamArea.Parent.DTO.ItemId;
                                } else {
                                    procAreaId = change.OwningProjectArea.DTO.ItemId;
                                    procAreaName = change.OwningProjectArea.DTO.Name;
                                    parentId = change.OwningProjectArea.DTO.ItemId;
                                }

                                StringDictionary dictionary = new StringDictionary();
                                dictionary.Add(change.Component.ItemId, change.OldOwnerId);

                                ScmEventMediator.DefaultInstance.OnComponentOwnerChanged(Parent, data.Repository, new List<ComponentWorkingCopy> { change.Component }, dictionary,
                                    procAreaId, procAreaName, isOwnerContributor, parentId, true);
                            }
                        }

                        // Existing streams and all workspaces get a refresh event; a new stream
                        // was already announced as created above.
                        if (data.Workspace.Stream && !NewFlag) {
                            ScmEventMediator.DefaultInstance.OnStreamRefreshed(this, streamWC);
                        } else if (!data.Workspace.Stream) {
                            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(this, workspaceWC);
                        }

                        // Component or flow target edits change what the pending-changes cache
                        // holds, so it is asked to resync.
                        if (data.ComponentChanges.ComponentChangesPresent || data.FlowTargetChanges.FlowTargetChangesPresent) {
                            PendingChangesSynchronizer.RaiseSyncCacheEvent();                            
                        }

                        if (data.ComponentChanges.ComponentChangesPresent) {
                            // Fix 245727
                            // In the last fix it was stated that we should never refresh the child components as users
                            // will then get errors when they try to select them to load when in the unconfigured perspective
                            // The problem we run into here is related to the change set children as we use the component 
                            // name to look up the properties.  All is needed, when a component is created as part of 
                            // "Accept to dedicated workspace" or when it is opened is another workspace and is 
                            // "Added the current workspace," is for the component to be added to the navigator view
                            if (data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Count>0 ||
                                data.ComponentChanges.BaselinedComponentsToBeAdded.Count>0)
                            {
                                //need to include either baselines or components
                                List<String> componentIdList = new List<String>();

                                // Ids from components added from another workspace come first,
                                // then those from baselines; the combined list goes to
                                // ComponentAddedInEditor subscribers.
                                for (int i = 0; i < data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Count; i++)
                                {
                                    componentIdList.Add(data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace[i].ItemId);
                                }
                                for (int i = 0; i < data.ComponentChanges.BaselinedComponentsToBeAdded.Count; i++)
                                {
                                    componentIdList.Add(data.ComponentChanges.BaselinedComponentsToBeAdded[i].ComponentId);
                                }

                                //fire ComponentOperation event
                                this.OnComponentAdded(this, data.Repository, data.Workspace, componentIdList);
                            }
                            
                        }

                        // clean up the change data to allow users to reload the editor to make more changes
                        data.ClearChanges();
                    }
                    tabControl.EnableEditorTab();
                    // Reached for both clean and dirty editors, so a successful save always ends
                    // with a clean editor and an enabled tab.
                    editor.Dirty = false;
                }

                return;
            }
            catch (Exception ex)
            {
                // Logged at info level and swallowed; the finally block still logs the exit.
                RTCTrace.Msg(TraceLevel.Info, "WorkspaceEditViewController: Exception running DoPostSave "+ex);
                return;
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting DoPostSave");
            }
        }

        private Boolean IsWorkspaceNameChanged()
        {
            // True when there is nothing to compare against, when the name is null, or when it
            // differs from the server name under an ordinal, case-sensitive comparison.
            return (data.Workspace == null || data.WorkspaceName == null || !data.WorkspaceName.Equals(data.Workspace.Name));
        }

        private Boolean IsWorkspaceDescriptionChanged()
        {
            // Same rule as the name check, applied to the description.
            return (data.Workspace == null || data.Description == null || !data.Description.Equals(data.Workspace.Description));
        }

        /// <summary>
        /// Fires the ComponentAddedInEditor event
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        public void OnComponentAdded(Object sender, ITeamRepository repository, Workspace workspace, List<String> components) 
        {
            // Raised only when there are subscribers. The sender argument, not necessarily this
            // controller, is used as the event source.
            if (ComponentAddedInEditor != null) {
                ComponentAddedInEditor.Invoke(sender,
                    new ComponentOperationEventArgs(repository, workspace, components, true));
            }
        }

        /// <summary>
        /// Backed by workspaceId so that both SetEditorData and RunSaveOperation can update it.
        /// </summary>
        protected override String EditedArtifactId
        {
            get
            {
                return this.workspaceId;
            }
            set
            {
                this.workspaceId = value;
            }
        }

        private Boolean IsExclusiveFileLockPatternsChanged()
        {
            // Compares against the patterns in the last fetched details. With no details or null
            // patterns it reports a change, so the patterns are sent.
            return (data.WorkspaceDetails == null || data.ExclusiveFileLockPatterns == null || !data.ExclusiveFileLockPatterns.Equals(data.WorkspaceDetails.ExclusiveFileLockPatterns));
        }

	    #endregion
    }
}
