/*
 * Shows and edits the owner and visibility of one component inside the component editor, with its
 * fields bound to a ComponentEditorData object that InitializeData installs as the DataContext.
 * The two button handlers open the owner picker or the permission dialog. They then build a new
 * ComponentWorkingCopy from the choice, push the visibility text to the controller and mark the
 * page dirty. InitializeData also subscribes to the shared ScmEventMediator, whose rename, access
 * and owner events update this tab when they concern its component. Because the mediator holds
 * delegates that point at this tab, Cleanup must run when the tab is discarded.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.scm.ui;
using com.ibm.team.process.common;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.scm.common.events;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.editors.component
{
    /// <summary>
    /// Interaction logic for ComponentEditOverViewTab.xaml
    /// </summary>
    public partial class ComponentEditOverViewTab : UserControl
    {
        /// <summary>
        /// Set only by InitializeData; every handler and event callback dereferences it, so
        /// InitializeData must run before any click or mediator event reaches this tab.
        /// </summary>
        private ComponentEditorData editorData;
        /// <summary>
        /// Assigned only by the one-argument constructor; the parameterless constructor leaves it
        /// null.
        /// </summary>
        private ComponentEditViewController controller;
        /// <summary>
        /// Local time to the second in yyyyMMdd-HHmmss form, so tabs created within the same second
        /// get equal keys.
        /// </summary>
        private String eventsKey;

        /// <summary>
        /// This path does not call InitializeComponent, so the named XAML controls are created only
        /// when the controller constructor is used.
        /// </summary>
        public ComponentEditOverViewTab()
        {
            eventsKey = DateTime.Now.ToString("yyyyMMdd-HHmmss");
        }

        /// <summary>
        /// Chaining to this() sets eventsKey first; the controller is stored before
        /// InitializeComponent builds the XAML tree.
        /// </summary>
        public ComponentEditOverViewTab(ComponentEditViewController controller)
            : this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        /// <summary>
        /// Runs controller.RefreshComponents through an OperationRunner whose progress is shown on
        /// the status bar with the load-component message; the delegate's argument and result are
        /// both null.
        /// </summary>
        private void RefreshComponents()
        {
            OperationRunner<object, object> originalUnlock = new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, ScmUILibrary_VSResources.LOAD_COMPONENT_MESSAGE));

            originalUnlock.Run(delegate(object arg, IProgressMonitor monitor)
            {
                controller.RefreshComponents(monitor);
                return null;
            }, null, null);
        }

        /// <summary>
        /// Order matters here: editorData must be set before ChangeVisibilityControl reads it, and
        /// subscriptions come last. Each call adds another set of mediator handlers, while
        /// RemoveSubscriptions removes one set per call.
        /// </summary>
        internal void InitializeData(ComponentEditorData data)
        {
            this.editorData = data;
            this.DataContext = this.editorData;

            DataLoadedEnableControls();

            ChangeVisibilityControl(data.ComponentWorkingCopy.Visibility, editorData.ComponentWorkingCopy.VisibilityDefersToName);

            // Events need to be subscribed to for correct behavior
            SetupSubscriptions();
        }


        /// <summary>
        /// Only the details group box is disabled; DataLoadedEnableControls turns it back on once
        /// InitializeData receives the data.
        /// </summary>
        internal void DisableControlsAtStartup()
        {
            this._Details_Group_Box.IsEnabled = false;
        }


        /// <summary>
        /// Called when the ownership of the component changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComponentOwnerChanged(object sender, ChangeComponentOwnerOperationEventArgs e)
        {
            // Reacts only when some non-null component in the event has the same ItemId as this
            // editor's component and an owner that differs from the working copy's. Events about
            // other components, or ones that repeat the current owner, change nothing.
            bool ownerChanged = false;
            foreach (ComponentWorkingCopy component in e.components)
            {
                if (component != null)
                {
                    if (!component.Owner.Equals(editorData.ComponentWorkingCopy.Owner))
                    {
                        if (editorData.ComponentId.Equals(component.ItemId))
                        {
                            ownerChanged = true;
                            break;
                        }
                    }
                }
            }

            if (ownerChanged)
            {
                // The visibility display is redrawn from editorData.ComponentWorkingCopy as it
                // stands after the refresh call returns.
                RefreshComponents();
                ChangeVisibilityControl(editorData.ComponentWorkingCopy.Visibility, editorData.ComponentWorkingCopy.VisibilityDefersToName);
            }
        }

        /// <summary>
        /// Called when a the visibility of the component changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComponentVisibilityChanged(Object sender, ChangeComponentAccessOperationEventArgs e)
        {
            // Same matching rule as ComponentOwnerChanged, but it compares the Visibility string
            // instead of the owner.
            bool visibilityChanged = false;
            foreach (ComponentWorkingCopy component in e.components)
            {
                if (component != null)
                {
                    if (!component.Visibility.Equals(editorData.ComponentWorkingCopy.Visibility))
                    {
                        if (editorData.ComponentId.Equals(component.ItemId))
                        {
                            visibilityChanged = true;
                            break;
                        }
                    }
                }
            }

            if (visibilityChanged)
            {
                RefreshComponents();
                ChangeVisibilityControl(editorData.ComponentWorkingCopy.Visibility, editorData.ComponentWorkingCopy.VisibilityDefersToName);
            }
        }



        /// <summary>
        /// Enable the ui controls that need to be enabled once the
        /// user and ownership data is loaded.
        /// </summary>
        private void DataLoadedEnableControls()
        {
            // Counterpart of DisableControlsAtStartup; affects only the details group box, not the
            // whole overview dock panel.
            this._Details_Group_Box.IsEnabled = true;
        }





        /// <summary>
        /// Handles user browse button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Button_User_Browse_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering _Button_User_Browse_Click");

            // A true result means the not-logged-in message was already shown, so the handler
            // leaves before touching any editor state.
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            // Receives the chosen owner's display name, which becomes the name of the new
            // ComponentOwnerWorkingCopy.
            String ownershipTextBeforeChange = null;

            String msg = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;

            // Cancelling this confirmation leaves the working copy, the flags and the page state
            // unchanged.
            if (MessageDialog.OkCancel(this, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE, msg, MessageBoxResult.OK) == MessageBoxResult.OK)
            {
                // The picker gets the repository and the component name; its result is read from
                // SelectedContributor, SelectedTeamArea or SelectedProjectArea in that order of
                // priority.
                ComponentOwnerPickerDialog dialog = new ComponentOwnerPickerDialog(this, editorData.Repository, true, editorData.ComponentName);

                SourceArtifactVisibility visibility = null;
                ComponentOwnerWorkingCopy newOwner = null;

                // ArtifactOwnerPickerDialog successfully closed
                if (true == dialog.ShowModalDialog())
                {
                    var ptypeClient = ProcessClient.DefaultInstance;

                    // Both flags are set as soon as the picker returns OK, even if the same owner
                    // is picked again, because any new owner also resets visibility.
                    editorData.VisibilityChanged = true;
                    editorData.OwnerChanged = true;

                    // Captured from the working copy before it is replaced further down, so the
                    // old owner id still refers to the previous owner.
                    editorData.OldOwnerId = editorData.ComponentWorkingCopy.OwnerId;

                    // Contributor was selected as the owner
                    if (null != dialog.SelectedContributor)
                    {
                        // A contributor owner always gets private scope. Clearing the team and
                        // project owners stops ChangeVisibilityControl from rebuilding process
                        // areas from a stale owner.
                        ContributorDTO selectedOwner = dialog.SelectedContributor;
                        editorData.NewOwnerId = selectedOwner.ItemId;
                        editorData.OwnerType = FilesystemClient.CONTRIBUTOR;
                        ownershipTextBeforeChange = selectedOwner.Name;
                        visibility = new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null);
                        newOwner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownershipTextBeforeChange);
                        editorData.OwningContributor = new ContributorWorkingCopy(newOwner.OwnerId, editorData.Repository);
                        editorData.OwningTeamArea = null;
                        editorData.OwningProjectArea = null;
                    }
                    // Team Area was selected as the owner
                    else if (null != dialog.SelectedTeamArea)
                    {
                        TeamAreaWorkingCopy selectedOwner = dialog.SelectedTeamArea;
                        editorData.NewOwnerId = selectedOwner.ItemId;
                        editorData.OwnerType = FilesystemClient.TEAM_AREA;
                        ownershipTextBeforeChange = selectedOwner.Name;
                        newOwner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownershipTextBeforeChange, FilesystemClient.TEAM_AREA);

                        // The picker's restriction flag chooses between team-private and project
                        // scope for a team-area owner.
                        if (dialog.RestrictedToTeamArea)
                        {
                            visibility = new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, null);
                        }
                        else
                        {
                            visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        }

                        // Setting OwningTeamArea here drives the process-area list. For example,
                        // with RestrictedToTeamArea true, visibility becomes
                        // TEAM_AREA_OWNED_PRIVATE_SCOPE, and ChangeVisibilityControl then fills
                        // AvailableProcessAreasForVisibility with two entries: the team's parent,
                        // then the team.
                        editorData.OwningTeamArea = selectedOwner;
                        editorData.OwningContributor = null;
                        editorData.OwningProjectArea = null;
                    }
                    // Project Area was selected as owner
                    else
                    {
                        // Reached when neither a contributor nor a team area was selected, so this
                        // relies on the picker having a project area selected in that case.
                        ProjectAreaWorkingCopy projArea = dialog.SelectedProjectArea;
                        editorData.NewOwnerId = projArea.DTO.ItemId;
                        editorData.OwnerType = FilesystemClient.PROJECT_AREA;
                        ownershipTextBeforeChange = projArea.DTO.Name;
                        visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        newOwner = new ComponentOwnerWorkingCopy(editorData.NewOwnerId, ownershipTextBeforeChange, FilesystemClient.PROJECT_AREA);
                        editorData.OwningProjectArea = projArea;
                        editorData.OwningContributor = null;
                        editorData.OwningTeamArea = null;
                    }

                    // The replacement keeps the component id and name but carries no defers-to
                    // item, so any earlier defers-to setting is dropped with the owner change.
                    editorData.ComponentWorkingCopy = new ComponentWorkingCopy(editorData.Repository, editorData.ComponentId, editorData.ComponentName, visibility, newOwner);

                    // The controller gets a null defers-to name, matching the visibility just
                    // built without one.
                    controller.SetDisplayComponentVisibility(editorData.ComponentWorkingCopy.Visibility, null);
                    // If the new owner is not set to the same owner as the component, then the user must be made
                    // aware of this and that the visibility setting has changed as well.
                    ChangeVisibilityControl(visibility.Visibility, null);
                    // The button's sender and event arguments are forwarded unchanged to the
                    // controller's dirty notification.
                    controller.RaisePageDirty(sender, e);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting _Button_User_Browse_Click");
        }



        /// <summary>
        /// Handles change visibility button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Button_Change_Visibility_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering _Button_Change_Visibility_Click");

            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            // Kept as the baseline so the dialog's result can be compared with the values from
            // before it was opened.
            ComponentWorkingCopy original = editorData.ComponentWorkingCopy;

            
            VisibilityData data = new VisibilityData();
            data.Repository = editorData.Repository;
            data.Visibility = original.Visibility;
            data.DefersToItemId = original.VisibilityDefersToItemId;
            data.DefersToName = original.VisibilityDefersToName;
            // Contributor ownership is reported as FilesystemClient.CONTRIBUTOR; other owners pass
            // their own OwnerType, and a null owner gives null.
            data.OwnerType = getOwnerType(original.Owner);

            // For a contributor owner, the dialog offers every connected project area. Otherwise
            // it offers the areas ChangeVisibilityControl last placed in
            // AvailableProcessAreasForVisibility.
            if (null != original.Owner && original.Owner.ContributorOwned)
            {
                data.ProjectAreasInScope = ProcessClient.DefaultInstance.GetConnectedProjectAreas(editorData.Repository, true);
            }
            else
            {
                data.ProcessAreasInScope.AddRange(editorData.AvailableProcessAreasForVisibility);
            }
            
            ComponentPermissionDialog dialog = new ComponentPermissionDialog(this, data);
            dialog.ShowModalDialog();

            // The dialog writes its choices back into the same VisibilityData instance, which is
            // read below only when the result is true.
            if (true == dialog.DialogResult)
            {

                // If the visibility setting or the item that it defers to changes then a new workingcopy
                // has to be created and the page marked as dirty.
                if (((null != original.Visibility && !original.Visibility.Equals(data.Visibility)) || (null != original.VisibilityDefersToItemId && !original.VisibilityDefersToItemId.Equals(data.DefersToItemId))))
                {
                    // The new visibility carries both the defers-to id and name from the dialog,
                    // while the existing owner is kept.
                    SourceArtifactVisibility visibility = new SourceArtifactVisibility(data.Visibility, data.DefersToItemId, data.DefersToName);
                    editorData.ComponentWorkingCopy = new ComponentWorkingCopy(editorData.Repository, editorData.ComponentId, editorData.ComponentName, visibility, editorData.ComponentWorkingCopy.Owner);
                    editorData.VisibilityChanged = true;

                    controller.SetDisplayComponentVisibility(editorData.ComponentWorkingCopy.Visibility, data.DefersToName);
                    controller.RaisePageDirty(sender, e);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting _Button_Change_Visibility_Click");
        }

        /// <summary>
        /// Maps an owner to the owner-type string the permission dialog expects; contributors do
        /// not use their stored OwnerType.
        /// </summary>
        private String getOwnerType(ComponentOwnerWorkingCopy component)
        {
            if (null == component) {
                return null;
            }

            // Contributors are special case. Team areas and project areas are special borned and they exist
            // our model as sub types of OwnerType so need to instead use their unique owner type.
            if (component.ContributorOwned) {
                return FilesystemClient.CONTRIBUTOR;
            } else {
                return component.OwnerType;
            }
        }


        /// <summary>
        /// Marshals onto the UI thread with a synchronous Invoke, so callers on worker threads wait
        /// for the update. Project- and team-scoped visibilities rebuild the process-area list from
        /// the owning team or project area, leaving it untouched if neither is set. Every other
        /// visibility updates the display string instead.
        /// </summary>
        private void ChangeVisibilityControl(string visibility, string defersToName)
        {
            if (null != this.Dispatcher)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    if (visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) || visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        if (null != editorData.OwningTeamArea)
                        {
                            TeamAreaWorkingCopy teamArea = editorData.OwningTeamArea;
                            // Cleared first so the list holds only the current owner's areas; for
                            // a team owner it ends as parent then team.
                            editorData.AvailableProcessAreasForVisibility.Clear();
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(teamArea.Parent));
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(teamArea));
                        }
                        else if (null != editorData.OwningProjectArea)
                        {
                            ProjectAreaWorkingCopy projectArea = editorData.OwningProjectArea;
                            editorData.AvailableProcessAreasForVisibility.Clear();
                            editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectArea));
                        }
                    }
                    else
                    {
                        // VisibilityUtils combines the visibility with the defers-to name into the
                        // text bound to the view.
                        editorData.DisplayComponentVisibility = VisibilityUtils.GetDisplayStringForVisibility(visibility, defersToName);
                    }
                }));
            }
        }



        /// <summary>
        /// Returns true when the user is not logged in to editorData.Repository and a message has
        /// already been shown.
        /// </summary>
        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
        }


        /// <summary>
        /// Disable all overview controls and graphics.  This is done as
        /// an error setting that the UI is either permanently blocked currently
        /// or is coming from another error that deterimes the UI should not
        /// have a stream pane to display.
        /// </summary>
        internal void DisableEditorTab()
        {
            // Unlike DisableControlsAtStartup, this disables the whole overview dock panel; Invoke
            // lets a background thread call it safely.
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering DisableEditorTab");

            if (null != this.Dispatcher)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // Disable everything in the control
                    this._Overview_DockPanel.IsEnabled = false;
                }));
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting DisableEditorTab");
        }


        /// <summary>
        /// Enables the controls in the page.  This is here because when the
        /// controls are disabled it washes out their easy visibility but diffcult
        /// to change process.
        /// </summary>
        internal void EnableEditorTab()
        {
            // Reverses DisableEditorTab by enabling the whole dock panel on the UI thread; it does
            // not touch the details group box.
            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Entering EnableEditorTab");

            if (null != this.Dispatcher)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // Enable everything in the control
                    this._Overview_DockPanel.IsEnabled = true;

                }));
            }

            RTCTrace.Msg(TraceLevel.Verbose, "ComponentEditOverViewTab: Exiting EnableEditorTab");
        }



        /// <summary>
        /// This method is called when a component is renamed through the editor.  It listens
        /// for changes to the name and updates it accordingly in the editor.  It is presumed
        /// that the editor always contains the ComponentWorkingCopy that all other tabs are
        /// synchronized with.
        /// </summary>
        private void ComponentRenamed(Object sender, ComponentOperationEventArgs e)
        {
            // Only the first component in the event is examined. Both ComponentName and
            // ExistingName take the new name before the controller syncs the caption.
            if (e.components != null)
            {
                if (!e.components[0].Name.Equals(editorData.ComponentName))
                {
                    if (editorData.ComponentId.Equals(e.components[0].ItemId))
                    {
                        editorData.ComponentName = e.components[0].Name;
                        editorData.ExistingName = e.components[0].Name;
                        controller.SyncCaptionName();
                    }
                }
            }
        }


        /// <summary>
        /// Sets up all the change listeners for this editor page.
        /// </summary>
        private void SetupSubscriptions()
        {
            // Each subscription is a new delegate on the mediator's event, so the same handler can
            // be attached more than once if this runs repeatedly.
            ScmEventMediator.DefaultInstance.ComponentRenamed += new EventHandler<ComponentOperationEventArgs>(ComponentRenamed);
            ScmEventMediator.DefaultInstance.ComponentAccessChanged += new EventHandler<ChangeComponentAccessOperationEventArgs>(ComponentVisibilityChanged);
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged += new EventHandler<ChangeComponentOwnerOperationEventArgs>(ComponentOwnerChanged);
        }

        /// <summary>
        /// Removes the change subscriptions for this editor page.
        /// </summary>
        private void RemoveSubscriptions()
        {
            // Method-group removal matches the delegates added in SetupSubscriptions because they
            // share the same target and method.
            ScmEventMediator.DefaultInstance.ComponentRenamed -= ComponentRenamed;
            ScmEventMediator.DefaultInstance.ComponentAccessChanged -= ComponentVisibilityChanged;
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged -= ComponentOwnerChanged;
        }

        /// <summary>
        /// Needed when the tab closes; otherwise the mediator keeps this tab reachable and its
        /// handlers keep running.
        /// </summary>
        internal void Cleanup()
        {
            RemoveSubscriptions();
        }
    }
}
