/*
 * Lets the user choose a read-access scope (public, private to one contributor, a project or team
 * area, or an access group) and writes the choice into the AccessPermissionData object it was
 * given. The Repository setter seeds the current logged-in contributor, and the PermissionData
 * setter then checks the matching radio button and fills its label, icon and cached owner. Radio
 * handlers and the three browse pickers update that same data object and the cached contributor,
 * processArea and accessGroupItemId fields, so switching away from a scope and back restores its
 * last owner. Each change raises PermissionSelectionComplete, or PermissionSelectionInComplete
 * when a scoped or access-group choice has no owner yet. Repository should be set before
 * PermissionData, because the private branch builds its contributor working copy from the
 * repository.
 */
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using com.ibm.team.scm.ui.util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols.readaccesspermission
{
    /// <summary>
    /// Interaction logic for AccessPermissionSelectionPage.xaml
    /// </summary>

    public partial class AccessPermissionSelectionPage : UserControl
    {
        /// <summary>
        /// Repository used for the logged-in contributor lookup, for contributor working copies and
        /// for all three picker dialogs.
        /// </summary>
        private ITeamRepository repository;
 
        private AccessPermissionData permissionData;

        /// <summary>
        /// Owner offered when the private scope is chosen. It starts as the logged-in user, is
        /// replaced by a saved private owner or by a contributor picked in the dialog, and
        /// OnPrivateChecked copies it into the data.
        /// </summary>
        private ContributorWorkingCopy contributor;
        
        /// <summary>
        /// Item id of the last loaded or picked access group; while it is null an access-group
        /// choice is reported as incomplete.
        /// </summary>
        private string accessGroupItemId;

        /// <summary>
        /// Last loaded or picked project or team area; while it is null a scoped choice shows an
        /// error and is reported as incomplete.
        /// </summary>
        private VisibilityProcessArea processArea;
 
        /// <summary>
        /// Every browse button stays disabled until a scope that needs an owner is selected.
        /// </summary>
        public AccessPermissionSelectionPage()
        {
            InitializeComponent();
            _BrowseButton.IsEnabled = false;
            _ContributorBrowseButton.IsEnabled = false;
            _AccessGroupBrowseButton.IsEnabled = false;
        }

        /// <summary>
        /// Repository in which the access permission is chosen
        /// </summary>
        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
            set
            {
                repository = value;
                // The logged-in contributor becomes the default private owner and is shown in the
                // contributor message, so choosing private works before any contributor is
                // browsed.
                Contributor contributor = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                this.ContributorTextBlock.Text = String.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, contributor.Name);
                this.contributor = new ContributorWorkingCopy(contributor.ItemId, repository);
                this.contributor.Name = contributor.Name;
            }
        }

        public AccessPermissionData PermissionData
        {
            get
            {
                return permissionData;
            }
            set
            {
                permissionData = value;
                // Handlers are detached so that setting IsChecked below does not run them;
                // otherwise, for example, OnScopedChecked could raise an incomplete event or
                // overwrite the owner fields while saved data is still being loaded.
                _Public_Button.Checked -= OnPublicChecked;
                _Private_Button.Checked -= OnPrivateChecked;
                _Scoped_Button.Checked -= OnScopedChecked;
                _AccessGroup_Button.Checked -= OnAccessGroupChecked;

                // All browse buttons are reset first, then only the one matching the loaded scope
                // is enabled again.
                this._BrowseButton.IsEnabled = false;
                this._AccessGroupBrowseButton.IsEnabled = false;
                this._ContributorBrowseButton.IsEnabled = false;

                // Label texts are reset to their resource defaults before the scope-specific
                // branch fills in owner details.
                this.AccessGroupText.Text = SCMUILibraryResources.AccessPermissions_AccessGroupText;
                this.ScopedText.Text = SCMUILibraryResources.AccessPermissions_ScopedText;
                this.PublicText.Text = SCMUILibraryResources.AccessPermissions_PublicText;

                // If AccessScope equals none of the four scope constants, no radio button, owner
                // or browse button is changed by this chain.
                if (permissionData.AccessScope.Equals(AccessPermissionData.PUBLIC_SCOPE))
                {
                    _Public_Button.IsChecked = true;
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.PRIVATE_SCOPE))
                {
                    _Private_Button.IsChecked = true;
                    this._ContributorBrowseButton.IsEnabled = true;
                    this.ContributorTextBlock.Text = String.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, permissionData.ScopeOwnerlabel);
                    // A saved private owner replaces the logged-in user from the Repository setter
                    // as the cached contributor.
                    this.contributor = new ContributorWorkingCopy(permissionData.ScopeOwnerItemId, repository);
                    this.contributor.Name = permissionData.ScopeOwnerlabel;
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.PROJECT_AREA_SCOPE) || permissionData.AccessScope.Equals(AccessPermissionData.TEAM_AREA_SCOPE))
                {
                    // Project and team area scopes share one radio button; this flag picks the
                    // icon and is stored in the cached processArea so OnScopedChecked can restore
                    // the exact scope later.
                    bool isProjectArea = permissionData.AccessScope.Equals(AccessPermissionData.PROJECT_AREA_SCOPE);
                    _Scoped_Button.IsChecked=true;
                    this._BrowseButton.IsEnabled = true;
                    this.ProjectAreaImage.Source = isProjectArea ? SCMImageCollection.GetImageSource("projectarea_obj.gif") : SCMImageCollection.GetImageSource("teamarea_obj.gif");
                    this.ProjectAreaDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                    this.processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, isProjectArea);
                }
                else if (permissionData.AccessScope.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE))
                {
                    _AccessGroup_Button.IsChecked = true;
                    this._AccessGroupBrowseButton.IsEnabled = true;
                    this._AccessGroup_Error.Visibility = Visibility.Collapsed;
                    // The saved group id is cached so that re-checking the access-group button
                    // after trying another scope still sees a selected group.
                    this.accessGroupItemId = permissionData.ScopeOwnerItemId;
                    this.AccessGroupImage.Visibility = Visibility.Visible;
                    this.AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                    this.AccessGroupDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                    
                }
                // Handlers are reattached only after the loaded state is in place, so later clicks
                // by the user update the data again.
                _Public_Button.Checked += OnPublicChecked;
                _Private_Button.Checked += OnPrivateChecked;
                _Scoped_Button.Checked += OnScopedChecked;
                _AccessGroup_Button.Checked += OnAccessGroupChecked;
                // Loading saved data always reports a complete selection, whatever scope was
                // loaded.
                OnPermissionSelectionComplete();
            }
        }


        private void OnPublicChecked(object sender, RoutedEventArgs e)
        {
            _Scoped_Error.Visibility = Visibility.Collapsed;
            _AccessGroup_Error.Visibility = Visibility.Collapsed;
            // Public access has no owner, so the owner id and label are cleared.
            PermissionData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
            PermissionData.ScopeOwnerItemId = null;
            PermissionData.ScopeOwnerlabel = null;
            this._BrowseButton.IsEnabled = false;
            this._ContributorBrowseButton.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }

        private void OnPrivateChecked(object sender, RoutedEventArgs e)
        {
            _Scoped_Error.Visibility = Visibility.Collapsed;
            _AccessGroup_Error.Visibility = Visibility.Collapsed;
            PermissionData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
            // The owner comes from the cached contributor, which is the logged-in user unless a
            // saved or browsed contributor replaced it.
            permissionData.ScopeOwnerItemId = contributor.ItemId;
            permissionData.ScopeOwnerlabel = contributor.Name;
            _ContributorBrowseButton.IsEnabled = true;
            this._BrowseButton.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }

        /// <summary>
        /// Restores a scoped choice from the cached processArea. With none cached, it shows an
        /// error, hides the icon and raises the incomplete event. In both cases the browse button
        /// is enabled so an area can be picked.
        /// </summary>
        private void OnScopedChecked(object sender, RoutedEventArgs e)
        {
            _AccessGroup_Error.Visibility = Visibility.Collapsed;
            if (processArea == null)
            {
                _Scoped_Error.Visibility = Visibility.Visible;
                _Scoped_Error.ErrorText = String.Format(SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR);
                ProjectAreaImage.Visibility = Visibility.Collapsed;
                OnPermissionSelectionInComplete();
            }
            else
            {
                _Scoped_Error.Visibility = Visibility.Collapsed;
                ProjectAreaImage.Visibility = Visibility.Visible;
                // The cached area decides between the project-area and team-area scope constants
                // and icons.
                if (processArea.IsProjectArea)
                {
                    permissionData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                    this.ProjectAreaImage.Source = SCMImageCollection.GetImageSource("projectarea_obj.gif");
                }
                else
                {
                    permissionData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                    this.ProjectAreaImage.Source = SCMImageCollection.GetImageSource("teamarea_obj.gif");
                }
                PermissionData.ScopeOwnerItemId = processArea.ItemId;
                PermissionData.ScopeOwnerlabel = processArea.Name;

                OnPermissionSelectionComplete();
            }
            this._ContributorBrowseButton.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            this._BrowseButton.IsEnabled = true;
        }

        /// <summary>
        /// Owner id and label are copied from the cache before the null check, so with no group
        /// selected the data holds a null id and whatever text the label currently shows.
        /// </summary>
        private void OnAccessGroupChecked(object sender, RoutedEventArgs e)
        {
            _Scoped_Error.Visibility = Visibility.Collapsed;
            PermissionData.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
            permissionData.ScopeOwnerItemId = accessGroupItemId;
            permissionData.ScopeOwnerlabel = AccessGroupDisplayLabel.Text;
            if (this.accessGroupItemId == null)
            {
                _AccessGroup_Error.Visibility = Visibility.Visible;
                _AccessGroup_Error.ErrorText = String.Format(SCMUILibraryResources.NO_ACCESS_GROUP_SELECTED);
                this.AccessGroupImage.Visibility = Visibility.Collapsed;
                OnPermissionSelectionInComplete();
            }
            else
            {
                _AccessGroup_Error.Visibility = Visibility.Collapsed;
                this.AccessGroupImage.Visibility = Visibility.Visible;
                OnPermissionSelectionComplete();
            }
            this._ContributorBrowseButton.IsEnabled = false;
            this._BrowseButton.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = true;
        }

        /// <summary>
        /// Raised whenever the current choice has everything it needs, including after loading
        /// PermissionData.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionComplete;

        /// <summary>
        /// Raised when the scoped or access-group option is checked with no owner yet.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionInComplete;

        public void OnPermissionSelectionComplete()
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PermissionSelectionComplete != null)
            {
                PermissionSelectionComplete(this, new EventArgs());
            }
        }

        public void OnPermissionSelectionInComplete()
        {
            if (PermissionSelectionInComplete != null)
            {
                PermissionSelectionInComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Opens the process area picker. A picked project area is read through its DTO and a
        /// picked team area is read directly; either one updates the data, icon and cached
        /// processArea. On a confirmed dialog the label is refreshed, the error hidden and
        /// completion raised even if neither area was returned, in which case the existing owner
        /// label is shown again.
        /// </summary>
        private void _BrowseButton_Click(object sender, RoutedEventArgs e)
        {

            ProcessAreaPickerDialog pickerDialog = new ProcessAreaPickerDialog(this.Parent,this.Repository, true);
            WPFUtil.ShowModalDialog(pickerDialog);
            if (pickerDialog.DialogResult == true)
            {
                if (pickerDialog.SelectedProjectArea != null)
                {
                    permissionData.ScopeOwnerItemId = pickerDialog.SelectedProjectArea.DTO.ItemId;
                    permissionData.ScopeOwnerlabel = pickerDialog.SelectedProjectArea.DTO.Name;
                    PermissionData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                    this.ProjectAreaImage.Source = SCMImageCollection.GetImageSource("projectarea_obj.gif");
                    // Caching the pick lets OnScopedChecked restore it after the user switches
                    // scopes and comes back.
                    this.processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, true);
                }
                else if (pickerDialog.SelectedTeamArea != null)
                {

                    permissionData.ScopeOwnerItemId = pickerDialog.SelectedTeamArea.ItemId;
                    permissionData.ScopeOwnerlabel = pickerDialog.SelectedTeamArea.Name;
                    PermissionData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                    this.ProjectAreaImage.Source = SCMImageCollection.GetImageSource("teamarea_obj.gif");
                    this.processArea = new VisibilityProcessArea(permissionData.ScopeOwnerItemId, permissionData.ScopeOwnerlabel, false);
                }
                this.ProjectAreaDisplayLabel.Text = permissionData.ScopeOwnerlabel;
                ProjectAreaImage.Visibility = Visibility.Visible;
                this._Scoped_Error.Visibility = Visibility.Collapsed;
                OnPermissionSelectionComplete();
            }
        }

        /// <summary>
        /// Lets the user pick one contributor as the private owner. The pick replaces the cached
        /// contributor, so OnPrivateChecked uses it later, and the scope is set to private.
        /// </summary>
        private void _ContributorBrowseButton_Click(object sender, RoutedEventArgs e)
        {  
            ContributorSelectionDialog selectionDialog = new ContributorSelectionDialog(this, repository, false, SCMUILibraryResources.SelectUsers, SCMUILibraryResources.SelectUsersForSearch,"");
            WPFUtil.ShowModalDialog(selectionDialog);
            if(selectionDialog.DialogResult==true)
            {
                contributor = selectionDialog.GetSingleSelectedContributor();
                permissionData.ScopeOwnerItemId = contributor.ItemId;
                permissionData.ScopeOwnerlabel = contributor.Name;
                PermissionData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                this.ContributorTextBlock.Text = String.Format(SCMUILibraryResources.AccessPermission_ContributorMessage, contributor.Name);
                OnPermissionSelectionComplete();
            }
        }

        /// <summary>
        /// Opens the access group picker. The chosen group's id is stored both in the field and in
        /// the data, and its name both in the label and in the data, so OnAccessGroupChecked can
        /// rebuild the owner from the field and label after a scope switch.
        /// </summary>
        private void _AccessGroupBrowseButton_Click(object sender, RoutedEventArgs e)
        {

            AccessGroupPickerDataContext dataContext = new AccessGroupPickerDataContext(repository);
            AccessGroupSelectionDialog dialog = new AccessGroupSelectionDialog(this, dataContext);
            WPFUtil.ShowModalDialog(dialog);
            if(dialog.DialogResult == true)
            {
                BasicAccessGroupDetails accessGroup = dialog.GetSelectedAccessGroup();
                AccessGroupDisplayLabel.Text = accessGroup.Name;
                this.AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                AccessGroupImage.Visibility= Visibility.Visible;
                this.accessGroupItemId = accessGroup.ItemId;
                permissionData.ScopeOwnerItemId = accessGroupItemId;
                permissionData.ScopeOwnerlabel = accessGroup.Name;
                _AccessGroup_Error.Visibility = Visibility.Collapsed;
                OnPermissionSelectionComplete();
            }
        }
    }

    /// <summary>
    /// Name and icon for a list row showing a project or team area; both are set only through the
    /// constructor.
    /// </summary>
    public class ListBox_ScopedListItem
    {
        private string name;

        private Uri icon;

        public ListBox_ScopedListItem(string displayName, string type)
        {
            Name = displayName;


            // The type is compared with the scope constants; any other type leaves Icon null.
            if (type.Equals(AccessPermissionData.PROJECT_AREA_SCOPE))
            {
                Icon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
            }
            else if (type.Equals(AccessPermissionData.TEAM_AREA_SCOPE))
            {
                Icon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            private set
            {
                icon = value;
            }

        }
    }
}
