/*
 * Lets the user change a query's owner, visibility and description. Each change is written into
 * the working copy held by the QueryEditorData given to InitializeData, and the controller is told
 * through RaisePageDirty. InitializeData must run before either button handler, since both read
 * editorData's repository and working copy. Picking an owner derives a visibility from the kind of
 * owner picked. The visibility dialog edits a VisibilityData seeded from the working copy and
 * copies the result back only when it returns true. DisableEditorTab and EnableEditorTab toggle
 * the overview panel on the UI thread, separately from the details group box toggled by
 * DisableControlsAtStartup and InitializeData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.images;
using com.ibm.team.scm.ui.usercontrols.workspacepermission;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.editors.query
{
#pragma warning disable 1591

    /// <summary>
    /// Interaction logic for QueryEditorOwnerAndVisibilityTab.xaml
    /// </summary>
    public partial class QueryEditorOwnerAndVisibilityTab : UserControl
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; the handlers call RaisePageDirty
        /// and read Loaded on it without a null check.
        /// </summary>
        private QueryItemEditViewController controller;

        /// <summary>
        /// The data of the query that is being edited.
        /// </summary>
        private QueryEditorData editorData;

        /// <summary>
        /// Does not call InitializeComponent, so the named controls exist only when the tab is
        /// built through the overload that takes a controller.
        /// </summary>
        public QueryEditorOwnerAndVisibilityTab()
        {
        }

        public QueryEditorOwnerAndVisibilityTab(QueryItemEditViewController controller)
            : this()
        {
            this.controller = controller;
            // The controller is stored before the XAML loads, so a TextChanged raised during
            // loading finds it set in QueryDescriptionChanged.
            InitializeComponent();
        }

        internal void InitializeData(QueryEditorData data)
        {
            this.editorData = data;

            // XAML bindings resolve against the editor data from here on, before the details group
            // box is re-enabled.
            this.DataContext = editorData;

            DataLoadedEnableControls();
        }

        /*
         * Disables the controls on the tab until the data is loaded.  This needs to be done on the UI thread.
         */
        internal void DisableControlsAtStartup()
        {
            _Details_Group_Box.IsEnabled = false;
        }

        /*
         * Enables the control once the data has been loaded.
         */
        private void DataLoadedEnableControls()
        {
            _Details_Group_Box.IsEnabled = true;
        }

        private void _Button_User_Browse_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Entering _Button_User_Browse_Click");

            // Returning here also skips the exit trace message.
            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            string msg = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_CHANGE_QUERY_OWNER_MESSAGE;
            // The owner picker is shown only after the user confirms with OK; cancelling leaves
            // the working copy untouched.
            if ((MessageDialog.OkCancel(this, ScmUILibrary_VSResources.CHANGE_QUERY_OWNERSHIP_TITLE, msg, MessageBoxResult.OK)) == MessageBoxResult.OK)
            {
                ComponentOwnerPickerDialog dialog = new ComponentOwnerPickerDialog(this, editorData.Repository, true, editorData.WorkingCopy.Name);
                dialog.SetLabels(ScmUILibrary_VSResources.SELECT_QUERY_OWNER_TITLE, ScmUILibrary_VSResources.SELECT_QUERY_OWNER_MESSAGE);
                bool? result = WPFUtil.ShowModalDialog(dialog);

                if (result == true)
                {
                    // Each branch below assigns both values, so the later null checks pass
                    // whenever the dialog returned true.
                    SourceArtifactVisibility newVisibility = null;
                    OwnerEditorInput newOwner = null;

                    // A contributor gets private scope. A team area gets team-area-owned private
                    // scope when RestrictedToTeamArea is set, otherwise process-area project
                    // scope. Anything else is treated as a project area with project scope. Every
                    // case passes null as the second argument.
                    if (dialog.SelectedContributor != null)
                    {
                        newOwner = new OwnerEditorInput(dialog.SelectedContributor);
                        newVisibility = new SourceArtifactVisibility(com.ibm.team.scm.common.VisibilityData.PRIVATE_SCOPE, null);
                    }
                    else if (dialog.SelectedTeamArea != null)
                    {
                        newOwner = new OwnerEditorInput(dialog.SelectedTeamArea);
                        if (dialog.RestrictedToTeamArea)
                        {
                            newVisibility = new SourceArtifactVisibility(com.ibm.team.scm.common.VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, null);
                        }
                        else
                        {
                            newVisibility = new SourceArtifactVisibility(com.ibm.team.scm.common.VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
                        }
                    }
                    else
                    {
                        newOwner = new OwnerEditorInput(dialog.SelectedProjectArea);
                        newVisibility = new SourceArtifactVisibility(
                            com.ibm.team.scm.common.VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, 
                            null
                        );
                    }

                    // Update the owner
                    if (newOwner != null)
                    {
                        editorData.WorkingCopy.Owner = newOwner;
                    }

                    // Update the visibility
                    if (newVisibility != null)
                    {
                        editorData.WorkingCopy.Visibility = newVisibility;
                    }

                    // RaisePageDirty is skipped when IsDirty returns false after the assignments.
                    if (editorData.WorkingCopy.IsDirty())
                    {
                        controller.RaisePageDirty(sender, e);
                    }
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Exiting _Button_User_Browse_Click");
        }

        private void _Button_Change_Visibility_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Entering _Button_Change_Visibility_Click");

            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            // Visibility Permissions dialog allows user to change visibility and defersTo
            //  Hook it up to our current visibility and defersTo values

            QueryItemWorkingCopy workingCopy = editorData.WorkingCopy;

            // Seeded from the working copy's current visibility and defers-to values; after the
            // dialog closes, the new visibility is read back from this same object.
            VisibilityData visData = new VisibilityData();
            visData.Repository = workingCopy.Repository;
            visData.Visibility = workingCopy.Visibility.Visibility;
            visData.DefersToItemId = workingCopy.Visibility.DefersToItemId;
            visData.DefersToName = workingCopy.Visibility.OptionalDeferToName;

            // With no owner, OwnerType and the process-area scope keep their defaults. A
            // project-area owner puts the connected project areas in scope; any other owner type
            // adds its own process-area list instead.
            if (workingCopy.Owner != null)
            {
                visData.OwnerType = workingCopy.Owner.getOwnerTypeString();

                if (workingCopy.Owner.Type == com.ibm.team.scm.ui.searchdata.OwnerType.PROJECT_AREA)
                {
                    visData.ProjectAreasInScope = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(workingCopy.Repository, true);
                }
                else
                {
                    visData.ProcessAreasInScope.AddRange(editorData.WorkingCopy.Owner.AsVisibilityProcessAreaList());
                }
            }

            ComponentPermissionDialog dialog = new ComponentPermissionDialog(this, visData);
            dialog.setLabels(ScmUILibrary_VSResources.QueryVisibilityDialogDescription, VisibilitySelectionPage.ItemType.Query);
            WPFUtil.ShowModalDialog(dialog);

            // A null DialogResult is treated the same as cancel.
            if ((dialog.DialogResult ?? false))
            {
                // Unlike the owner path, this keeps the defers-to item id and name chosen in the
                // dialog.
                SourceArtifactVisibility newVisibility = new SourceArtifactVisibility(visData.Visibility, visData.DefersToItemId, visData.DefersToName);
                workingCopy.Visibility = newVisibility;

                if (editorData.WorkingCopy.IsDirty())
                {
                    controller.RaisePageDirty(sender, e);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Exiting _Button_Change_Visibility_Click");
        }

        private bool DisplayMessageIfNotLoggedIn()
        {
            // Both button handlers return at once when this yields true.
            return EditorUtil.DisplayMessageIfNotLoggedIn (this, this.editorData.Repository);
        }

        /*
         * Disables the editor tab until the data is loaded.  This needs to be done on the UI thread.
         */
        internal void DisableEditorTab()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Entering DisableEditorTab");

            if (this.Dispatcher != null)
            {
                // Invoke runs the delegate synchronously on the UI thread, so a background caller
                // waits until the panel is disabled; with no Dispatcher, nothing changes.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(
                    delegate
                    {
                        _Overview_DockPanel.IsEnabled = false;
                    })
                );
            }

            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Exiting DisableEditorTab");
        }

        internal void EnableEditorTab()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Entering EnableEditorTab");

            if (this.Dispatcher != null)
            {
                // Same synchronous UI-thread marshalling as DisableEditorTab, re-enabling the same
                // overview panel.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(
                    delegate
                    {
                        _Overview_DockPanel.IsEnabled = true;
                    })
                );
            }

            RTCTrace.Msg(TraceLevel.Verbose, "QueryEditorOwnerAndVisibilityTab: Exiting EnableEditorTab");
        }

        /// <summary>TextChanged handler for the description text box.  This function does
        /// no additional error checking.
        /// </summary>
        private void QueryDescriptionChanged(object sender, TextChangedEventArgs e)
        {
            // Text changes arriving before the controller reports Loaded are ignored, so filling
            // the box from the loaded data does not mark the page dirty.
            if (controller.Loaded)
            {
                string descriptionText = _TextBox_RepositoryWorkspaceDescription.Text;
                if (descriptionText == null)
                {
                    // A null Text is stored as an empty description.
                    descriptionText = string.Empty;
                }

                editorData.WorkingCopy.Description = descriptionText;
                // Raised on every change after loading, without the IsDirty check the button
                // handlers use.
                controller.RaisePageDirty(sender, e);
            }
        }
    }

#pragma warning restore 1591

}
