using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

using DialogResult = System.Nullable<bool>;
using com.ibm.team.scm.ui.dialogs;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Interaction logic for ResolvePathDialog.xaml
    /// 
    /// This dialog works with a combo box for selecting a workspace or stream.
    /// </summary>
    public partial class ResolvePathDialog : Window
    {
        // Store the passed repository URL locally
        private readonly string repositoryURL;

        // Store the current selected item 
        private PathItemsInfo selectedItem;

        /// <summary>
        /// Initializes a new instance of ResolvePathDialog class.
        /// </summary>
        /// <param name="parent">a parent object</param>
        /// <param name="repositoryURL">repository URL</param>
        public ResolvePathDialog(DependencyObject parent, string repositoryURL)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            this.repositoryURL = repositoryURL;

            this.InitializePathCombo();
            UpdateControls();
        }

        #region UI Initialization and Update

        /// <summary>
        /// Populate path items
        /// </summary>
        private void InitializePathCombo()
        {
            this.resolveCombo.Items.Clear();
            this.resolveCombo.Items.Add(PathItemsInfo.GetWorksapceOrStreamItem());
            // Starts with nothing selected so that picking the placeholder raises SelectionChanged
            // and opens the picker.
            this.resolveCombo.SelectedIndex = -1;
        }

        /// <summary>
        /// Update the whole UI.
        /// </summary>
        private void UpdateControls()
        {
            PathItemsInfo item = this.resolveCombo.SelectedItem as PathItemsInfo;
            // OK stays disabled while the placeholder or nothing is selected, so the dialog can
            // only return a real workspace or stream.
            this.okButton.IsEnabled = item != null && !item.IsSpecial;
        }

        /// <summary>
        /// Event handler that fires when the user clicks on "OK" button.
        /// </summary>
        /// <param name="sender">object that trigggers the event</param>
        /// <param name="e">event arguments</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, but the selection is still read into
            // selectedItem in this same handler before control returns.
            this.DialogResult = true;
            this.selectedItem = this.resolveCombo.SelectedItem as PathItemsInfo;
        }

        /// <summary>
        /// Gets the value of the selected item in the dialog. 
        /// Returns null if nothing was selected.
        /// </summary>
        public string GetSelectedItem()
        {
            // Gives null after Cancel, because selectedItem is only set by OnOk.
            if (this.selectedItem != null && !this.selectedItem.IsSpecial)
            {
                return this.selectedItem.ItemId;
            }
            return null;
        }

        /// <summary>
        /// Gets the value of the selected item type in the dialog.
        /// Returns null if it is not set.
        /// </summary>
        public string GetSelectedItemType()
        {
            if (this.selectedItem != null && !this.selectedItem.IsSpecial)
            {
                return this.selectedItem.ItemIdType;
            }

            return null;
        }

        /// <summary>
        /// On changed in the path combo box
        /// </summary>
        /// <param name="sender">object that trigggers the event</param>
        /// <param name="e">event arguments</param>
        private void OnPathSelect(object sender, SelectionChangedEventArgs e)
        {
            PathItemsInfo selectedInfo = this.resolveCombo.SelectedItem as PathItemsInfo;
            // Only the placeholder opens the picker. Selecting an entry that was already added
            // just runs the normal selection change.
            if (selectedInfo != null && selectedInfo.IsWorksapceOrStreamItem)
            {
                try
                {
                    BasicWorkspaceDetails wDetails = null;
                    WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(
                                                                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.repositoryURL));
                    WorkspaceStreamPickerDialog wsDialog = new WorkspaceStreamPickerDialog(this, dataContext);
                    WPFUtil.ShowModalDialog(wsDialog);
                    if (wsDialog.DialogResult == true)
                    {
                        if ((wDetails = wsDialog.SelectedWorkspace) != null)
                        {
                            // Picker results are always recorded as workspaces, so the type
                            // reported here is always "workspace".
                            PathItemsInfo wInfo = new PathItemsInfo(wDetails.Name, wDetails.ItemId, false);
                            // A pick that is already listed is not added a second time. Instead
                            // the selection is cleared, so the user must choose that entry from
                            // the list again.
                            if (!this.resolveCombo.Items.Contains(wInfo))
                            {
                                this.resolveCombo.Items.Add(wInfo);
                                this.resolveCombo.SelectedItem = wInfo;
                            }
                            else
                            {
                                // Clearing the selection also lets a later choice of the
                                // placeholder raise SelectionChanged again. The same applies to
                                // the cancelled and empty branches.
                                this.resolveCombo.SelectedIndex = -1;
                            }
                        }
                        else
                        {
                            this.resolveCombo.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        this.resolveCombo.SelectedIndex = -1;
                    }
                }
                finally
                {
                    // Runs even if the repository lookup or the picker throws, so the OK button
                    // always matches the current selection.
                    this.UpdateControls();
                }
            }
            else
            {
                this.UpdateControls();
            }
        }

        #endregion
    }
}
