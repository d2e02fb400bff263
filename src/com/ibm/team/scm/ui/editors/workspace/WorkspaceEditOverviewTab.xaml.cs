/*
 * Runs the overview tab of an editor for a repository workspace or stream. It binds a shared
 * WorkspaceEditorData to the repository combo box, the component and flow target list boxes and
 * the text boxes. Each user action (owner, visibility, component or flow target edit) is recorded
 * as a pending change on that data and then reported through controller.RaisePageDirty. The tab
 * must be built with the constructor that takes a controller and then given its data through
 * InitializeData, because nearly every handler reads both fields. SetupSubscriptions hooks
 * controller and ScmEventMediator events, and RemoveSubscriptions or Cleanup detaches them.
 * Changes made outside the editor to the same repository item start a component or flow target
 * refresh through the controller, while results from wizards opened here are matched through
 * eventsKey.
 */
using com.ibm.team.process.ui.dialogs.processareapicker;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using com.ibm.team.filesystem.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.vs.@internal.service.dto;

using Microsoft.VisualStudio.Shell;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.util;
namespace com.ibm.team.scm.ui.editors.workspace
{
    /// <summary>
    /// Interaction logic for WorkspaceEditOverviewTab.xaml
    /// </summary>
    public partial class WorkspaceEditOverviewTab : UserControl
    {
        /// <summary>
        /// This is the data being edited/created.
        /// </summary>
        private WorkspaceEditorData editorData;
        /// <summary>
        /// Set only by the constructor that takes a controller. The parameterless constructor
        /// leaves it null, yet InitializeData, the login checks and almost every handler
        /// dereference it, so that overload must be used.
        /// </summary>
        private WorkspaceEditViewController controller;
        /// <summary>
        /// Passed to every AddComponentWizardController opened from this tab. The three
        /// AddedInEditor handlers act only on events that carry an equal key, so results from
        /// wizards opened by other editor tabs leave this tab untouched.
        /// </summary>
        private String eventsKey;
        /// <summary>
        /// Becomes true at the end of the first InitializeData. A later InitializeData call uses it
        /// to remove the earlier handlers before adding them again, and the repository combo box
        /// handler ignores selections for existing items until it is set.
        /// </summary>
        private Boolean initialized = false;

        /// <summary>
        /// Rebuilt from the list box selection every time refreshFlowTargetButtons runs. Index 0
        /// supplies the target whose flags decide the single-selection button states.
        /// </summary>
        private List<ListBox_FlowTargetDetailItem> selectedFlowTargets = new List<ListBox_FlowTargetDetailItem>();
        /// <summary>
        /// Rebuilt by OnSelectComponent on every selection change. The remove handler uses it to
        /// tell components the user picked from subcomponents that were only added by expanding the
        /// hierarchy.
        /// </summary>
        private List<ListBox_ComponentDetailItem> selectedComponents = new List<ListBox_ComponentDetailItem>();

        /// <summary>
        /// Sets only eventsKey. It does not call InitializeComponent, which the controller overload
        /// does after chaining here.
        /// </summary>
        public WorkspaceEditOverviewTab()
        {
            // A timestamp with one-second resolution that identifies this tab instance in the
            // AddedInEditor events.
            eventsKey = DateTime.Now.ToString("yyyyMMdd-HHmmss");
        }
        #region Initialization
        /// <summary>
        /// The order of steps matters. The DataContext and the field are set first, then the
        /// buttons that need loaded data are enabled, the lists are bound and sorted by Name, and
        /// for a new item the starting repository is selected. Only after that are the handlers
        /// subscribed. On a repeat call, the mediator and controller handlers from the earlier call
        /// are removed before they are added again, so those events are not handled twice.
        /// </summary>
        internal void InitializeData(WorkspaceEditorData data)
        {
            this.DataContext = data;
            editorData = data;
            DataLoadedEnableControls();
            FillInRepositoryData();
            FillInComponentData();
            Sort(_ListBox_Components);
            FillInFlowTargetData();
            Sort(_ListBox_FlowTargets);

            // Only a new item has an initial repository to preselect. Setting it raises the combo
            // box SelectionChanged, which copies the repository into editorData because NewFlag is
            // true.
            if (controller.NewFlag)
            {
                SetInitialRepositoryForNewStream(editorData.InitialRepositoryForNewStream);
            }
            if (initialized)
            {
                RemoveSubscriptions();
            }
            initialized = true;
            SetupSubscriptions();
            // The login button is shown only for a new item. CheckForLogin then enables it only
            // when the chosen repository is not logged in.
            if (controller.NewFlag)
            {
                _Button_Login.Visibility = Visibility.Visible;
                CheckForLogin();
            }

            _Custom_Attribute_Table.SetData(editorData.CustomAttributesListSource);
            // Cleared on each load. The add and replace component handlers set it back to true
            // after they open a wizard.
            editorData.LoadCheckBoxEnabled = false;
        }
        /// <summary>
        /// Runs the change through the control's Dispatcher with a synchronous Invoke, so it can be
        /// called from a non-UI thread. Disabling the dock panel also disables every control inside
        /// it.
        /// </summary>
        internal void DisableEditorTab()
        {
            Dispatcher d = this.Dispatcher;
            if (d != null)
            {
                d.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    _Overview_DockPanel.IsEnabled = false;
                });
            }
        }
        /// <summary>
        /// Mirrors DisableEditorTab and re-enables the whole dock panel on the UI thread.
        /// </summary>
        internal void EnableEditorTab()
        {
			Dispatcher d = this.Dispatcher;
            if (d != null)
            {
                d.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    _Overview_DockPanel.IsEnabled = true;
                });
            }
        }
        /// <summary>
        /// Items.Refresh rebuilds the list view from the source, which re-applies the Name sort
        /// description set by Sort.
        /// </summary>
        void FlowTargetListSource_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _ListBox_FlowTargets.Items.Refresh();
        }
        void ComponentListSource_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _ListBox_Components.Items.Refresh();
        }
        /// <summary>
        /// Marks the page dirty only after controller.Loaded is true, so filling the attribute
        /// table during load does not count as a user edit.
        /// </summary>
        void CustomAttributesListSource_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if(controller.Loaded) controller.RaisePageDirty(sender, e);
        }        
        #endregion

        #region Subscriptions
        /// <summary>
        /// Chains to the parameterless constructor for eventsKey. The controller is stored before
        /// InitializeComponent builds the controls, because the handlers wired to those controls
        /// read it.
        /// </summary>
        public WorkspaceEditOverviewTab(WorkspaceEditViewController controller)
            : this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        /// <summary>
        /// Reacts only when a stream has been created or loaded for this editor (Workspace is not
        /// null) and the event names the same repository, compared with RepositoryComparer, and the
        /// same item id. Every other stream refresh is ignored.
        /// </summary>
        void StreamRefreshed(object sender, StreamOperationEventArgs e)
        {
            if (editorData.Workspace != null && new RepositoryComparer().Equals(e.repository, editorData.Repository)
                && editorData.Workspace.ItemId.Equals(e.streamId))
            {
                RefreshComponents();
            }
        }

        /// <summary>
        /// Called when the name of a stream changes. This could be a change
        /// made in this editor session, or an external change made before or during this session.
        /// </summary>
        void StreamRenamed(object sender, StreamOperationEventArgs e)
        {
            // For streams the repository comes from e.stream.Repository, while the workspace
            // handlers use e.workspace.Parent. Both are then compared with RepositoryComparer.
            if (editorData.Workspace != null && new RepositoryComparer().Equals(e.stream.Repository, editorData.Repository)
                && editorData.Workspace.ItemId.Equals(e.stream.DTO.ItemId))
            {
                // Copies the new name into the edited data first, so both caption calls below read
                // the updated name.
                editorData.Workspace.Name = e.stream.DTO.Name;
                controller.SyncCaptionName();
                controller.SetCaption(editorData.Workspace.Name);
            }
        }

        void WorkspaceRefreshed(object sender, WorkspaceOperationEventArgs e)
        {
            // Same matching rule as StreamRefreshed, using the workspace's parent repository and
            // its DTO item id.
            if (editorData.Workspace != null && new RepositoryComparer().Equals(e.workspace.Parent, editorData.Repository)
                && editorData.Workspace.ItemId.Equals(e.workspace.DTO.ItemId))
            {
                RefreshComponents();
            }
        }

        /// <summary>
        /// Called when the name of a workspace changes. This could be a change
        /// made in this editor session, or an external change made before or during this session.
        /// </summary>
        void WorkspaceRenamed(object sender, WorkspaceOperationEventArgs e)
        {
            // A workspace rename updates only the stored name and calls SyncCaptionName. Unlike
            // StreamRenamed, it does not call SetCaption.
            if (editorData.Workspace != null && new RepositoryComparer().Equals(e.workspace.Parent, editorData.Repository) 
                && editorData.Workspace.ItemId.Equals(e.workspace.DTO.ItemId))
            {
                editorData.Workspace.Name = e.workspace.DTO.Name;
                controller.SyncCaptionName();
            }
        }
        /// <summary>
        /// Owner-change overload. It stops at the first changed component that is in this editor's
        /// ExistingComponents. For example, if the event carries A and B and only B is listed, A
        /// gives false, B gives true, and one refresh runs.
        /// </summary>
        void RefreshComponents(object sender, ChangeComponentOwnerOperationEventArgs e)
        {
            bool shouldRefresh = false;
            foreach (ComponentWorkingCopy component in e.components)
            {
                shouldRefresh = NeedToRefreshComponents(e.repository, component);
                if (shouldRefresh)
                {
                    break;
                }
            }
            if (shouldRefresh)
            {
                RefreshComponents();
            }
        }
        /// <summary>
        /// Access-change overload with the same first-match rule as the owner-change overload.
        /// </summary>
        void RefreshComponents(object sender, ChangeComponentAccessOperationEventArgs e)
        {
            bool shouldRefresh = false;
            foreach (ComponentWorkingCopy component in e.components)
            {
                shouldRefresh = NeedToRefreshComponents(e.repository, component);
                if (shouldRefresh)
                {
                    break;
                }
            }
            if (shouldRefresh)
            {
                RefreshComponents();
            }
        }
        /// <summary>
        /// Returns false at once when the event's repository differs from the edited one. Otherwise
        /// it does a linear search of ExistingComponents by ItemId.
        /// </summary>
        bool NeedToRefreshComponents(ITeamRepository repository, ComponentWorkingCopy component)
        {
            bool result = false;
            if (new RepositoryComparer().Equals(repository, editorData.Repository))
            {
                foreach (ComponentWorkingCopy compo in editorData.ExistingComponents)
                {
                    if (compo.ItemId.Equals(component.ItemId))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// General component overload. When the event carries an editor context, changes to this
        /// editor's own workspace and events that arrive while this editor has unsaved changes are
        /// both skipped. Otherwise a refresh runs only if an existing component of the same
        /// repository is named by the event.
        /// </summary>
        void RefreshComponents(object sender, ComponentOperationEventArgs e)
        {
            if (e.optionalEditorContext)
            {
                if (editorData.Workspace != null &&
                    e.workspace != null &&
                    editorData.Workspace.ItemId.Equals(e.workspace.ItemId))
                {
                    // we don't need to refresh our component list for changes to our own workspace
                    return;
                }
                else if (controller.IsEditorDirty)
                {
                    // this could be for an editor session that isn't active so ignore this event
                    return;
                }
            }
            // we use this flag below to control when refresh is called. We should only refresh if there is
            // a component that we are concerned with (i.e. is in our editor context) among the components
            // whose access or owner changed event fired.
            bool shouldRefresh = false;
            // Each existing component is checked against only one form of the event's component
            // list, chosen in this order: working copies, then id strings, then the hierarchical
            // tree. An event whose three lists are all empty never triggers a refresh.
            if (new RepositoryComparer().Equals(e.repository, editorData.Repository))
            {
                foreach (ComponentWorkingCopy compo in editorData.ExistingComponents)
                {
                    if (e.components.Count > 0)
                    {
                        foreach (ComponentWorkingCopy component in e.components)
                        {
                            if (compo.ItemId.Equals(component.ItemId))
                            {
                                shouldRefresh = true;
                                break;
                            }
                        }
                        // When nothing matched, the outer loop moves on to the next existing
                        // component. Once a match is found, the outer loop breaks.
                        if (!shouldRefresh)
                        {
                            continue;
                        }
                        break;
                    }
                    else if (e.componentIds.Count > 0)
                    {
                        foreach(string itemId in e.componentIds)
                        {
                            if (compo.ItemId.Equals(itemId))
                            {
                                shouldRefresh = true;
                                break;
                            }
                        }
                        if (!shouldRefresh)
                        {
                            continue;
                        }
                        break;
                    }
                    else if (e.componentsWithHierarchy.Count > 0)
                    {
                        // The hierarchy is flattened so that nested subcomponents can match as
                        // well as the top-level ones.
                        IList<ComponentWorkingCopy> flatList = SubcomponentsUtil.ConvertComponentTreeToFlatList(e.componentsWithHierarchy);
                        foreach (ComponentWorkingCopy component in flatList)
                        {
                            if (compo.ItemId.Equals(component.ItemId))
                            {
                                shouldRefresh = true;
                                break;
                            }
                        }
                        if (shouldRefresh)
                        {
                            break;
                        }
                    }
                    
                }
                if (shouldRefresh)
                {
                    RefreshComponents();
                }
            }
        }

        /// <summary>
        /// Calls controller.RefreshWorkspaceComponents through an OperationRunner with a
        /// HiddenProgressViewer, so no progress window is shown. Of 100 work units, 10 are reported
        /// at once and 80 are handed to the sub-monitor, giving 90. Done in the finally block
        /// closes the monitor even when the refresh throws.
        /// </summary>
        void RefreshComponents()
        {
            const int totalWork = 100;
            OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
            OperationRunner<Object, Object>.RunWithProgress methodToRun = delegate(Object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, totalWork);
                try
                {
                    int workSoFar = 10; // Just to increase the work a little bit.
                    monitor.Worked(workSoFar);
                    controller.RefreshWorkspaceComponents(new SubProgressMonitor(monitor, 80));
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            };
            operationRunner.Run(methodToRun, new Object(), null);            
        }

        /// <summary>
        /// Leaves when the event names another workspace, or when the editor has unsaved changes.
        /// For an item with no Workspace yet, the id check is skipped, so any FlowTargetsAdded
        /// event leads to a refresh unless the editor has unsaved changes.
        /// </summary>
        void FlowTargetsAdded(object sender, FlowTargetAddedEventArgs e)
        {
            if ((editorData.Workspace != null &&
                !editorData.Workspace.ItemId.Equals(e.workspaceItemId)) || controller.IsEditorDirty)
            {
                return;
            }
            // Uses the same 100-unit progress split as RefreshComponents (10 reported, 80 to the
            // sub-monitor) and calls controller.RefreshFlowTargets.
            const int totalWork = 100;
            OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());

            OperationRunner<Object /*input*/, Object /*result*/>.RunWithProgress methodToRun = delegate(Object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_FLOWTARGETS_MESSAGE, totalWork);
                try
                {
                    int workSoFar = 10; // Just to increase the work a little bit.
                    monitor.Worked(workSoFar);
                    controller.RefreshFlowTargets(new SubProgressMonitor(monitor, 80));
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            };
            operationRunner.Run(methodToRun, new Object(), null);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Only new items use the login button. It is enabled when a repository is chosen but not
        /// logged in, and disabled when no repository is chosen or the user is already logged in.
        /// </summary>
        private void CheckForLogin()
        {
            if (controller.NewFlag)
            {
                if (editorData.Repository != null && !(editorData.Repository.State == TeamRepositoryState.LOGGED_IN))
                {
                    _Button_Login.IsEnabled = true;
                }
                else
                {
                    _Button_Login.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Every action handler calls this first and returns when it gives true, so none of them
        /// work on a repository that isn't logged in.
        /// </summary>
        private Boolean DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
        }
        /// <summary>
        /// The button is disabled only when the login leaves the repository logged in. After a
        /// failed or cancelled login it stays enabled so the user can retry.
        /// </summary>
        private void OnClickLogin(Object sender, RoutedEventArgs e)
        {
            if (editorData != null)
            {
                CommonLoginUtils.Login(this, editorData.Repository);
                if (editorData.Repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    _Button_Login.IsEnabled = false;
                }
            }
        }

        // Workspace Description changed.
        private void WorkspaceDescriptionChanged(Object sender, TextChangedEventArgs e)
        {
            // Edits made before controller.Loaded is true are not copied into editorData, so the
            // text set during load is not counted as a change. A null Text is stored as an empty
            // string.
            if (controller.Loaded)
            {
                String description = _TextBox_RepositoryWorkspaceDescription.Text;
                if (description == null)
                {
                    description = String.Empty;
                }
                editorData.Description = description;
                controller.RaisePageDirty(sender, e);
            }
        }

        // ExclusiveFileLockPatterns changed.
        void ExclusiveFileLockPatternsChanged(Object sender, TextChangedEventArgs e)
        {
            // Same pattern as the description handler, for the exclusive file lock patterns text
            // box.
            if (controller.Loaded)
            {
                String text = _TextBox_File_Patterns.Text;
                if (text == null)
                {
                    text = String.Empty;
                }
                editorData.ExclusiveFileLockPatterns = text;
                controller.RaisePageDirty(sender, e);
            }
        }
        #endregion
        #region Repository Stuff
        /// <summary>
        /// This is used for setting the initially selected repository for a
        /// stream being created in a given repository.
        /// </summary>
        internal void SetInitialRepositoryForNewStream(ITeamRepository teamRepository)
        {
            // A null repository leaves the combo box as it is. The loop does not break, so if more
            // than one item compares equal, the last one ends up selected.
            if (teamRepository == null)
            {
                return;
            }
            _ComboBox_Repository.ItemsSource = editorData.RepositoryListSource;
            foreach (ComboBox_RepositorySourceItem item in editorData.RepositoryListSource)
            {
                if (new RepositoryComparer().Equals(item.Handle, teamRepository))
                {
                    _ComboBox_Repository.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// The combo box is made non-editable, so only repositories from RepositoryListSource can
        /// be chosen. When editorData has no repository, no item is selected.
        /// </summary>
        private void FillInRepositoryData()
        {
            _ComboBox_Repository.ItemsSource = editorData.RepositoryListSource;
            if (editorData.Repository != null)
            {
                foreach (ComboBox_RepositorySourceItem item in editorData.RepositoryListSource)
                {
                    if (new RepositoryComparer().Equals(item.Handle, editorData.Repository))
                    {
                        _ComboBox_Repository.SelectedItem = item;
                    }
                }
            }
            _ComboBox_Repository.IsEditable = false;
        }
        #endregion

        
        internal void ShowAutoLockingControls()
        {
            _Auto_Locking_Group_Box.Visibility = Visibility.Visible;
        }
        internal void ShowCustomAttributesControl()
        {
            _Custom_Attributes_Group_Box.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Chooses the stream or the workspace wording for the two explanation labels above the
        /// lists.
        /// </summary>
        internal void SetComponentAndFlowTargetLabels(bool isStream)
        {
            if (isStream)
            {
                _Text_Block_ComponentMessage.Text = ScmUILibrary_VSResources.STREAM_COMPONENT_MESSAGE_IN_EDITOR;
                _Text_Block_FlowTargetMessage.Text = ScmUILibrary_VSResources.STREAM_FLOW_TARGET_MESSAGE_IN_EDITOR;
            }
            else
            {
                _Text_Block_ComponentMessage.Text = ScmUILibrary_VSResources.WORKSPACE_COMPONENT_MESSAGE_IN_EDITOR;
                _Text_Block_FlowTargetMessage.Text = ScmUILibrary_VSResources.WORKSPACE_FLOW_TARGET_MESSAGE_IN_EDITOR;
            }
        }
        #region UI interaction methods for owner/visibility

        /// <summary>
        /// For new workspaces, disable the buttons that require components and flowtargets exist.
        /// </summary>
        internal void DisableControlsAtStartup()
        {
            _Button_Change_Visibility.IsEnabled = false;
            _Button_User_Browse.IsEnabled = false;
            _Button_ChangeComponentOwner.IsEnabled = false;
            _Button_AddComponent.IsEnabled = false;
            _Button_AddFlowTarget.IsEnabled = false;
            _Button_EditFlowTarget.IsEnabled = false;
            _Button_NewComponent.IsEnabled = false;
            _Button_RemoveComponent.IsEnabled = false;
            _Button_RemoveFlowTarget.IsEnabled = false;
            _Button_RenameComponent.IsEnabled = false;
            _Button_SetCurrentFlowTarget.IsEnabled = false;
            _Button_SetDefaultFlowTarget.IsEnabled = false;
            _Button_ShowFiles.IsEnabled = false;
            _Button_ReplaceComponent.IsEnabled = false;
            _Button_SetFlowDirection.IsEnabled = false;

        }

        /// <summary>
        /// Change Visibility is enabled only when getOwnerType finds an owner. The repository combo
        /// box is enabled only for new items, so the repository of an existing item cannot be
        /// switched here.
        /// </summary>
        private void DataLoadedEnableControls()
        {
            _Button_User_Browse.IsEnabled = true;
            if (getOwnerType(editorData) != null)
            {
                _Button_Change_Visibility.IsEnabled = true;
            }
            _Button_NewComponent.IsEnabled = true;
            _Button_AddComponent.IsEnabled = true;
            _Button_AddFlowTarget.IsEnabled = true;
            if (controller.NewFlag)
            {
                _ComboBox_Repository.IsEnabled = true;
            }
        }

        /// <summary>
        /// Streams pick a project or team area as owner, and workspaces pick a contributor. Either
        /// way, the visibility button is re-checked at the end.
        /// </summary>
        private void OnBrowseOwnerClicked(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            if (editorData.IsStream)
            {
                ProcessAreaPickerDialog processAreaPicker = new ProcessAreaPickerDialog(this.Parent, editorData.Repository, true);
                WPFUtil.ShowModalDialog(processAreaPicker);
                ProjectAreaWorkingCopy projectAreaWorkingCopy = null;
                TeamAreaWorkingCopy teamAreaWorkingCopy = null;

                // A cancelled picker leaves both selections null, so neither branch below runs and
                // only the final visibility check happens.
                if (processAreaPicker.DialogResult == true)
                {
                    projectAreaWorkingCopy = processAreaPicker.SelectedProjectArea;
                    teamAreaWorkingCopy = processAreaPicker.SelectedTeamArea;
                }

                // A team area wins when both areas are returned. The owner changes and the page
                // becomes dirty when the stream is new or was owned by a project area, or when the
                // old team area differs by TeamAreaComparer. In all these cases the visibility
                // choices become the team's parent project area and the team itself.
                if (teamAreaWorkingCopy != null)
                {
                    // For example, an existing stream owned by project area P where the user picks
                    // team T takes this branch: the team area is set, P is cleared, and the page
                    // is marked dirty. Picking the same team again changes nothing here, but the
                    // visibility choices below are still rebuilt.
                    if (editorData.OwningProjectArea != null || controller.NewFlag)
                    {
                        editorData.OwningTeamArea = teamAreaWorkingCopy;
                        editorData.OwningProjectArea = null;
                        controller.RaisePageDirty(sender, e);
                    }
                    else
                        if (editorData.OwningTeamArea != null && !new TeamAreaComparer().Equals(teamAreaWorkingCopy, editorData.OwningTeamArea))
                        {
                            editorData.OwningTeamArea = teamAreaWorkingCopy;
                            controller.RaisePageDirty(sender, e);
                        }
                    editorData.AvailableProcessAreasForVisibility.Clear();
                    editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(teamAreaWorkingCopy.Parent));
                    editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(teamAreaWorkingCopy));
                    if (editorData.Visibility == null)
                    {
                        editorData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                    }
                }
                else if (projectAreaWorkingCopy != null)
                {
                    // Mirrors the team branch for a project area owner. OwningTeamArea is cleared
                    // again right after the branch in every case, and a team-private visibility is
                    // moved to project scope because no team owns the stream any more.
                    if (editorData.OwningTeamArea != null || controller.NewFlag)
                    {
                        editorData.OwningProjectArea = projectAreaWorkingCopy;
                        editorData.OwningTeamArea = null;
                        controller.RaisePageDirty(sender, e);
                    }
                    else 
                        if (editorData.OwningProjectArea != null && !new ProjectAreaComparer().Equals(projectAreaWorkingCopy, editorData.OwningProjectArea))
                        {
                            editorData.OwningProjectArea = projectAreaWorkingCopy;
                            controller.RaisePageDirty(sender, e);
                        }
                    editorData.OwningTeamArea = null;
                    editorData.AvailableProcessAreasForVisibility.Clear();
                    editorData.AvailableProcessAreasForVisibility.Add(new VisibilityProcessArea(projectAreaWorkingCopy));
                    if (editorData.Visibility == null || editorData.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        editorData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                    }
                }
            }
            else
            {
                ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, editorData.Repository,
                    false, ScmUILibrary_VSResources.SELECT_USER_TITLE,
                    ScmUILibrary_VSResources.SELECT_A_USER_FROM_LIST, ScmUILibrary_VSResources.SpecifyUserName_Caption);
                WPFUtil.ShowModalDialog(dialog);
                if (dialog.DialogResult == true)
                {
                    // A workspace owner changes only when exactly one contributor is chosen, an
                    // owner already exists, and the new contributor's ItemId differs. A null
                    // visibility then defaults to PRIVATE_SCOPE.
                    List<ContributorWorkingCopy> contributors = dialog.GetSelectedContributors();
                    if (contributors.Count == 1 && editorData.OwningContributor != null && !contributors[0].ItemId.Equals(editorData.OwningContributor.ItemId))
                    {
                        editorData.OwningContributor = contributors[0];
                        controller.RaisePageDirty(sender, e);
                        if (editorData.Visibility == null)
                        {
                            editorData.Visibility = VisibilityData.PRIVATE_SCOPE;
                        }
                    }
                }
            }
            // Regardless of above changes, verify if the visibility control needs to be enabled.
            if (getOwnerType(editorData) != null)
            {
                _Button_Change_Visibility.IsEnabled = true;
            }
        }

        /// <summary>
        /// Copies the current visibility settings into a VisibilityData for the dialog and copies
        /// the dialog's values back on OK. Streams are offered the process areas built up by
        /// OnBrowseOwnerClicked, and workspaces are offered every connected project area of the
        /// repository.
        /// </summary>
        private void OnClickChangeVisibilityButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            VisibilityData vd = new VisibilityData();
            vd.Repository = editorData.Repository;
            vd.Visibility = editorData.Visibility;
            vd.DefersToItemId = editorData.VisibilityDefersToItemID;
            vd.DefersToName = editorData.VisibilityDefersToName;
            vd.OwnerType = getOwnerType(editorData);
            if (editorData.IsStream)
            {
                vd.ProcessAreasInScope.AddRange(editorData.AvailableProcessAreasForVisibility);
            }
            else
            {
                vd.ProjectAreasInScope = ProcessClient.DefaultInstance.GetConnectedProjectAreas(editorData.Repository, true);
            }
            WorkspacePermissionDialog dialog = new WorkspacePermissionDialog(this.Parent, vd, editorData.IsStream);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult == true)
            {
                // The dirty check compares only against values that were non-null before. For
                // example, a stream with a null Visibility that gets PRIVATE_SCOPE does not raise
                // the page dirty here, but the new values are still stored and VisibilityChanged
                // is set to true.
                if ((editorData.Visibility != null && !editorData.Visibility.Equals(vd.Visibility)) ||
                    (editorData.VisibilityDefersToItemID != null && !editorData.VisibilityDefersToItemID.Equals(vd.DefersToItemId)))
                {
                    controller.RaisePageDirty(sender, e);
                }
                editorData.Visibility = vd.Visibility;
                editorData.VisibilityDefersToItemID = vd.DefersToItemId;
                editorData.VisibilityDefersToName = vd.DefersToName;
                editorData.VisibilityChanged = true;
            }
        }

        /// <summary>
        /// Checked in this order: contributor, then project area, then team area. The first owner
        /// found decides the result, and null means no owner has been chosen yet.
        /// </summary>
        private String getOwnerType(WorkspaceEditorData data)
        {
            if (data.OwningContributor != null)
            {
                return FilesystemClient.CONTRIBUTOR;
            }
            else
                if (data.OwningProjectArea != null)
                {
                    return FilesystemClient.PROJECT_AREA;
                }
                else
                    if (data.OwningTeamArea != null)
                    {
                        return FilesystemClient.TEAM_AREA;
                    }
            return null;
        }
        /// <summary>
        /// For an existing item, selections are ignored until InitializeData completes. A real
        /// change is detected with the default equality of ITeamRepository, not RepositoryComparer.
        /// The owner text is reset on every repository change, but only a new item updates the
        /// login button and marks the page dirty.
        /// </summary>
        private void _ComboBox_Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ComboBox_Repository.SelectedItem != null)
            {
                if (initialized || controller.NewFlag)
                {
                    ComboBox_RepositorySourceItem theItem = _ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;

                    if (theItem != null && !EqualityComparer<ITeamRepository>.Default.Equals(editorData.Repository, theItem.Handle))
                    {
                        editorData.Repository = theItem.Handle;
                        editorData.Owner = ScmUILibrary_VSResources.OWNER_NONE;
                        if (controller.NewFlag)
                        {
                            if (!(editorData.Repository.State == TeamRepositoryState.LOGGED_IN))
                            {
                                _Button_Login.IsEnabled = true;
                            }
                            else
                            {
                                _Button_Login.IsEnabled = false;
                            }
                            controller.RaisePageDirty(sender, e);
                        }
                    }
                }
            }
        }
        #endregion
        private void ListBox_Components_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #region Component Buttons

        /// <summary>
        /// With nothing selected, all component buttons except Add and New are disabled. With one
        /// item selected, Remove is enabled, and Rename, Show Files, Change Owner and Replace are
        /// enabled only for an existing component that has a working copy. With several selected,
        /// only Remove stays enabled. Items that are not ListBox_ComponentDetailItem are added to
        /// selectedComponents as null.
        /// </summary>
        private void OnSelectComponent(Object sender, SelectionChangedEventArgs e)
        {
            selectedComponents.Clear();
            for (int index = 0; index < _ListBox_Components.SelectedItems.Count; index++)
            {
                ListBox_ComponentDetailItem item = _ListBox_Components.SelectedItems[index] as ListBox_ComponentDetailItem;
                selectedComponents.Add(item);
            }
            if (_ListBox_Components.SelectedItems.Count == 0)
            {
                _Button_RemoveComponent.IsEnabled = false;
                _Button_RenameComponent.IsEnabled = false;
                _Button_ShowFiles.IsEnabled = false;
                _Button_ChangeComponentOwner.IsEnabled = false;
                _Button_ReplaceComponent.IsEnabled = false;
            }
            else if (_ListBox_Components.SelectedItems.Count == 1)
            {
                _Button_RemoveComponent.IsEnabled = true;
                if (_ListBox_Components.SelectedItem is ListBox_ComponentDetailItem)
                {
                    ListBox_ComponentDetailItem item = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
                    if (item != null && this.editorData.IsExistingComponent(item) && item.ComponentWorkingCopy != null)
                    {
                        _Button_RenameComponent.IsEnabled = true;
                        _Button_ShowFiles.IsEnabled = true;
                        _Button_ChangeComponentOwner.IsEnabled = true;
                        _Button_ReplaceComponent.IsEnabled = true;
                    }
                    else
                    {
                        _Button_RenameComponent.IsEnabled = false;
                        _Button_ShowFiles.IsEnabled = false;
                        _Button_ChangeComponentOwner.IsEnabled = false;
                        _Button_ReplaceComponent.IsEnabled = false;
                    }
                }
            }
            else
            {
                // Set and reset options for multiple selection
                _Button_RemoveComponent.IsEnabled = true;
                _Button_RenameComponent.IsEnabled = false;
                _Button_ShowFiles.IsEnabled = false;
                _Button_ChangeComponentOwner.IsEnabled = false;
                _Button_ReplaceComponent.IsEnabled = false;
            }
        }

        /// <summary>
        /// The dialog returns null on cancel. A new name is queued in NewComponents and shown as a
        /// tagged row without a component id, and the removal handler uses that missing id to treat
        /// the row as a pending new component.
        /// </summary>
        private void OnClickNewComponentButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            String componentName = new CreateNewComponentDialog(this.Parent, true).CreateNewComponentInEditMode();
            if (componentName != null)
            {
                editorData.ComponentChanges.NewComponents.Add(componentName);
                editorData.ComponentChanges.ComponentChangesPresent = true;
                ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(String.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_TAG, componentName));
                editorData.ComponentListSource.Add(listItem);
                controller.RaisePageDirty(sender, e);
            }
            Sort(_ListBox_Components);
        }

        /// <summary>
        /// The existing sort descriptions are cleared first, so repeated calls leave a single
        /// ascending Name sort and do not stack duplicates.
        /// </summary>
        private void Sort(ListBox componentList)
        {
            SortDescription sd = new SortDescription("Name", ListSortDirection.Ascending);
            componentList.Items.SortDescriptions.Clear();
            componentList.Items.SortDescriptions.Add(sd);
        }
        /// <summary>
        /// Only rows with a component id, meaning components already in the repository, are passed
        /// to the wizard, so pending new components are left out. The local variable named
        /// controller hides the field inside this method. The chosen components come back later
        /// through the AddedInEditor events carrying this tab's eventsKey.
        /// </summary>
        private void OnClickAddComponentButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            List<String> existingComponentIds = new List<String>();
            foreach (ListBox_ComponentDetailItem item in editorData.ComponentListSource)
            {
                if (item.ComponentId != null)
                {
                    existingComponentIds.Add(item.ComponentId);
                }
            }
            AddComponentWizardController controller = new AddComponentWizardController(
                this.Parent, editorData.Repository, editorData.Workspace, existingComponentIds, null, false, eventsKey, true);
            controller.Show();
            // No need to handle look for events in this case -- added lines to editor list will handle it.
            editorData.LoadCheckBoxEnabled = true;
            Sort(_ListBox_Components);
        }
        /// <summary>
        /// Binding the ObservableCollection lets rows added or removed in
        /// editorData.ComponentListSource appear without rebinding.
        /// </summary>
        private void FillInComponentData()
        {
            _ListBox_Components.ItemsSource = editorData.ComponentListSource;
        }

        /// <summary>
        /// Works in stages. It splits the selection into existing ids and pending new names,
        /// collects every component id listed, and expands the selection with subcomponents. It
        /// refuses when a selected subcomponent's parent would stay behind. When expansion added
        /// subcomponents, it asks for confirmation. Only after all checks pass does it change the
        /// list and editorData.
        /// </summary>
        private void OnClickRemoveComponentButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            List<String> removedComponentIds = new List<String>();
            List<String> removedNewComponentNames = new List<String>();
            List<ComponentWorkingCopy> selection = new List<ComponentWorkingCopy>();
            List<String> allComponentIdsInWorkspace = new List<String>();
            for (int i = 0; i < _ListBox_Components.SelectedItems.Count; i++)
            {
                Object item = _ListBox_Components.SelectedItems[i];
                if (item is ListBox_ComponentDetailItem)
                {
                    ListBox_ComponentDetailItem castItem = item as ListBox_ComponentDetailItem;
                    // This is set for every selected row before any check, so it stays true even
                    // if an error or a No answer ends the method early.
                    editorData.ComponentChanges.ComponentChangesPresent = true;
                    if (castItem.ComponentId != null)
                    {
                        removedComponentIds.Add(castItem.ComponentId);
                        if (castItem.ComponentWorkingCopy != null)
                        {
                            selection.Add(castItem.ComponentWorkingCopy);
                        }
                    }
                    else
                    {
                        removedNewComponentNames.Add(castItem.Name);
                    }
                }
            }
            // The distinct ids of every row, not just the selected ones. They tell
            // IsSubcomponentBeingDeletedWithoutParent whether a parent is still present in the
            // workspace.
            for (int j = 0; j < _ListBox_Components.Items.Count; j++)
            {
                Object item2 = _ListBox_Components.Items[j];
                if (item2 is ListBox_ComponentDetailItem)
                {
                    ListBox_ComponentDetailItem castItem = item2 as ListBox_ComponentDetailItem;
                    if (castItem.ComponentId != null && !allComponentIdsInWorkspace.Contains(castItem.ComponentId))
                    {
                        allComponentIdsInWorkspace.Add(castItem.ComponentId);
                    }
                }
            }
            List<HierarchicalComponentWorkingCopy> itemsToDelete = RemoveHierarchicalComponentUtil.ExpandSelectionToIncludeSubcomponents(selection);
            List<IHierarchicalComponentWorkingCopy> componentTree = editorData.HierarchicallyArrangedComponentsForWorkspace;
            HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent = null;
            // For example, selecting only subcomponent S whose parent P is listed and not selected
            // returns true with S. The error then names S and P, and nothing is removed.
            if (IsSubcomponentBeingDeletedWithoutParent(selection, allComponentIdsInWorkspace, componentTree, out firstDeleteCandidateWithoutParent))
            {
                String message;
                if (firstDeleteCandidateWithoutParent != null && firstDeleteCandidateWithoutParent.ParentItem != null)
                {
                    message = string.Format(ScmUILibrary_VSResources.SubcomponentDeletionWithoutParentMessage, firstDeleteCandidateWithoutParent.Name, firstDeleteCandidateWithoutParent.ParentItem.Name);
                }
                else
                {
                    message = ScmUILibrary_VSResources.SubcomponentDeletionWithoutParentMessage_Generic;
                }
                MessageDialog.Error(this.Parent, ScmUILibrary_VSResources.CanNoDeleteComponent_Title,
                    new MessageDetails(message));
                return;
            }

            List<HierarchicalComponentWorkingCopy> hasChildrenThatWontBeRemoved = new List<HierarchicalComponentWorkingCopy>();
            // A larger count means the expansion pulled in subcomponents. For example, selecting P
            // with children C1 and C2 gives 1 selected and 3 to delete.
            if (itemsToDelete.Count > selection.Count)
            {
                // remove those who have children that won't be removed.
                RemoveHierarchicalComponentUtil.ExcludeSubcomponentsThatCantBeDeleted(componentTree, itemsToDelete);

                // but remember them for an informative message.
                foreach (HierarchicalComponentWorkingCopy subcomponentWorkingCopy in itemsToDelete)
                {
                    if (!hasChildrenThatWontBeRemoved.Contains(subcomponentWorkingCopy))
                    {
                        bool match = false;
                        foreach (ListBox_ComponentDetailItem selected in selectedComponents)
                        {
                            if (subcomponentWorkingCopy.ItemId.Equals(selected.ComponentId))
                            {
                                match = true;
                                break;
                            }
                        }
                        if (!match)
                        {
                            // was not in selection list
                            hasChildrenThatWontBeRemoved.Add(subcomponentWorkingCopy);
                        }
                    }
                }
                if (hasChildrenThatWontBeRemoved.Count > 0)
                {
                    // show a warning.
                    String message = CreateConfirmationMessage(selectedComponents, hasChildrenThatWontBeRemoved);
                    // The Yes/No warning defaults to No. Any answer other than Yes returns before
                    // the list or editorData changes.
                    var confirmDialog = new com.ibm.team.foundation.ui.dialogs.BasicMessageDialog(
                        this.Parent,
                        ScmUILibrary_VSResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle,
                        message,
                        System.Drawing.SystemIcons.Warning,
                        com.ibm.team.foundation.ui.dialogs.BasicMessageDialog.Yes_No,
                        System.Windows.MessageBoxResult.No);
                    com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(confirmDialog);
                    if (confirmDialog.Result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // The extra subcomponents collected above are removed from the list source here, while
            // RemoveComponentsExistingInRepository below receives only the ids from the user's
            // selection.
            foreach (String itemId in removedComponentIds)
            {
                WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, itemId);
            }
            foreach(String name in removedNewComponentNames)
            {
                WorkspaceEditorUtil.RemoveComponentByName(editorData.ComponentListSource, name);
            }
            foreach (HierarchicalComponentWorkingCopy cwc in hasChildrenThatWontBeRemoved)
            {
                WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, cwc.ItemId);
            }
            editorData.RemoveComponentsExistingInRepository(removedComponentIds);
            editorData.RemoveNewComponents(removedNewComponentNames);
            editorData.ComponentChanges.ComponentChangesPresent = true;
            controller.RaisePageDirty(sender, e);
        }
        /// <summary>
        /// Builds the confirmation text. One selected component with a working copy gives Message1
        /// with the root and child names for one subcomponent, Message2 with the count for more,
        /// and no line for none. One selected row without a working copy gives Message4. Several
        /// selected rows give Message3 with their count. A blank line follows when any text was
        /// added, and the common warning always ends the message.
        /// </summary>
        private String CreateConfirmationMessage(IList selectedItems, List<HierarchicalComponentWorkingCopy> subcomponentsToRemove)
        {
            StringBuilder sb = new StringBuilder();
            if (selectedItems.Count == 1)
            {
                ListBox_ComponentDetailItem item = selectedItems[0] as ListBox_ComponentDetailItem;
                if (item != null && item.ComponentWorkingCopy != null)
                {
                    String rootComponentName = item.ComponentWorkingCopy.Name;
                    if (subcomponentsToRemove.Count == 1)
                    {
                        String childName = subcomponentsToRemove[0].Name;
                        sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1,
                            rootComponentName, childName));
                    }
                    else if (subcomponentsToRemove.Count > 1)
                    {
                        sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2,
                            subcomponentsToRemove.Count));
                    }
                }
                else
                {
                    sb.AppendLine(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage4);
                }
            }
            else
            {
                sb.AppendLine(string.Format(ScmUILibrary_VSResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3,
                    selectedItems.Count));
            }
            if (sb.Length > 0)
            {
                sb.AppendLine();
            }
            sb.AppendLine(ScmUILibrary_VSResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessage_Multiple);
            return sb.ToString();
        }
        /// <summary>
        /// Looks at every occurrence of each selected hierarchical component in the tree, and only
        /// occurrences of type HierarchicalComponentWorkingCopy are checked. It returns true at the
        /// first occurrence whose parent is listed in the workspace and is not itself a delete
        /// candidate. The out value stays null when it returns false.
        /// </summary>
        private static bool IsSubcomponentBeingDeletedWithoutParent(List<ComponentWorkingCopy> selection, List<String> allExistingComponentIds,
            List<IHierarchicalComponentWorkingCopy> componentTree, out HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent)
        {
            firstDeleteCandidateWithoutParent = null;
            List<IHierarchicalComponentWorkingCopy> deleteCandidates = FindAllDeleteCandidates(selection);
            foreach (ComponentWorkingCopy cwc in selection)
            {
                if (cwc is IHierarchicalComponentWorkingCopy)
                {
                    IList<IHierarchicalComponentWorkingCopy> allMatches = 
                        SubcomponentsUtil.FindAllOccurencesOfSubcomponent(componentTree, cwc as IHierarchicalComponentWorkingCopy);
                    foreach (IHierarchicalComponentWorkingCopy ihcwc in allMatches)
                    {
                        if (ihcwc is HierarchicalComponentWorkingCopy)
                        {
                            IHierarchicalWorkingCopy parent = ihcwc.ParentItem;
                            if (parent != null && allExistingComponentIds.Contains(parent.ItemId))
                            {
                                // The parent exists.
                                // But is it a delete candidate itself?
                                bool parentDeleteCandidate = false;
                                foreach (IHierarchicalComponentWorkingCopy deleteCandidate in deleteCandidates)
                                {
                                    if (deleteCandidate.ItemId.Equals(parent.ItemId))
                                    {
                                        parentDeleteCandidate = true;
                                        break;
                                    }
                                }
                                if (!parentDeleteCandidate)
                                {
                                    // Assume it will not be removed.
                                    firstDeleteCandidateWithoutParent = ihcwc as HierarchicalComponentWorkingCopy;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Delete candidates are each selected hierarchical component plus everything
        /// GetAllChildComponents returns for it. Selected components that are not hierarchical add
        /// nothing. A component can appear twice when one selected item is a descendant of another,
        /// which does not affect the id lookups that use this list.
        /// </summary>
        private static List<IHierarchicalComponentWorkingCopy> FindAllDeleteCandidates(List<ComponentWorkingCopy> selection)
        {
            List<IHierarchicalComponentWorkingCopy> deleteCandidates = new List<IHierarchicalComponentWorkingCopy>();
            foreach (ComponentWorkingCopy cwc in selection)
            {
                if (cwc is IHierarchicalComponentWorkingCopy)
                {
                    deleteCandidates.Add(cwc as IHierarchicalComponentWorkingCopy);
                    deleteCandidates.AddRange(SubcomponentsUtil.GetAllChildComponents(cwc as IHierarchicalComponentWorkingCopy, true));
                }
            }
            return deleteCandidates;
        }

        /// <summary>
        /// The dialog starts with the current name. An empty or null result leaves the name alone,
        /// but the lines after the dialog mark component changes as present and the page as dirty
        /// either way. A new name is applied to the working copy, shown in the row found by
        /// component id, and recorded in RenamedComponents.
        /// </summary>
        private void OnClickRenameComponentButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            ListBox_ComponentDetailItem selected = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
            if (selected != null)
            {
                String displayName = selected.ComponentWorkingCopy.Name;
                String stmtDescription = ScmUILibrary_VSResources.ENTER_COMPONENT_NAME;
                InputDialog idialog = new InputDialog(this.Parent, ScmUILibrary_VSResources.RENAME_TITLE,
                    stmtDescription, displayName);
                WPFUtil.ShowModalDialog(idialog);
                if (!String.IsNullOrEmpty(idialog.Result))
                {
                    selected.ComponentWorkingCopy.SetName(idialog.Result);
                    WorkspaceEditorUtil.RenameComponent(editorData.ComponentListSource, selected.ComponentId, selected.ComponentWorkingCopy.DisplayName);
                    editorData.AddToRenamedList(editorData.ComponentChanges.RenamedComponents, selected.ComponentWorkingCopy);
                    
                }
                editorData.ComponentChanges.ComponentChangesPresent = true;
                controller.RaisePageDirty(sender, e);
            }
        }

        /// <summary>
        /// Each lookup of the Visual Studio service, the tool window and its view returns silently
        /// when it gives null. The browser is loaded from a WorkspaceWrapper built from
        /// editorData.Workspace, which is dereferenced here, and the selected component's id and
        /// name.
        /// </summary>
        private void OnClickShowRepositoryFilesButton(Object sender, RoutedEventArgs e)
        {
            IRepositoryFileBrowserToolWindowProvider provider = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SRepositoryFileBrowserToolWindowProvider)) as IRepositoryFileBrowserToolWindowProvider;
            if (provider != null)
            {
                RepositoryFileBrowserToolWindow toolWindow = provider.GetToolWindow_FileBrowser();
                if (toolWindow != null)
                {
                    com.ibm.team.scm.ui.filebrowser.view.RepositoryBrowserView fileBrowserToolWindow = toolWindow.GetFileBrowserView();
                    if (fileBrowserToolWindow != null)
                    {

                        if (DisplayMessageIfNotLoggedIn())
                        {
                            return;
                        }
                        ListBox_ComponentDetailItem selected = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
                        if (selected != null)
                        {
                            ComponentWorkingCopy cwc = selected.ComponentWorkingCopy;
                            WorkspaceWrapper workspace = new WorkspaceWrapper(editorData.Repository.ConnectionInfo.RepositoryURI,
                                editorData.Workspace.ItemId, editorData.Workspace.Name, editorData.Workspace, null, editorData.IsStream);
                            if (cwc != null)
                            {
                                ComponentWrapper comp = new ComponentWrapper(workspace, cwc.ItemId, cwc.Name, null);
                                ParmsRepositoryFileBrowser parms = FileBrowserHandlerUtil.ShowFileInputFromComponent(comp);
                                fileBrowserToolWindow.LabelContent = comp.ComponentName;
                                fileBrowserToolWindow.LoadContents(parms);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The owner is first refreshed from ExistingComponents by id, and the loop does not stop,
        /// so the last match wins. After an OK confirmation and the owner picker, the chosen owner
        /// decides both the new owner and the visibility. The change then records the old owner id,
        /// updates the row text to LongDisplayName, and marks the page dirty.
        /// </summary>
        private void OnClickChangeComponentOwnerButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            ListBox_ComponentDetailItem selected = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
            if (selected != null)
            {
                // grab a fresh copy from the wc control list to get the current state
                string compId = selected.ComponentWorkingCopy.ItemId;
                foreach (ComponentWorkingCopy comp in editorData.ExistingComponents)
                {
                    if (comp.ItemId.Equals(compId))
                    {
                        selected.ComponentWorkingCopy.Owner = comp.Owner;
                    }
                }
                ComponentWorkingCopy theComponent = selected.ComponentWorkingCopy;
                String ownerId = null;
                String ownerName = null;
                String dialogMessage = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;
                if (MessageDialog.OkCancel(this, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE,
                    dialogMessage, MessageBoxResult.OK) == MessageBoxResult.OK)
                {
                    ComponentOwnerPickerDialog pickerDialog = new ComponentOwnerPickerDialog(this, editorData.Repository, true, theComponent.Name);
                    bool? doit = WPFUtil.ShowModalDialog(pickerDialog);
                    if (doit == true)
                    {
                        ComponentOwnerWorkingCopy newOwner = null;
                        String oldComponentOwnerId = theComponent.OwnerId;
                        ComponentOwnerChange change = new ComponentOwnerChange();
                        change.Component = theComponent;
                        change.OldOwnerId = oldComponentOwnerId;
                        if (pickerDialog.SelectedContributor != null)
                        {
                            change.OwningContributor = pickerDialog.SelectedContributor;

                            ownerId = change.OwningContributor.ItemId;
                            ownerName = change.OwningContributor.Name;

                            // A contributor owner always makes the component private, with no
                            // process area attached.
                            newOwner = new ComponentOwnerWorkingCopy(ownerId, ownerName);   // Private to owner, visibility defines the rest
                            theComponent.SetVisibility(new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null));
                        }
                        else if (pickerDialog.SelectedTeamArea != null)
                        {
                            change.OwningTeamArea = pickerDialog.SelectedTeamArea;

                            ownerId = change.OwningTeamArea.ItemId;
                            ownerName = change.OwningTeamArea.Name;

                            newOwner = new ComponentOwnerWorkingCopy(ownerId, ownerName, FilesystemClient.TEAM_AREA);
                            // A team area owner either keeps the component private to that team,
                            // or scopes it to the team's parent project area. In the second case
                            // the parent's name is also stored on the new owner.
                            if (pickerDialog.RestrictedToTeamArea)
                            {
                                theComponent.SetVisibility(new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE,
                                    ownerId, ownerName));
                            }
                            else
                            {
                                String projectAreaItemId = pickerDialog.SelectedTeamArea.Parent.DTO.ItemId;
                                String projectAreaName = pickerDialog.SelectedTeamArea.Parent.DTO.Name;
                                theComponent.SetVisibility(new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE,
                                    projectAreaItemId, projectAreaName));
                                newOwner.OptionalProjectAreaName = pickerDialog.SelectedTeamArea.Parent.DTO.Name;
                            }
                        }
                        else
                        {
                            // The owner is a project area.
                            change.OwningProjectArea = pickerDialog.SelectedProjectArea;

                            ownerId = change.OwningProjectArea.DTO.ItemId;
                            ownerName = change.OwningProjectArea.DTO.Name;

                            newOwner = new ComponentOwnerWorkingCopy(ownerId, ownerName, FilesystemClient.PROJECT_AREA);
                            newOwner.OptionalProjectAreaName = pickerDialog.SelectedProjectArea.DTO.Name;
                            theComponent.SetVisibility(new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE,
                                pickerDialog.SelectedProjectArea.DTO.ItemId));
                        }
                        theComponent.Owner = newOwner;
                        WorkspaceEditorUtil.RenameComponent(editorData.ComponentListSource, theComponent.ItemId, theComponent.LongDisplayName);
                        editorData.AddToChangeOwnerList(editorData.ComponentChanges.ComponentsThatChangedOwner, change);
                        editorData.ComponentChanges.ComponentChangesPresent = true;
                        controller.RaisePageDirty(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Needs a selected component, which becomes the seed passed to the wizard with the replace
        /// flag set to true. The local variable named controller hides the field, and results
        /// return through the AddedInEditor events.
        /// </summary>
        private void OnClickReplaceComponentButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            ListBox_ComponentDetailItem selected = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
            ComponentWorkingCopy seedComponent = null;
            if (selected != null)
            {
                seedComponent = selected.ComponentWorkingCopy;
            }
            else
                return;

            List<String> existingComponentIds = new List<String>();
            foreach (ListBox_ComponentDetailItem item in editorData.ComponentListSource)
            {
                if (item.ComponentId != null)
                {
                    existingComponentIds.Add(item.ComponentId);
                }
            }
            AddComponentWizardController controller = new AddComponentWizardController(
                this.Parent, editorData.Repository, editorData.Workspace, existingComponentIds, seedComponent, true, eventsKey, true);
            controller.Show();
            // No need to handle look for events in this case -- added lines to editor list will handle it.
            editorData.LoadCheckBoxEnabled = true;
        }
        #endregion
        #region Look For Various Events
        /// <summary>
        /// Only events carrying this tab's eventsKey are handled. Each added or replace-and-add
        /// component first has its old row removed by id, and a new tagged row naming the source
        /// workspace is built. The rows are appended only after editorData has been updated.
        /// </summary>
        private void WorkspaceComponentsAddedInEditor(object sender, AddWorkspaceComponentsInEditorEventArgs e)
        {
            if (eventsKey.Equals(e.eventsKey))
            {
                List<ListBox_ComponentDetailItem> ignoreTheseForExistingRefactoring = new List<ListBox_ComponentDetailItem>();
                editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;
                foreach (ComponentWorkingCopy component in e.componentsToAdd)
                {
                    String theDisplay = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_TAG, component.Name, e.seedWorkspace.Name);
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, component.ItemId);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(theDisplay, component.ItemId);
                    ignoreTheseForExistingRefactoring.Add(listItem);
                }
                foreach (ComponentWorkingCopy component in e.componentsToReplaceAndAdd)
                {
                    String theDisplay = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_TAG, component.Name, e.seedWorkspace.Name);
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, component.ItemId);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(theDisplay, component.ItemId);
                    ignoreTheseForExistingRefactoring.Add(listItem);
                }
                // The condition is true whenever e.replace or e.isAddAndReplace is set. In that
                // case the selected and replace-and-add components are stored. Otherwise only
                // componentsToAdd is stored.
                if (e.replace || (!e.replace && e.isAddAndReplace))
                {
                    editorData.AddWorkspaceComponents(e.selectedComponents);
                    editorData.AddWorkspaceComponents(e.componentsToReplaceAndAdd);
                }
                else
                {
                    editorData.AddWorkspaceComponents(e.componentsToAdd);
                }
                if (ignoreTheseForExistingRefactoring.Count > 0)
                {
                    foreach (ListBox_ComponentDetailItem x in ignoreTheseForExistingRefactoring)
                    {
                        editorData.ComponentListSource.Add(x);
                    }
                }
                controller.RaisePageDirty(sender, e);
            }
        }
        /// <summary>
        /// Unlike the other two AddedInEditor handlers, this one stores the baselined components
        /// before building rows, and it adds each row straight away. A row uses the replace tag
        /// when the whole operation is a replace or when the component is in the replace-and-add
        /// list.
        /// </summary>
        private void SnapshotAddedInEditor(object sender, AddSnapshotInEditorEventArgs e)
        {
            if (eventsKey.Equals(e.eventsKey))
            {
                editorData.AddBaselinedComponents(e.baselinedComponents);
                editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;

                foreach (BaselinedComponent baselinedComponent in e.baselinedComponents)
                {
                    String baselineDisplay = String.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY,
                        baselinedComponent.BaselineId, baselinedComponent.BaselineName);

                    String desc = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_BASELINE_TAG,
                        baselinedComponent.ComponentName, baselineDisplay);
                    if (e.replace || e.baselinedComponentsToReplaceAndAdd.Contains(baselinedComponent))
                    {
                        desc = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_BASELINE_TAG,
                            baselinedComponent.ComponentName, baselineDisplay);
                    }
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, baselinedComponent.ComponentId);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(desc, baselinedComponent.ComponentId);
                    editorData.ComponentListSource.Add(listItem);
                }
                controller.RaisePageDirty(sender, e);
            }
        }
        /// <summary>
        /// Follows the same remove-then-append row pattern as WorkspaceComponentsAddedInEditor.
        /// Replace-and-add rows use COMPONENT_TO_REPLACE_FROM_TAG with the baseline text.
        /// </summary>
        private void BaselinedComponentAddedInEditor(object sender, AddBaselinedComponentInEditorEventArgs e)
        {
            if (eventsKey.Equals(e.eventsKey))
            {
                List<ListBox_ComponentDetailItem> ignoreTheseForExistingRefactoring = new List<ListBox_ComponentDetailItem>();
                editorData.ComponentChanges.ComponentChangesPresent = true;
                editorData.ComponentChanges.HierarchicalOperation = e.isHierarchicalOperation;
                foreach (BaselinedComponent baselinedComponent in e.baselinedComponentsToAdd)
                {
                    String baselineDisplay = String.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY,
                        baselinedComponent.BaselineId, baselinedComponent.BaselineName);
                    String desc = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_FROM_BASELINE_TAG,
                        baselinedComponent.ComponentName, baselineDisplay);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(desc, baselinedComponent.ComponentId);
                    ignoreTheseForExistingRefactoring.Add(listItem);
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, baselinedComponent.ComponentId);
                }
                foreach (BaselinedComponent baselinedComponent in e.baselinedComponentsToReplaceAndAdd)
                {
                    String baselineDisplay = String.Format(ScmUILibrary_VSResources.BASELINE_DISPLAY,
                        baselinedComponent.BaselineId, baselinedComponent.BaselineName);
                    String desc = String.Format(ScmUILibrary_VSResources.COMPONENT_TO_REPLACE_FROM_TAG,
                        baselinedComponent.ComponentName, baselineDisplay);
                    ListBox_ComponentDetailItem listItem = new ListBox_ComponentDetailItem(desc, baselinedComponent.ComponentId);
                    ignoreTheseForExistingRefactoring.Add(listItem);
                    WorkspaceEditorUtil.RemoveComponentById(editorData.ComponentListSource, baselinedComponent.ComponentId);
                }
                // In replace or add-and-replace mode, only the single e.baselinedComponent is
                // stored. Otherwise every baselined component to add is stored.
                if (e.replace || (!e.replace && e.isAddAndReplace))
                {
                    editorData.AddBaselinedComponents(new List<BaselinedComponent>() { e.baselinedComponent });
                }
                else
                {
                    editorData.AddBaselinedComponents(e.baselinedComponentsToAdd);
                }
                if (ignoreTheseForExistingRefactoring.Count > 0)
                {
                    foreach (ListBox_ComponentDetailItem x in ignoreTheseForExistingRefactoring)
                    {
                        editorData.ComponentListSource.Add(x);
                    }
                }
                controller.RaisePageDirty(sender, e);
            }
        }
        /// <summary>
        /// Handles the controller's ComponentAddedInEditor event. It acts only when the event's
        /// workspace has this editor's id and the Load check box is ticked, and then opens the load
        /// wizard for exactly the added component ids.
        /// </summary>
        private void Components_Added(object sender, ComponentOperationEventArgs e)
        {
            // The components have been added to whatever workspace was specified. 
            // Does this tab refer to that workspace? If so, check the value of _CheckBox_Load and continue as is proper.
            if (editorData.Workspace != null &&
                e.workspace.ItemId.Equals(editorData.Workspace.ItemId))
            {
                if (_CheckBox_Load.IsChecked == true)
                {
                    LoadWizardData wizardData = new LoadWizardData(this.Parent,
                            editorData.Repository,
                            editorData.Workspace.ItemId,
                            e.componentIds.ToArray(),
                            LoadWizardData.LoadRepoOption.COMPONENT_LOAD);
                    wizardData.Show();
                }
            }
        }

        #endregion

        #region Flow Target Buttons
        private void ListBox_Flow_Targets_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void OnSelectFlowTarget(Object sender, SelectionChangedEventArgs e)
        {
            refreshFlowTargetButtons();
        }
        /// <summary>
        /// With one target selected, Set Current is enabled when the target flows both ways, or
        /// when a direction it flows in is not yet current. For example, an incoming-only target
        /// that is already current incoming leaves it disabled. Set Default follows the same rule
        /// with the default flags. Edit is enabled only for targets that already exist. With
        /// several selected, only the Remove button is changed.
        /// </summary>
        private void refreshFlowTargetButtons()
        {
            selectedFlowTargets.Clear();
            for (int index = 0; index < _ListBox_FlowTargets.SelectedItems.Count; index++)
            {
                ListBox_FlowTargetDetailItem item = _ListBox_FlowTargets.SelectedItems[index] as ListBox_FlowTargetDetailItem;
                selectedFlowTargets.Add(item);
            }
            if (_ListBox_FlowTargets.SelectedItems.Count == 0)
            {
                _Button_RemoveFlowTarget.IsEnabled = false;
                _Button_SetCurrentFlowTarget.IsEnabled = false;
                _Button_SetDefaultFlowTarget.IsEnabled = false;
                _Button_EditFlowTarget.IsEnabled = false;
                _Button_SetFlowDirection.IsEnabled = false;
            }
            else if (_ListBox_FlowTargets.SelectedItems.Count == 1)
            {
                ListBox_FlowTargetDetailItem item = selectedFlowTargets[0];

                _Button_RemoveFlowTarget.IsEnabled = true;
                if ((item.Handle.IncomingFlow && item.Handle.OutgoingFlow) ||
                    (item.Handle.IncomingFlow && !item.Handle.CurrentIncomingFlow || 
                    item.Handle.OutgoingFlow && !item.Handle.CurrentOutgoingFlow))
                {
                    _Button_SetCurrentFlowTarget.IsEnabled = true;
                }
                else
                {
                    _Button_SetCurrentFlowTarget.IsEnabled = false;
                }
                if ((item.Handle.IncomingFlow && item.Handle.OutgoingFlow) ||
                    (item.Handle.IncomingFlow && !item.Handle.DefaultIncomingFlow ||
                    item.Handle.OutgoingFlow && !item.Handle.DefaultOutgoingFlow))
                {
                    _Button_SetDefaultFlowTarget.IsEnabled = true;
                }
                else
                {
                    _Button_SetDefaultFlowTarget.IsEnabled = false;
                }

                _Button_SetFlowDirection.IsEnabled = true;

                if (editorData.IsExistingFlowTarget(item))
                {
                    _Button_EditFlowTarget.IsEnabled = true;
                }
                else
                {
                    _Button_EditFlowTarget.IsEnabled = false;
                }
            }
            else
            {
                // Set and reset options for multiple selection
                _Button_RemoveFlowTarget.IsEnabled = true;
            }
        }
        /// <summary>
        /// The picker searches the repository found by this editor's repository URI. A target that
        /// is already listed only gets its name updated and does not make the page dirty. A new
        /// target is added to the list and editorData, may take over default and current roles, and
        /// then refreshes the buttons and marks the page dirty.
        /// </summary>
        private void OnClickAddFlowTargetButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            WorkspaceStreamPickerDataContext searchCriteria =
                new WorkspaceStreamPickerDataContext(TeamPlatform.GetTeamRepositoryClient()
                .GetTeamRepository(editorData.Repository.ConnectionInfo.RepositoryURI),
                true);

            WorkspaceStreamPickerDialog picker = new WorkspaceStreamPickerDialog(this.Parent, searchCriteria);
            WPFUtil.ShowModalDialog(picker);

            if (picker.DialogResult == true)
            {
                BasicWorkspaceDetails theWorkspace;
                if ((theWorkspace = picker.SelectedWorkspace) != null)
                {
                    FlowTargetWorkingCopy flowTarget = new FlowTargetWorkingCopy(searchCriteria.SearchCriteria.Repository.ConnectionInfo.RepositoryURI,
                        theWorkspace.ItemId);
                    flowTarget.Name = theWorkspace.Name;
                    flowTarget.IsStream = theWorkspace.Stream;

                    ListBox_FlowTargetDetailItem listItem =
                        WorkspaceEditorUtil.FindFlowTargetById(editorData.FlowTargetListSource, flowTarget.ItemId);
                    if (listItem != null)
                    {
                        listItem.Name = theWorkspace.Name;
                    }
                    else
                    {
                        listItem = new ListBox_FlowTargetDetailItem(flowTarget);
                        editorData.FlowTargetListSource.Add(listItem);
                        editorData.AddFlowTarget(flowTarget);
                        editorData.FlowTargetChanges.FlowTargetChangesPresent = true;

                        setDefaultAndCurrentIncomingAndOutgoing(flowTarget, listItem);
                        refreshFlowTargetButtons();

                        controller.RaisePageDirty(sender, e);
                    }
                }
            }
            Sort(_ListBox_FlowTargets);
        }

        /// <summary>
        /// Takes each of the four roles (current or default, incoming or outgoing) that no existing
        /// target and no scope change holds yet. The role is set both in FlowTargetChanges and on
        /// the row.
        /// </summary>
        private void setDefaultAndCurrentIncomingAndOutgoing(FlowTargetWorkingCopy flowTargetWC, ListBox_FlowTargetDetailItem item)
        {
            // check if current target exists
            bool anyCurrentIncoming = false;
            bool anyCurrentOutgoing = false;
            bool anyDefaultIncoming = false;
            bool anyDefaultOutgoing = false;

            // For example, a workspace with no targets makes the new target current and default in
            // both directions. If some target is already default incoming, the new one still
            // becomes default outgoing.
            List<FlowTargetWorkingCopy> existingTargets = editorData.ExistingFlowTargets;
            List<FlowTargetWorkingCopy> currentChanges = editorData.FlowTargetChanges.FlowTargetScopeChanges;
            anyCurrentIncoming = existingTargets.Any(listItem => listItem.CurrentIncomingFlow)
                || currentChanges.Any(listItem => listItem.CurrentIncomingFlow);
            anyCurrentOutgoing = existingTargets.Any(listItem => listItem.CurrentOutgoingFlow)
                || currentChanges.Any(listItem => listItem.CurrentOutgoingFlow);
            anyDefaultIncoming = existingTargets.Any(listItem => listItem.DefaultIncomingFlow)
                || currentChanges.Any(listItem => listItem.DefaultIncomingFlow);
            anyDefaultOutgoing = existingTargets.Any(listItem => listItem.DefaultOutgoingFlow)
                || currentChanges.Any(listItem => listItem.DefaultOutgoingFlow);

            // Update the FlowTargetChanges here for all new flowtargets.
            // The default is to be set as default and/or current if neither is set yet.
            if (!anyCurrentIncoming)
            {
                editorData.FlowTargetChanges.NewCurrentIncomingFlowTarget = flowTargetWC;
                
            }
            if (!anyCurrentOutgoing)
            {
                editorData.FlowTargetChanges.NewCurrentOutgoingFlowTarget = flowTargetWC;
            }
            if (!anyDefaultIncoming)
            {
                editorData.FlowTargetChanges.NewDefaultIncomingFlowTarget = flowTargetWC;
            }
            if (!anyDefaultOutgoing)
            {
                editorData.FlowTargetChanges.NewDefaultOutgoingFlowTarget = flowTargetWC;
            }

            item.UpdateCurrentFlow(!anyCurrentIncoming, !anyCurrentOutgoing);
            item.UpdateDefaultFlow(!anyDefaultIncoming, !anyDefaultOutgoing);
        }

        /// <summary>
        /// Collects the selected handles first, because removing rows by id while walking
        /// SelectedItems would change that collection during the loop.
        /// </summary>
        private void OnClickRemoveFlowTargetButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            List<FlowTargetWorkingCopy> flowTargetsForRemoval = new List<FlowTargetWorkingCopy>();
            for (int index = 0; index < _ListBox_FlowTargets.SelectedItems.Count; index++)
            {
                Object item = _ListBox_FlowTargets.SelectedItems[index];
                if (item is ListBox_FlowTargetDetailItem)
                {
                    ListBox_FlowTargetDetailItem castItem = item as ListBox_FlowTargetDetailItem;
                    flowTargetsForRemoval.Add(castItem.Handle);
                }
            }
            foreach (FlowTargetWorkingCopy fi in flowTargetsForRemoval)
            {
                WorkspaceEditorUtil.RemoveFlowTargetById(editorData.FlowTargetListSource, fi.ItemId);
            }
            editorData.RemoveFlowTargetsFromEditorDataContext(flowTargetsForRemoval);
            editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            refreshFlowTargetButtons();
            controller.RaisePageDirty(sender, e);
        }

        /// <summary>
        /// The dialog gets the repository found by the target's own URI. On OK, the target's scoped
        /// component ids are replaced by the dialog's selection. original and theFT are the same
        /// object, so the edited target is what is added to FlowTargetScopeChanges.
        /// </summary>
        private void OnClickEditFlowTargetButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }
            ListBox_FlowTargetDetailItem selected = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
            if (selected != null)
            {
                FlowTargetWorkingCopy theFT = selected.Handle;
                ITeamRepository repository =
                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(theFT.RepositoryUri);
                EditFlowTargetDialog efd = new EditFlowTargetDialog(this.Parent, repository, theFT);
                if (WPFUtil.ShowModalDialog(efd) == true)
                {
                    FlowTargetWorkingCopy original = selected.Handle;
                    theFT.ScopedComponentItemIds.Clear();
                    theFT.ScopedComponentItemIds.AddRange(efd.SelectedComponents);
                    editorData.FlowTargetChanges.FlowTargetScopeChanges.Add(original);
                    editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
                    editorData.UpdateFlowTargetDetailsForTarget(theFT);
                    controller.RaisePageDirty(sender, e);
                }
            }
        }

        /// <summary>
        /// For a two-way target, the dialog shows the current default flags. A false result
        /// returns, and the changes are the flags that differ. For a one-way target, the direction
        /// it flows in becomes default and the other flag is kept. For example, an incoming-only
        /// target that is not default incoming gives changesIncoming true, newDefaultIncoming true,
        /// and its existing default outgoing flag.
        /// </summary>
        private void OnClickSetDefaultFlowTargetButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            ListBox_FlowTargetDetailItem selected = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
            if (selected == null)
            {
                return;
            }

            bool changesIncoming = false;
            bool changesOutgoing = false;
            bool newDefaultIncoming = false;
            bool newDefaultOutgoing = false;

            if (selected.Handle.IncomingFlow && selected.Handle.OutgoingFlow)
            {
                SelectFlowDirectionDialog dialog = 
                    new SelectFlowDirectionDialog(this.Parent,
                    ScmUILibrary_VSResources.SelectFlowDirectionDialog_DefaultFlowTitle,
                    ScmUILibrary_VSResources.SelectFlowDirectionDialog_DefaultFlowDescription,
                    selected.Handle.DefaultIncomingFlow,
                    selected.Handle.DefaultOutgoingFlow);
                bool? doIt = WPFUtil.ShowModalDialog(dialog);
                if (doIt == false)
                {
                    return;
                }

                changesIncoming = selected.Handle.DefaultIncomingFlow != dialog.getIncoming();
                changesOutgoing = selected.Handle.DefaultOutgoingFlow != dialog.getOutgoing();
                newDefaultIncoming = dialog.getIncoming();
                newDefaultOutgoing = dialog.getOutgoing();
            }
            else
            {
                if (selected.Handle.IncomingFlow && !selected.Handle.DefaultIncomingFlow)
                {
                    changesIncoming = true;
                    newDefaultIncoming = true;
                    newDefaultOutgoing = selected.Handle.DefaultOutgoingFlow;
                }
                if (selected.Handle.OutgoingFlow && !selected.Handle.DefaultOutgoingFlow)
                {
                    changesOutgoing = true;
                    newDefaultOutgoing = true;
                    newDefaultIncoming = selected.Handle.DefaultIncomingFlow;
                }
            }

            if (!(changesIncoming || changesOutgoing)) // no changes needed
            {
                return;
            }

            // remove any existing defaults
            foreach (ListBox_FlowTargetDetailItem item in editorData.FlowTargetListSource)
            {
                if (item.Handle.ItemId != selected.Handle.ItemId)
                {
                    // The expression equals the old flag AND NOT the new flag. Another target
                    // keeps default incoming only when the selected target is not taking that
                    // role. If newDefaultIncoming is true, every other default incoming flag is
                    // cleared.
                    bool incomingDefault = (!newDefaultIncoming || !item.Handle.DefaultIncomingFlow) && item.Handle.DefaultIncomingFlow;
                    bool outgoingDefault = (!newDefaultOutgoing || !item.Handle.DefaultOutgoingFlow) && item.Handle.DefaultOutgoingFlow;

                    item.UpdateDefaultFlow(incomingDefault, outgoingDefault);
                }
            }
            selected.UpdateDefaultFlow(newDefaultIncoming, newDefaultOutgoing);

            // Taking a role records the selected target. Giving it up records a working copy built
            // from the edited workspace's own repository URI and item id, which requires
            // editorData.Workspace.
            if (changesIncoming)
            {
                editorData.FlowTargetChanges.NewDefaultIncomingFlowTarget = newDefaultIncoming ? selected.Handle :
                    new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            }
            if (changesOutgoing)
            {
                editorData.FlowTargetChanges.NewDefaultOutgoingFlowTarget = newDefaultOutgoing? selected.Handle : 
                    new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            }
            refreshFlowTargetButtons();

            controller.RaisePageDirty(sender, e);
        }

        /// <summary>
        /// Same logic as OnClickSetDefaultFlowTargetButton, applied to the current flags. The
        /// locals named incomingDefault and outgoingDefault hold current flags here.
        /// </summary>
        private void OnClickSetCurrentFlowTargetButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            ListBox_FlowTargetDetailItem selected = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
            if (selected == null)
            {
                return;
            }

            bool changesIncoming = false;
            bool changesOutgoing = false;
            bool newCurrentIncoming = false;
            bool newCurrentOutgoing = false;

            if (selected.Handle.IncomingFlow && selected.Handle.OutgoingFlow)
            {
                SelectFlowDirectionDialog dialog = 
                    new SelectFlowDirectionDialog(this.Parent,
                    ScmUILibrary_VSResources.SelectFlowDirectionDialog_CurrentFlowTitle,
                    ScmUILibrary_VSResources.SelectFlowDirectionDialog_CurrentFlowDescription,
                    selected.Handle.CurrentIncomingFlow,
                    selected.Handle.CurrentOutgoingFlow);
                bool? doIt = WPFUtil.ShowModalDialog(dialog);
                if (doIt == false)
                {
                    return;
                }

                changesIncoming = selected.Handle.CurrentIncomingFlow != dialog.getIncoming();
                changesOutgoing = selected.Handle.CurrentOutgoingFlow != dialog.getOutgoing();
                newCurrentIncoming = dialog.getIncoming();
                newCurrentOutgoing = dialog.getOutgoing();
            }
            else
            {
                if (selected.Handle.IncomingFlow && !selected.Handle.CurrentIncomingFlow)
                {
                    changesIncoming = true;
                    newCurrentIncoming = true;
                    newCurrentOutgoing = selected.Handle.CurrentOutgoingFlow;
                }
                if (selected.Handle.OutgoingFlow && !selected.Handle.CurrentOutgoingFlow)
                {
                    changesOutgoing = true;
                    newCurrentOutgoing = true;
                    newCurrentIncoming = selected.Handle.CurrentIncomingFlow;
                }
            }

            if (!(changesIncoming || changesOutgoing)) // no changes needed
            {
                return;
            }

            // remove any existing current flags
            foreach (ListBox_FlowTargetDetailItem item in editorData.FlowTargetListSource)
            {
                if (item.Handle.ItemId != selected.Handle.ItemId)
                {
                    // For example, when the selected target becomes current outgoing, every other
                    // target's current outgoing flag is cleared and their current incoming flags
                    // are kept.
                    bool incomingDefault = (!newCurrentIncoming || !item.Handle.CurrentIncomingFlow) && item.Handle.CurrentIncomingFlow;
                    bool outgoingDefault = (!newCurrentOutgoing || !item.Handle.CurrentOutgoingFlow) && item.Handle.CurrentOutgoingFlow;

                    item.UpdateCurrentFlow(incomingDefault, outgoingDefault);
                }
            }
            selected.UpdateCurrentFlow(newCurrentIncoming, newCurrentOutgoing);

            if (changesIncoming)
            {
                editorData.FlowTargetChanges.NewCurrentIncomingFlowTarget = newCurrentIncoming ? selected.Handle :
                    new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            }
            if (changesOutgoing)
            {
                editorData.FlowTargetChanges.NewCurrentOutgoingFlowTarget = newCurrentOutgoing ? selected.Handle :
                    new FlowTargetWorkingCopy(editorData.Repository.ConnectionInfo.RepositoryURI, editorData.Workspace.ItemId);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            }
            refreshFlowTargetButtons();

            controller.RaisePageDirty(sender, e);
        }

        /// <summary>
        /// The dialog starts with the target's present directions. A false result returns, and the
        /// new directions are applied to the row right away. The target is added to
        /// FlowTargetDirectionChanges once, through the incoming branch or, when only the outgoing
        /// direction changed, through the second branch.
        /// </summary>
        private void OnClickSetFlowDirectionButton(Object sender, RoutedEventArgs e)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            ListBox_FlowTargetDetailItem selected = _ListBox_FlowTargets.SelectedItem as ListBox_FlowTargetDetailItem;
            if (selected == null)
            {
                return;
            }

            SelectFlowDirectionDialog dialog =
                new SelectFlowDirectionDialog(this.Parent,
                ScmUILibrary_VSResources.SelectFlowDirectionDialog_ChangeFlowTitle,
                ScmUILibrary_VSResources.SelectFlowDirectionDialog_ChangeFlowDescription,
                selected.Handle.IncomingFlow,
                selected.Handle.OutgoingFlow);

            bool? doIt = WPFUtil.ShowModalDialog(dialog);
            if (doIt == false)
            {
                return;
            }

            bool changesIncoming = selected.Handle.IncomingFlow != dialog.getIncoming();
            bool changesOutgoing = selected.Handle.OutgoingFlow != dialog.getOutgoing();
            selected.UpdateFlowDirection(dialog.getIncoming(), dialog.getOutgoing());
            if (changesIncoming)
            {
                editorData.FlowTargetChanges.FlowTargetDirectionChanges.Add(selected.Handle);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
                // When a direction is switched off, any current or default flag for that direction
                // is cleared on the row, while the other direction's flags are kept.
                if (!dialog.getIncoming())
                {
                    // check if its default or current, in which case reset those bits.
                    if (selected.Handle.CurrentIncomingFlow)
                    {
                        selected.UpdateCurrentFlow(false, selected.Handle.CurrentOutgoingFlow);
                    }
                    if (selected.Handle.DefaultIncomingFlow)
                    {
                        selected.UpdateDefaultFlow(false, selected.Handle.DefaultOutgoingFlow);
                    }
                }
            }
            if (!changesIncoming && changesOutgoing)
            {
                editorData.FlowTargetChanges.FlowTargetDirectionChanges.Add(selected.Handle);
                editorData.FlowTargetChanges.FlowTargetChangesPresent = true;
            }
            if (changesOutgoing && !dialog.getOutgoing())
            {
                // check if its default or current, in which case reset those bits.
                if (selected.Handle.CurrentOutgoingFlow)
                {
                    selected.UpdateCurrentFlow(selected.Handle.CurrentIncomingFlow, false);
                }
                if (selected.Handle.DefaultOutgoingFlow)
                {
                    selected.UpdateDefaultFlow(selected.Handle.DefaultIncomingFlow, false);
                }
            }
            refreshFlowTargetButtons();

            controller.RaisePageDirty(sender, e);
        }

        private void FillInFlowTargetData()
        {
            _ListBox_FlowTargets.ItemsSource = editorData.FlowTargetListSource;
        }
        #endregion
        #region Subscribing And Unsubscribing
        /// <summary>
        /// Each ScmEventMediator event keeps a reference to this tab's handlers on the shared
        /// DefaultInstance until RemoveSubscriptions runs. Each RefreshComponents subscription
        /// binds to the overload whose argument type matches that event's delegate.
        /// </summary>
        private void SetupSubscriptions()
        {
            editorData.ComponentListSource.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ComponentListSource_CollectionChanged);
            editorData.FlowTargetListSource.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FlowTargetListSource_CollectionChanged);
            editorData.CustomAttributesListSource.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CustomAttributesListSource_CollectionChanged);
            controller.ComponentAddedInEditor += Components_Added;
            ScmEventMediator.DefaultInstance.BaselinedComponentAddedInEditor += BaselinedComponentAddedInEditor;
            ScmEventMediator.DefaultInstance.SnapshotAddedInEditor += SnapshotAddedInEditor;
            ScmEventMediator.DefaultInstance.WorkspaceComponentsAddedInEditor += WorkspaceComponentsAddedInEditor;
            // edit and publish changes.
            ScmEventMediator.DefaultInstance.ComponentDeleted += RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentAccessChanged += RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged += RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentCreated += RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentRenamed += RefreshComponents;
            ScmEventMediator.DefaultInstance.WorkspaceRefreshed += WorkspaceRefreshed;
            ScmEventMediator.DefaultInstance.StreamRefreshed += StreamRefreshed;
            ScmEventMediator.DefaultInstance.WorkspaceRenamed += WorkspaceRenamed;
            ScmEventMediator.DefaultInstance.StreamRenamed += StreamRenamed;
            ScmEventMediator.DefaultInstance.FlowTargetsAdded += FlowTargetsAdded;
        }

        /// <summary>
        /// The null checks allow a call before InitializeData. On a standard C# event, removing a
        /// handler that was never added leaves the event unchanged.
        /// </summary>
        private void RemoveSubscriptions()
        {
            if (editorData != null)
            {
                editorData.ComponentListSource.CollectionChanged -= ComponentListSource_CollectionChanged;
                editorData.FlowTargetListSource.CollectionChanged -= FlowTargetListSource_CollectionChanged;
                editorData.CustomAttributesListSource.CollectionChanged -= CustomAttributesListSource_CollectionChanged;
            }
            if (controller != null)
            {
                controller.ComponentAddedInEditor -= Components_Added;
            }
            ScmEventMediator.DefaultInstance.BaselinedComponentAddedInEditor -= BaselinedComponentAddedInEditor;
            ScmEventMediator.DefaultInstance.SnapshotAddedInEditor -= SnapshotAddedInEditor;
            ScmEventMediator.DefaultInstance.WorkspaceComponentsAddedInEditor -= WorkspaceComponentsAddedInEditor;
            ScmEventMediator.DefaultInstance.ComponentDeleted -= RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentAccessChanged -= RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentOwnerChanged -= RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentCreated -= RefreshComponents;
            ScmEventMediator.DefaultInstance.ComponentRenamed -= RefreshComponents;
            ScmEventMediator.DefaultInstance.WorkspaceRefreshed -= WorkspaceRefreshed;
            ScmEventMediator.DefaultInstance.StreamRefreshed -= StreamRefreshed;
            ScmEventMediator.DefaultInstance.WorkspaceRenamed -= WorkspaceRenamed;
            ScmEventMediator.DefaultInstance.StreamRenamed -= StreamRenamed;
            ScmEventMediator.DefaultInstance.FlowTargetsAdded -= FlowTargetsAdded;
        }
        private static bool Contains(List<ComponentWorkingCopy> list, ComponentWorkingCopy itemToMatch)
        {
            foreach (ComponentWorkingCopy cwc in list)
            {
                if (cwc.ItemId.Equals(itemToMatch.ItemId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Detaches every handler that SetupSubscriptions added. Without this call, mediator events
        /// keep reaching this tab.
        /// </summary>
        internal void Cleanup()
        {
            this.RemoveSubscriptions();
        }
    }
}
