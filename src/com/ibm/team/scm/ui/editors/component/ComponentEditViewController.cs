/*
 * Drives an editor for a single source-control component. It takes a ComponentEditorData object,
 * builds a caption panel and one overview tab around it, loads the component's name, owner and
 * read visibility from the repository, and saves a changed name, owner or visibility back. The
 * shared data object is the hub: the caption handler, the loaders and the save path all read and
 * write its fields, and its change flags decide what is sent and which events are raised.
 * SetEditorData must run before layout or loading, because every later step dereferences that
 * object. Saving is split into RunSaveOperation, which writes and then reloads, and DoPostSave,
 * which reports errors, raises component events and resets the flags; saveSucceeded carries the
 * outcome between the two.
 */
namespace com.ibm.team.scm.ui.editors.component
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.editors;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.process.client;
    using com.ibm.team.process.client.internalimpl;
    using com.ibm.team.process.common;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.vs.@internal.service.dto;
    using com.ibm.team.scm;

    /// <summary>
    /// Editor controller to manage the editor logic (view related). Called by the editor class.
    /// Loads the editor, exposes data to serialize to the editor. Listens and monitors changes to data entered on the editor.
    /// Initiates save / revert operations on the editor.
    /// </summary>
    public class ComponentEditViewController : RtcEditViewController
    {
        /// <summary>
        /// Shared state for the whole editor. It is null until SetEditorData receives a
        /// ComponentEditorData, and it is set back to null if SetEditorData receives anything else.
        /// </summary>
        private ComponentEditorData data;
        /// <summary>
        /// Created in LayoutEditor. The load and save paths enable and disable it, so they expect
        /// layout to have run first.
        /// </summary>
        private ComponentEditOverViewTab tabControl = null;
        /// <summary>
        /// Name field of the info panel. Its change event feeds the edited name back into data.
        /// </summary>
        private TabbedEditorDefaultCaption captionControl;

        /// <summary>
        /// Set to false at the start of RunSaveOperation and to true only after SaveComponent
        /// returns without throwing. This lets DoPostSave tell a failed write apart from a failure
        /// in the reload that follows it.
        /// </summary>
        private bool saveSucceeded;
        /// <summary>
        /// Backing field for EditedArtifactId, filled from the component id in SetEditorData.
        /// </summary>
        private string componentId;

        public event EventHandler<ComponentOperationEventArgs> ComponentAddedInEditor;

        /// <summary>
        /// Opens an existing component, so the new-artifact flag passed to the base is always
        /// false.
        /// </summary>
        public ComponentEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId) : base(parent, uniqueFileName, uniqueDocumentId, false)
        {
        }

        /// <summary>
        /// Used by the factory, which passes the caller's new-artifact flag through unchanged.
        /// </summary>
        public ComponentEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact) : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        /// <summary>
        /// Copies the caption text into data.ComponentName, then marks the page dirty.
        /// RunSaveOperation compares this value against ExistingName to decide whether to send a
        /// rename.
        /// </summary>
        private void ComponentNameChanged(object sender, EventArgs e)
        {
            data.ComponentName = captionControl.ItemName;
            RaisePageDirty(sender, e);
        }

        /// <summary>
        /// Pushes the stored name back into the caption without counting it as a user edit.
        /// </summary>
        public void SyncCaptionName()
        {
            // The dirty state is read first because assigning the caption can go through the
            // change handler, which marks the page dirty. A clean editor is put back to clean
            // afterwards, and an editor that was already dirty stays dirty.
            bool isDirty = editor.Dirty;
            captionControl.ItemName = data.ComponentName;
            // restore previous dirty state if needed
            if (!isDirty)
            {
                editor.Dirty = false;
            }
        }

        /// <summary>
        /// Refreshes the editor caption from GetCaption and hands the same shared data object to
        /// the overview tab, so the tab and the controller see each other's changes.
        /// </summary>
        private void SetOverviewTabData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering GetOverviewTabData");

            SetCaption(GetCaption());
            tabControl.InitializeData(data);

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting GetOverviewTabData");
        }

        public override void SetEditorData(Object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetEditorData");
            // A value that is not ComponentEditorData leaves data null and EditedArtifactId
            // unchanged. Layout, loading and saving all dereference data afterwards.
            data = editorData as ComponentEditorData;
            if (data != null)
            {
                // Ties the editor to the component id so the base controller can identify what is
                // being edited.
                this.EditedArtifactId = data.ComponentId;
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetEditorData");
        }

        /// <summary>
        /// Nothing needs preparing before load, because every control this controller uses is
        /// created in LayoutEditor.
        /// </summary>
        protected override void InitializeBeforeLoad()
        {
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the component editor");

            tabControl = new ComponentEditOverViewTab(this);
            // A null name becomes an empty string so the info panel starts with a string. From
            // this point GetCaption returns the name rather than the loading text.
            if (data.ComponentName == null)
            {
                data.ComponentName = string.Empty;
            }

            // The panel's name field becomes captionControl. It is seeded with the current name
            // and edited by the user from then on.
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.ComponentName);
            // This subscription is removed again in Cleanup.
            captionControl.CaptionChangedEvent += new EventHandler<EventArgs>(ComponentNameChanged);
            
            // Overview tab
            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);
            // Controls stay disabled until FetchEditDataOperation has loaded details and enabled
            // the tab.
            tabControl.DisableControlsAtStartup();
            RTCTrace.Msg(TraceLevel.Info, "Done laying out the component editor");
        }

        protected override void DisplayInitialEditData()
        {
            // Only an existing component has a stored name to show. A new one keeps what the info
            // panel was created with.
            if (!this.NewFlag)
            {
                editor.UpdateDefaultInfoPanel(data.ComponentName);
            }
            
            SetOverviewTabData();
        }

        /// <summary>
        /// Get the caption for this editor.
        /// </summary>
        public override string GetCaption()
        {
            // Returns the loading message only while the name is still null, which is before
            // LayoutEditor or a load has filled it in.
            if (data.ComponentName != null)
            {
                return data.ComponentName;
            }
            
            return CommonMessages.LOADING_MESSAGE;
        }

        /// <summary>
        /// Background load. It is skipped when no repository is set or the repository is not logged
        /// in. Otherwise it records the current owner and fills data through SetComponentDetails.
        /// </summary>
        protected override object FetchEditDataOperation(Object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering FetchEditDataOperation");
            string jobTitle = ScmUILibrary_VSResources.LOAD_COMPONENT_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, jobTitle, 100);

            try
            {
                monitor.Worked(10);
                // The early return still runs the finally block but skips EnableEditorTab below,
                // so an offline editor keeps its controls disabled. The same happens if any call
                // in the try block throws.
                if (data.Repository == null || data.Repository.State != com.ibm.team.repository.common.TeamRepositoryState.STATE_LOGGED_IN)
                {
                    return null;
                }

                //Get new Rich client APIs to get component details, access level, etc.
                ScmComponent2 componentDto = ScmClient.DefaultInstance.GetComponent2ById(data.Repository, data.ComponentId, new SubProgressMonitor(monitor, 40));
                // OldOwnerId holds the owner as it was before any edit. DoPostSave sends it as the
                // previous owner when it announces an owner change.
                data.OldOwnerId = componentDto.Owner.ItemId;
                SetComponentDetails(new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            // Reached only after a successful load.
            tabControl.EnableEditorTab();
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting FetchEditDataOperation");
            return null;
        }

        /// <summary>
        /// Returns a new visibility object with the same scope string and the given deferred item
        /// id when the scope is one of the six known scopes; any other string yields null.
        /// componentVisibility must not be null, because Equals is called on it.
        /// </summary>
        private SourceArtifactVisibility GetSourceArtifactVisibility(String componentVisibility, String deferedToItemId)
        {
            SourceArtifactVisibility srcArtifactVisibility = null;
            if (componentVisibility.Equals(VisibilityData.PRIVATE_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.PRIVATE_SCOPE), deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.PUBLIC_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.PUBLIC_SCOPE), deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE), deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE), deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE), deferedToItemId);
            }
            else if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                srcArtifactVisibility = new SourceArtifactVisibility((VisibilityData.ACCESS_GROUP_SCOPE), deferedToItemId);
            }
            
            return srcArtifactVisibility;
        }

        /// <summary>
        /// Based on retrieved component's visibility , displays it on UI
        /// </summary>
        internal void SetDisplayComponentVisibility(String componentVisibility, String deferredToName)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetDisplayComponentVisibility");

            // Maps the scope to a localized label. For contributor-owned project scope and access
            // group scope, a non-null deferredToName is appended in parentheses, so a label L with
            // the name "Alpha" becomes "L (Alpha)". Other scopes ignore the name, and an unknown
            // scope leaves the previous label in place.
            if (componentVisibility.Equals(VisibilityData.PRIVATE_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PRIVATE_SCOPE;
            }
            else if (componentVisibility.Equals(VisibilityData.PUBLIC_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PUBLIC_SCOPE;
            }
            else if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PROJECT_SCOPED;
                if (deferredToName != null)
                {
                    data.DisplayComponentVisibility = string.Format("{0} ({1})", data.DisplayComponentVisibility, deferredToName);
                }
            }
            else if (componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.PROJECT_SCOPED;
            }
            else if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.TEAM_SCOPED;
            }
            else if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                data.DisplayComponentVisibility = ScmUILibrary_VSResources.ACCESS_GROUP_SCOPED;
                if (deferredToName != null)
                {
                    data.DisplayComponentVisibility = string.Format("{0} ({1})", data.DisplayComponentVisibility, deferredToName);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetDisplayComponentVisibility");
        }

        /// <summary>
        /// Based on retrieved component's visibility and deferred item id , displays it on UI
        /// </summary>
        private void FetchComponentVisibility(String componentVisibility, String defersToItemId, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetDisplayComponentVisibilityWithScope");

            // Resolves the display name of the item that the visibility defers to. It then stores
            // the visibility together with that name on the working copy and updates the display
            // label.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENT_VISIBILITY, 100);
            try
            {
                monitor.Worked(10);
                // Stays null when there is no deferred item, so SetDisplayComponentVisibility
                // appends nothing.
                string ownerName = null;
                if (defersToItemId != null)
                {
                    // This placeholder is kept when the scope matches none of the lookups below,
                    // or when a lookup fails or finds nothing. It is also passed for private or
                    // public scope, where SetDisplayComponentVisibility does not show it.
                    ownerName = ScmUILibrary_VSResources.UNKNOWN_VISIBILITY;
                    IProcessClient processClient = ProcessClient.DefaultInstance;

                    // Both project scopes defer to a project area, which is looked up by its id.
                    if (componentVisibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || componentVisibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
                    {
                        try
                        {
                            ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(data.Repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (projectArea != null)
                            {
                                ownerName = projectArea.DTO.Name;
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors are traced and swallowed so that an unreadable owner still
                            // leaves a visibility that can be displayed.
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching project area in FetchComponentVisibility. " + exception);

                        }
                    }

                    if (componentVisibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        try
                        {
                            // Team-scoped visibility defers to a team area, and its name replaces
                            // the placeholder when found.
                            TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(data.Repository, defersToItemId, new SubProgressMonitor(monitor, 80));
                            if (teamArea != null)
                            {
                                ownerName = teamArea.Name;
                            }
                        }
                        catch (Exception exception)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching team area in FetchComponentVisibility. " + exception);
                        }
                    }

                    if (componentVisibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        try
                        {
                            // The access group query takes a list of ids. With one id, the first
                            // group returned, if any, supplies the name.
                            List<String> accessGroupUUIDs = new List<String>() { defersToItemId };
                            ScmAccessGroupList accessGroupList = ScmClient.DefaultInstance.GetAccessGroups(data.Repository, accessGroupUUIDs, null, new SubProgressMonitor(monitor, 80));
                            if (accessGroupList != null && accessGroupList.AccessGroups != null && accessGroupList.AccessGroups.Length > 0)
                            {
                                ownerName = accessGroupList.AccessGroups[0].Name;
                            }
                        }
                        catch (Exception exception)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching access group in FetchComponentVisibility. " + exception);

                        }
                    }                   
                }
                // Replaces the working copy's visibility with one that also carries the resolved
                // name.
                data.ComponentWorkingCopy.SetVisibility(new SourceArtifactVisibility(componentVisibility, defersToItemId, ownerName));
                SetDisplayComponentVisibility(componentVisibility, ownerName);
                monitor.Worked(10);
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetDisplayComponentVisibilityWithScope");
                monitor.Done();
            }
        }

        /// <summary>
        /// Reads the component from the repository and rebuilds data from it: the name, the rename
        /// baseline, the read visibility, the owner and the working copy. It is used by the initial
        /// load, after every save and by RefreshComponents.
        /// </summary>
        internal void SetComponentDetails(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering SetComponentDetails");
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 200);
            try
            {
                monitor.Worked(20);
                ScmClient scmClient = ScmClient.DefaultInstance;
                IProcessClient processClient = ProcessClient.DefaultInstance;
                ScmComponent2 componentDto = scmClient.GetComponent2ById(this.data.Repository, this.data.ComponentId, new SubProgressMonitor(monitor, 40));
                monitor.Worked(40);
                // A null component leaves data as it was.
                if (componentDto != null)
                {
                    data.ComponentName = componentDto.Name;
                    // ExistingName is the baseline for rename detection in RunSaveOperation.
                    // Reloading after a save therefore makes the saved name the new baseline.
                    data.ExistingName = componentDto.Name;

                    // When there is no read-defers-to handle, the deferred id is null, and the
                    // plain label path below is chosen.
                    string deferredTo = componentDto.ReadDefersTo != null ? componentDto.ReadDefersTo.ItemId : null;

                    SourceArtifactVisibility readScope = GetSourceArtifactVisibility(componentDto.ReadScope, deferredTo);
                    monitor.Worked(60);                    

                    ScmHandle ownerHandle = componentDto.Owner;
                    string ownerId = ownerHandle.ItemId;

                    ComponentOwnerWorkingCopy componentOwner = null;

                    // The owner kind comes from the handle's item type, compared
                    // case-insensitively. Each branch sets the matching owning field and clears
                    // the others. An unrecognized type leaves componentOwner null and the owning
                    // fields untouched.
                    if (ownerHandle.ItemType.Equals("projectarea", StringComparison.OrdinalIgnoreCase))
                    {
                        ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(data.Repository, ownerId, new SubProgressMonitor(monitor, 40));
                        componentOwner = new ComponentOwnerWorkingCopy(ownerId, projectArea.DisplayName, ScmClient.PROJECT_AREA);
                        data.OwningProjectArea = projectArea;
                        data.OwningTeamArea = null;
                        data.OwningContributor = null;
                        // The list of process areas offered for visibility is rebuilt for each
                        // owner kind. A project owner gets just its project area, a team owner
                        // gets its parent project and its team area, and a contributor owner
                        // leaves the list as it is.
                        data.AvailableProcessAreasForVisibility.Clear();
                        data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                        monitor.Worked(40);                        
                    }
                    else if (ownerHandle.ItemType.Equals("teamarea", StringComparison.OrdinalIgnoreCase))
                    {
                        // The parent project area is fetched first because the team working copy
                        // is built around it.
                        ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaForTeamArea(data.Repository, ownerId, new SubProgressMonitor(monitor, 20));
                        monitor.Worked(20);
                        TeamAreaDTO teamAreaDTO = processClient.GetTeamAreaByUUID(data.Repository, ownerId, new SubProgressMonitor(monitor, 20));
                        // If the team area is not found, this branch does not set OwningTeamArea
                        // or componentOwner.
                        if (teamAreaDTO != null)
                        {
                            data.OwningTeamArea = new TeamAreaWorkingCopy(projectArea, teamAreaDTO.ItemId, teamAreaDTO.Name, teamAreaDTO.Archived);
                            componentOwner = new ComponentOwnerWorkingCopy(ownerId, teamAreaDTO.Name, ScmClient.TEAM_AREA);
                        }

                        data.OwningContributor = null;
                        data.OwningProjectArea = null;
                        data.AvailableProcessAreasForVisibility.Clear();
                        data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                        data.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(data.OwningTeamArea));
                        monitor.Worked(20);
                    }
                    else if (ownerHandle.ItemType.Equals("contributor", StringComparison.OrdinalIgnoreCase))
                    {
                        ContributorWorkingCopy contributor = AdminClient.DefaultInstance.GetContributorByUUID(this.data.Repository, ownerId, new SubProgressMonitor(monitor, 40));
                        data.OwningContributor = contributor;
                        componentOwner = new ComponentOwnerWorkingCopy(ownerId, contributor.Name);
                        data.OwningProjectArea = null;
                        data.OwningTeamArea = null;
                        monitor.Worked(40);                        
                    }

                    // The working copy is built from the reloaded values. Its visibility and
                    // deferred id drive the display step below.
                    data.ComponentWorkingCopy = new ComponentWorkingCopy(this.data.Repository, this.data.ComponentId, this.data.ComponentName, readScope, componentOwner);

                    // When there is a deferred item, the owner's name is looked up and appended to
                    // the label; when there is none, the label is set directly.
                    if (data.ComponentWorkingCopy.VisibilityDefersToItemId != null)
                    {
                        FetchComponentVisibility(data.ComponentWorkingCopy.Visibility, data.ComponentWorkingCopy.VisibilityDefersToItemId, new SubProgressMonitor(monitor, 20));
                    }
                    else
                    {
                        SetDisplayComponentVisibility(data.ComponentWorkingCopy.Visibility, null);
                    }
                    monitor.Worked(20);                   
                }
                monitor.Worked(20);
            }
            finally
            {
                monitor.Done();
            }
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting SetComponentDetails");
        }

        /// <summary>
        /// Intended to be run in a background thread from Async framework; saves changed name, owner and visibility and reloads the component details.
        /// </summary>
        protected override Object RunSaveOperation(Object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering RunSaveOperation");

            // The progress title is formatted with the component name as it stands before saving.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(CommonMessages.Saving_Message, data.ComponentName), 100);

            try
            {
                monitor.Worked(10);
                saveSucceeded = false;
                // The tab stays disabled during the save. DoPostSave enables it again on success
                // or after a non-permission error.
                tabControl.DisableEditorTab();                

                // Check if name has been changed
                if (!string.Equals(data.ComponentName, data.ExistingName))
                {
                    // string.Equals compares ordinally and handles null. For example, a name of
                    // "Alpha" against a baseline of "alpha" counts as a rename.
                    data.IsComponentNameChanged = true;
                }
                else
                {
                    data.IsComponentNameChanged = false;
                }

                // A single SaveComponent call covers all three kinds of change. It carries the
                // current name, owner and visibility, plus the rename flag.
                if (data.OwnerChanged || data.VisibilityChanged || data.IsComponentNameChanged)
                {
                    //Do an update to save the owner/visibility
                    FilesystemClient.DefaultInstance.SaveComponent(data.Repository, data.ComponentId, data.ComponentName, data.IsComponentNameChanged, data.NewOwnerId, data.OwnerType, data.ComponentWorkingCopy.Visibility, data.ComponentWorkingCopy.VisibilityDefersToItemId, new SubProgressMonitor(monitor, 30));

                    if (data.OwnerChanged)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Changed component owner to " + data.ComponentWorkingCopy.Owner.OwnerName);
                    }

                    if (data.VisibilityChanged)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Changed component visibility to: " + data.ComponentWorkingCopy.DisplayVisibility);
                    }

                    if (data.IsComponentNameChanged)
                    {                        
                        RTCTrace.Msg(TraceLevel.Info, "Changed component name to: " + data.ComponentName);
                    }

                    monitor.Worked(30);
                }
                else
                {
                    // When there is nothing to send, the editor is marked clean here. This also
                    // makes DoPostSave skip its notification block.
                    editor.Dirty = false;
                }

                // Set before the reload, so an exception thrown by SetComponentDetails reaches
                // DoPostSave with saveSucceeded already true. The reload runs whether or not
                // anything was sent.
                saveSucceeded = true;
                
                //Retrieve latest component details from server
                SetComponentDetails(new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                return null;
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting RunSaveOperation");

                monitor.Worked(20);
                monitor.Done();
            }
        }

        /// <summary>
        /// Executed on UI thread after save operation.  Updates the editor state and notifies listeners of the changes. This method is intended to be run in a UI thread via Async notify.
        /// </summary>
        protected override void DoPostSave(Object arg, Object result, bool isCancelled, Exception error)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Entering DoPostSave");

            try
            {
                // The error branches decide whether to keep the user's edits or abandon the
                // editor.
                if (error != null)
                {
                    // A permission-denied error with saveSucceeded true means the write went
                    // through but the reload was refused, so the editor is closed without saving.
                    // In either case a warning is shown and the tab is not re-enabled.
                    if (error is com.ibm.team.repository.TeamRepositoryException && (error as com.ibm.team.repository.TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.PermissionDeniedException"))
                    {
                        if (saveSucceeded)
                        {
                            CloseEditor(false);
                        }

                        MessageDialog.Warn(editor, ScmUILibrary_VSResources.Component_Permission_Changed_Visibility_Error_Title, ScmUILibrary_VSResources.Component_Permission_Changed_Visibility_Error);
                        RTCTrace.Msg(TraceLevel.Warning, "Error editing component " + error);
                    }
                    else
                    {
                        // Other errors keep the edits. The editor is marked dirty again and the
                        // tab is re-enabled so the user can retry.
                        editor.Dirty = true;
                        tabControl.EnableEditorTab();
                        string title = ScmUILibrary_VSResources.Save_Component_Failed_Title;
                        string msg = string.Format(ScmUILibrary_VSResources.Save_Component_Failed_Message, data.ComponentName);
                        ExceptionHandler.Handle(this.Parent, title, msg, error);
                    }
                }
                else
                {
                    // The editor is still dirty only when something was sent, because the
                    // no-change path cleared the flag in RunSaveOperation.
                    if (editor.Dirty)
                    {
                        SetCaption(data.ComponentName);

                        if (data.OwnerChanged || data.VisibilityChanged)
                        {
                            String ownerId = null;
                            String ownerName = null;
                            Boolean isContributor = false;
                            string parentProjectAreaId = null;

                            // The owner fields come from the reload in RunSaveOperation. The
                            // contributor is checked first, then the team area, and otherwise the
                            // project area is used. A team owner reports its parent project id,
                            // and a project owner reports its own id.
                            if (data.OwningContributor != null)
                            {
                                ownerId = data.OwningContributor.ItemId;
                                ownerName = data.OwningContributor.Name;
                                isContributor = true;
                            }
                            else if (data.OwningTeamArea != null)
                            {
                                ownerId = data.OwningTeamArea.ItemId;
                                ownerName = data.OwningTeamArea.Name;
                                parentProjectAreaId = data.OwningTeamArea.Parent.DTO.ItemId;
                            }
                            else
                            {
                                ownerId = data.OwningProjectArea.DTO.ItemId;
                                ownerName = data.OwningProjectArea.DTO.Name;
                                parentProjectAreaId = data.OwningProjectArea.DTO.ItemId;
                            }

                            // A change to visibility alone raises an access event. Any owner
                            // change, with or without a visibility change, raises an owner event
                            // that maps the component id to OldOwnerId.
                            if (data.VisibilityChanged && !(data.OwnerChanged))
                            {
                                ScmEventMediator.DefaultInstance.OnComponentAccessChanged(this.Parent, data.Repository, new List<ComponentWorkingCopy>() { data.ComponentWorkingCopy }, data.ComponentWorkingCopy.Visibility, data.ComponentWorkingCopy.VisibilityDefersToItemId);
                            }
                            else
                            {
                                System.Collections.Specialized.StringDictionary componentsMap = new System.Collections.Specialized.StringDictionary();
                                componentsMap.Add(data.ComponentWorkingCopy.ItemId, data.OldOwnerId);
                                ScmEventMediator.DefaultInstance.OnComponentOwnerChanged(Parent, data.Repository, new List<ComponentWorkingCopy>() { data.ComponentWorkingCopy }, componentsMap, ownerId, ownerName, isContributor, parentProjectAreaId, true);
                            }


                        }

                        if (data.IsComponentNameChanged)
                        {
                            // The rename event carries the reloaded working copy. The flag is
                            // cleared so it cannot repeat the event.
                            ScmEventMediator.DefaultInstance.OnComponentRenamed(this.Parent, data.Repository, null, new List<ComponentWorkingCopy>() { data.ComponentWorkingCopy }, true);
                            data.IsComponentNameChanged = false;
                        }

                        // OldOwnerId moves to the current owner so that the next owner change
                        // reports the correct previous owner. The team area is checked before the
                        // project area and the contributor.
                        if (data.OwningTeamArea != null)
                        {
                            data.OldOwnerId = data.OwningTeamArea.ItemId;
                        }
                        else if (data.OwningProjectArea != null)
                        {
                            data.OldOwnerId = data.OwningProjectArea.DTO.ItemId;
                        }
                        else if (data.OwningContributor != null)
                        {
                            data.OldOwnerId = data.OwningContributor.ItemId;
                        }

                        // The flags are reset so that a later save without further edits sends
                        // nothing.
                        data.OwnerChanged = false;
                        data.VisibilityChanged = false;
                    }

                    tabControl.EnableEditorTab();
                    // The editor is marked clean after both the changed path and the unchanged
                    // path.
                    editor.Dirty = false;
                }
            }
            catch (Exception exception)
            {
                // Any exception raised in this method is traced and not rethrown.
                RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception running DoPostSave " + exception);
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditViewController: Exiting DoPostSave");
            }
        }
       

        /// <summary>
        /// Reloads the component details from the server.
        /// </summary>
        internal void RefreshComponents(IProgressMonitor monitor)
        {
            // Reloads through the same path that loading and saving use, so data and the working
            // copy are replaced from the server.
            SetComponentDetails(monitor);
        }

        /// <summary>
        /// Cleanup code to handle removing of event handlers
        /// </summary>
        protected override void Cleanup()
        {
            if (captionControl != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in LayoutEditor.
                captionControl.CaptionChangedEvent -= new EventHandler<EventArgs>(ComponentNameChanged);
            }
            
            // Either control may still be null if layout never ran.
            if (tabControl != null)
            {
                tabControl.Cleanup();
            }

            base.Cleanup();
        }
        /// <summary>
        /// Read and written through componentId, which SetEditorData sets from the component id.
        /// </summary>
        protected override string EditedArtifactId { get { return componentId; } set { componentId = value; } }
    }

    /// <summary>
    /// Editor controller factory
    /// </summary>
    class ComponentEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        /// <summary>
        /// Guards lazy creation of the shared factory instance.
        /// </summary>
        private static object lockClass = new object();

        private static ComponentEditViewControllerFactory instance;
        public static ComponentEditViewControllerFactory DefaultInstance
        {
            get
            {
                // Every access takes the lock, so concurrent first calls still create only one
                // instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new ComponentEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // Each call returns a new controller, while the factory itself is shared.
            return new ComponentEditViewController(parent, uniqueFileName, documentId, newArtifact);
        }
    }
}
