/*
 * Window that wraps a workspace/stream Picker and stores what the user selects in public
 * properties. The caller reads these after DialogResult is set. The constructor sets up the picker
 * from the context and then attaches either the single-select or the multi-select handlers,
 * depending on AllowMultipleSelection. The title comes from the StreamsOnly and WorkspacesOnly
 * flags. In both modes, selecting enables OK and unselecting disables it. A double-click finishes
 * the dialog, and cancelling stops the picker's search first.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for WorkspaceStreamPickerDialog.xaml
    /// </summary>
    public partial class WorkspaceStreamPickerDialog : System.Windows.Window
    {
        /// <summary>
        /// Set only in multi-select mode. It is null before the first selection and after an
        /// unselect.
        /// </summary>
        public List<BasicWorkspaceDetails> SelectedWorkspaces { get; private set; }
        /// <summary>
        /// Set only in single-select mode. It is reset to null on unselect.
        /// </summary>
        public BasicWorkspaceDetails SelectedWorkspace { get; private set; }
        /// <summary>
        /// Holds the text of the repository combo item at the last selection, in either mode.
        /// Unselecting does not clear it.
        /// </summary>
        public string SelectedRepository { get; private set; }

        public bool IsHierarchicalReplace
        {
            get { return Picker.IsHierarchicalReplace; }
        }

        /// <summary>
        /// True only when the context allows multiple selection.
        /// </summary>
        private bool Multiselction { get; set; }

        public WorkspaceStreamPickerDialog(DependencyObject parent, WorkspaceStreamPickerDataContext context) 
        {
            this.InitializeComponent();
            
            WPFUtil.ParentToWin32Window(parent, this);
            
            Picker.InitPicker(context);
            // A double-click calls OnFinish in both modes, whether or not the OK button is
            // enabled.
            Picker.WorkspaceStreamDoubleClicked += OnFinish;
            if (!context.AllowMultipleSelection)
            {
                Picker.WorkspaceStreamSelected  += PerformWorkspaceStreamSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
                // StreamsOnly is checked before WorkspacesOnly. For example, StreamsOnly false and
                // WorkspacesOnly true gives SELECT_WORKSPACE_TITLE; both false gives the combined
                // title.
                this.Title =  context.SearchInput.StreamsOnly ? ScmUILibraryCommonMessages.SELECT_STREAM_TITLE :
                                context.SearchInput.WorkspacesOnly ? ScmUILibraryCommonMessages.SELECT_WORKSPACE_TITLE :
                                                                         ScmUILibraryCommonMessages.SELECT_STREAM_WORKSPACE_TITLE;
            }
            else
            {
                Multiselction = true;
                Picker.WorkspaceStreamSelected  += PerformWorkspacesAndStreamsSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspacesAndStreamsUnselected;
                this.Title =  context.SearchInput.StreamsOnly ? ScmUILibraryCommonMessages.SELECT_STREAMS_TITLE :
                                context.SearchInput.WorkspacesOnly ? ScmUILibraryCommonMessages.SELECT_WORKSPACES_TITLE :
                                                                         ScmUILibraryCommonMessages.SELECT_STREAMS_AND_WORKSPACES_TITLE;
            }

        }

        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            this.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            // SelectedItem must be a ComboBoxItem here. Otherwise the as-cast yields null and
            // reading Content throws.
            this.SelectedRepository = ( (this.Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as string);
            Button_OK.IsEnabled = true;
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            this.SelectedWorkspace = null;
            Button_OK.IsEnabled = false;
        }

        private void PerformWorkspacesAndStreamsSelected(object sender, EventArgs e)
        {
            this.SelectedWorkspaces = Picker.GetSelectedWorkspacesAndStreams();
            this.SelectedRepository = ( (this.Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as string);
            // OK is enabled only for a non-null, non-empty list. A null or empty result leaves the
            // button in its current state.
            if (this.SelectedWorkspaces != null && this.SelectedWorkspaces.Count > 0) { 
            Button_OK.IsEnabled = true;
            }
        }

        private void PerformWorkspacesAndStreamsUnselected(object sender, EventArgs e)
        {
            // Clears the multi-select result so the caller sees no selection.
            this.SelectedWorkspaces = null;
            Button_OK.IsEnabled = false;
        }

        private void OnFinish(object obj, EventArgs args)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller.
            DialogResult = true;
        }

        private void OnCancel(object obj, EventArgs args)
        {
            // Stops any running picker search before the dialog closes with a false result.
            Picker.CancelSearch();
            DialogResult = false;
        }
    }
}
