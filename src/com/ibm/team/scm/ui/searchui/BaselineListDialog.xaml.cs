using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.baselinepicker;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// Code behind file for the dialog to select and return the baseline
    /// </summary>
    public partial class BaselineListDialog : Window
    {
        public BaselineListDialogData SelectedBaseline { get; private set; }

        /// <summary>
        /// Dialog to select a baseline from the given repository
        /// </summary>  
        public BaselineListDialog(DependencyObject parent, String operationHeadline)
        {
            // OK starts disabled until the picker reports a valid selection.
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            Button_OK.IsEnabled = false;
            this.baselinePicker.Initialize(parent, operationHeadline);
            RegisterActionDelegates();
        }

        /// <summary>
        /// Registers the handlers for the any action required to be taken by the main
        /// components of the dialog.
        /// </summary>
        private void RegisterActionDelegates()
        {
            // Call function OnSelectionChange when a new baseline is selected
            baselinePicker.SelectionChangedActionHandler += OnSelectionChange;

            //Accept the baseline if user double clicks on it
            baselinePicker.DoubleClickActionHandler += OnMouseDoubleClick;
        }

        /// <summary>
        /// Deregisters the handlers for the actions
        /// registered for the main components
        /// </summary>
        private void DeRegisterActionDelegates()
        {
            // Handlers are dropped once the dialog is accepted so the picker no longer calls into
            // a closed dialog.
            baselinePicker.SelectionChangedActionHandler = null;
            baselinePicker.DoubleClickActionHandler = null;
        }

        /// <summary>
        /// Fetches the baselines for the passed in context and shows the dialog.
        /// </summary>
        public void ShowBaselines(String repositoryURL, String componentID, String workspaceID, String workspaceName, bool isStreamContext)
        {
            // Baselines are fetched before the modal loop starts; ShowModalDialog blocks until the
            // dialog closes.
            this.baselinePicker.FetchBaselines(repositoryURL, componentID, workspaceID, workspaceName, isStreamContext);

            WPFUtil.ShowModalDialog(this);
        }

        /// <summary>
        /// Enable the OK button when the baseline selection is valid.
        /// </summary>
        private void OnSelectionChange()
        {
            Button_OK.IsEnabled = this.baselinePicker.HasValidSelection;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.SelectedBaseline = this.baselinePicker.SelectedBaseline;
            // A null selection sets DialogResult to false, which closes the dialog as if
            // cancelled.
            DialogResult = (this.SelectedBaseline != null);
            this.DeRegisterActionDelegates();
        }
        /// <summary>
        /// Sets the SelectedBaseline from the BaselinePicker when user double clicks
        /// on a baseline in the list view.
        /// </summary>
        private void OnMouseDoubleClick()
        {
            this.SelectedBaseline = this.baselinePicker.SelectedBaseline;
            // Double click accepts the same way as OK, without checking whether the OK button is
            // enabled.
            DialogResult = (this.SelectedBaseline != null);
            DeRegisterActionDelegates();
        }
    }
}
