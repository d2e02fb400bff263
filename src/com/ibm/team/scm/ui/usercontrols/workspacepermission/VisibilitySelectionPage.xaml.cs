/*
 * Drives a page where the user picks who can see a component, stream, workspace or query: public,
 * private, scoped to a project or team area, or deferred to an access group. A caller assigns a
 * VisibilityData through PermissionData, and its setter fills the list of process areas, checks
 * the radio button matching the stored visibility and sets the button labels. Each radio handler,
 * list selection and access group dialog then writes the user's choice back into that same
 * VisibilityData. It also raises PermissionSelectionComplete or PermissionSelectionIncomplete, so
 * the host can tell whether the choice is usable. The handlers dereference PermissionData, so it
 * must be set before the user interacts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.common.util;
using com.ibm.team.scm.ui.usercontrols.accessgrouppicker;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.workspacepermission
{
    /// <summary>
    /// Interaction logic for VisibilitySelectionPage.xaml
    /// </summary>
    public partial class VisibilitySelectionPage : UserControl
    {

        public enum ItemType { Component, Stream, Workspace, Query };
        /// <summary>
        /// Stays at its default value, Component, when the parameterless constructor is used, until
        /// setItemType is called.
        /// </summary>
        private ItemType currentItemType;

        /// <summary>
        /// These remember the last access group loaded or chosen. Switching to another option and
        /// back to the access group option then restores it into PermissionData.
        /// </summary>
        private String accessGroupItemId;
        private String accessGroupName;

        /// <summary>
        /// The object is edited in place; every handler writes its choice straight into it.
        /// </summary>
        private VisibilityData permissionData;

        /// <summary>
        /// Complete means PermissionData now holds a usable choice. Incomplete means a required
        /// project area or access group is missing.
        /// </summary>
        public event EventHandler<EventArgs> PermissionSelectionIncomplete;
        public event EventHandler<EventArgs> PermissionSelectionComplete;

        /// <summary>
        /// Rows of the scoped list, built from PermissionData.ProcessAreasInScope and used as the
        /// list box's items source.
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_ProjectAreaDetailItem> ProjectAreaDetailItems =
            new WorkerThreadObservableCollection<ListBox_ProjectAreaDetailItem>();

        public VisibilitySelectionPage()
        {
            InitializeComponent();

            // The project area list and the browse button start disabled. The PermissionData
            // setter or the radio handlers enable whichever one applies.
            this._ListBox_Project_Areas.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            updateText();
        }
       
        public VisibilitySelectionPage(ItemType itemType, String publicText, String privateText, 
            String scopedText, String accessGroupText)
        {
            this.currentItemType = itemType;
            InitializeComponent();

            this._ListBox_Project_Areas.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            // updateText runs first, so the texts passed in replace the per-type defaults. Any
            // later setItemType call or PermissionData assignment runs updateText again and
            // overwrites them.
            updateText();
            this.publicButtonText.Text = publicText;
            this.privateButtonText.Text = privateText;
            this.scopedButtonText.Text = scopedText;
            this.accessGroupButtonText.Text = accessGroupText;
        }

        public void setItemType(ItemType itemType)
        {
            this.currentItemType = itemType;
            updateText();
        }

        private void updateText()
        {
            // For components and streams the scoped label also depends on whether the owner is a
            // team area. This must therefore run again whenever permissionData changes.
            switch (this.currentItemType)
            {
                case ItemType.Component:
                    this.publicButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PublicTextForComponent;
                    this.privateButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForComponent;

                    if(permissionData != null && FilesystemClient.TEAM_AREA.Equals(permissionData.OwnerType))
                    {
                        this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForComponentWithTeamAreaOwner;
                    }
                    else
                    {
                        this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForComponent;
                    }
                    this.accessGroupButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForComponent;
                    break;

                case ItemType.Stream:
                    // The Stream case uses the workspace public and private texts.
                    this.publicButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PublicTextForWorkspace;
                    this.privateButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForWorkspace;

                    if(permissionData != null && FilesystemClient.TEAM_AREA.Equals(permissionData.OwnerType))
                    {
                        this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForStreamWithTeamAreaOwner;
                    }
                    else
                    {
                        this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForStream;
                    }
                   
                    this.accessGroupButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForStream;
                    break;

                case ItemType.Workspace:
                    this.publicButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PublicTextForWorkspace;
                    this.privateButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForWorkspace;
                    this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForWorkspace;
                    this.accessGroupButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForWorkspace;
                    break;
                  
                case ItemType.Query:
                    this.publicButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PublicTextForQuery;
                    this.privateButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_PrivateTextForQuery;
                    this.scopedButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_ScopedTextForQuery;
                    this.accessGroupButtonText.Text = SCMUILibraryResources.VisibilitySelectionPage_AccessGroupTextForQuery;
                    break;
              
            }
        }

        public VisibilityData PermissionData
        {
            get { return this.permissionData; }
            set
            {
                // The value must not be null, because it is dereferenced straight away.
                this.permissionData = value;

                // handles older component visibility data where owner type was null
                if (String.IsNullOrEmpty(this.permissionData.OwnerType) && !String.IsNullOrEmpty(this.permissionData.Visibility)) 
                {
                    // Ownerless data counts as contributor-owned only for these three
                    // visibilities. With any other visibility the owner type stays empty, and the
                    // page treats it as not contributor-owned, hiding the public and private
                    // options.
                    if (this.permissionData.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) ||
                        this.permissionData.Visibility.Equals(VisibilityData.PUBLIC_SCOPE) ||
                        this.permissionData.Visibility.Equals(VisibilityData.PRIVATE_SCOPE))
                    {
                        this.permissionData.OwnerType = FilesystemClient.CONTRIBUTOR;
                    }                    
                }

                // Runs before the radio buttons are set, so the list already has its rows and
                // selection when the scoped option is checked.
                UpdateVisibleAreas();

                // Maps the stored visibility to one radio button. All three scoped visibilities
                // select the scoped option and enable the list; an unrecognised value checks
                // nothing.
                if (this.permissionData.Visibility != null)
                {
                    if (this.permissionData.Visibility.Equals(VisibilityData.PUBLIC_SCOPE))
                    {
                        this._Public_Button.IsChecked = true;
                    }
                    else if (this.permissionData.Visibility.Equals(VisibilityData.PRIVATE_SCOPE))
                    {
                        this._Private_Button.IsChecked = true;
                    }
                    else if (this.permissionData.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE)
                        || this.permissionData.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE)
                        || this.permissionData.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                    {
                        this._Scoped_Button.IsChecked = true;
                        this._ListBox_Project_Areas.IsEnabled = true;
                    }
                    else if (this.permissionData.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        // The group id and name are kept in fields as well as displayed, so
                        // OnAccessGroupChecked can restore them later.
                        accessGroupItemId = permissionData.DefersToItemId;
                        accessGroupName = permissionData.DefersToName;
                        AccessGroupDisplayLabel.Text = permissionData.DefersToName;
                        this._AccessGroup_Button.IsChecked = true;
                        this._AccessGroupBrowseButton.IsEnabled = true;
                        AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                    }
                }
                else
                {
                    // With no stored visibility, a contributor-owned item defaults to public and
                    // any other owner defaults to the scoped option.
                    if (FilesystemClient.CONTRIBUTOR.Equals(this.permissionData.OwnerType))
                    {
                       
                        this._Public_Button.IsChecked = true;       
                    }
                    else
                    {
                        this._Scoped_Button.IsChecked = true;
                        this._ListBox_Project_Areas.IsEnabled = true;
                    }
                }
                // Makes this VisibilityData the source for any data bindings on the page.
                this.DataContext = PermissionData;

                // Runs last because the scoped label for components and streams depends on the
                // owner type, which may have been filled in above.
                updateText();
            }
        }

        /// <summary>
        /// Called only from the PermissionData setter, after the owner type has been normalised.
        /// </summary>
        private void UpdateVisibleAreas()
        {
            // Any owner type other than contributor, including an empty one, hides the public and
            // private grid.
            if(!FilesystemClient.CONTRIBUTOR.Equals(this.permissionData.OwnerType))
            {
                //only a contributor can have a mix of project areas
                this.PublicPrivate_Grid.Visibility = Visibility.Hidden;   
                
            }

            FillInProjectAreas();

        }

        private void FillInProjectAreas()
        {
            // Rows are appended to ProjectAreaDetailItems rather than replacing what it already
            // holds.
            if (this.permissionData.ProcessAreasInScope.Count > 0)
            {
                foreach (VisibilityProcessArea pa in this.permissionData.ProcessAreasInScope)
                {
                    ProjectAreaDetailItems.Add(new ListBox_ProjectAreaDetailItem(pa));
                }                
            }
            
            this._ListBox_Project_Areas.ItemsSource = this.ProjectAreaDetailItems;

            if (this.permissionData.ProcessAreasInScope.Count > 0)
            {
                // Clears any selection first. If no row qualifies, the list is left with nothing
                // selected.
                this._ListBox_Project_Areas.SelectedIndex = -1;

                //determine which part of the list to highlight
                int selectedIndex = 0;
                // Rows are tested in order, and the first row that passes any test wins. A row
                // passes if its item id equals DefersToItemId, if it is the first project area
                // under a process-area-owned or access group visibility, or if it is the first
                // team area under a team-area-owned visibility. For example, with rows [project P,
                // team B, team C], team-area-owned visibility and DefersToItemId equal to C's id,
                // row B passes the team test before C is reached, so index 1 is selected.
                foreach (ListBox_ProjectAreaDetailItem listItem in ProjectAreaDetailItems)
                {
                    if (listItem.Handle.ItemId.Equals(this.permissionData.DefersToItemId))
                    {
                        this._ListBox_Project_Areas.SelectedIndex = selectedIndex;
                        break;
                    }
                    else
                    {
                        // && binds tighter than ||, so this reads as (project area and
                        // process-area-owned) or (team area and team-area-owned).
                        if (listItem.Handle.IsProjectArea && VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE.Equals(this.permissionData.Visibility) ||
                            !listItem.Handle.IsProjectArea && VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE.Equals(this.permissionData.Visibility))
                        {
                            this._ListBox_Project_Areas.SelectedIndex = selectedIndex;
                            break;
                        }
                        else
                        {
                            if(listItem.Handle.IsProjectArea && VisibilityData.ACCESS_GROUP_SCOPE.Equals(this.permissionData.Visibility)) 
                            {
                                this._ListBox_Project_Areas.SelectedIndex = selectedIndex;
                                break;
                            }
                        }
                    }
                    selectedIndex++;
                }
            }
        }

        /// <summary>
        /// Public clears any deferred-to item, hides the list and both errors, and always
        /// completes. The remembered access group fields are kept for a later switch back.
        /// </summary>
        private void OnPublicChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = Visibility.Hidden;
            this._AccessGroup_Error.Visibility = Visibility.Hidden;
            this._ListBox_Project_Areas.Visibility = Visibility.Hidden;
            PermissionData.Visibility = VisibilityData.PUBLIC_SCOPE;
            PermissionData.DefersToItemId = null;
            PermissionData.DefersToName = null;
            this._ListBox_Project_Areas.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }

        /// <summary>
        /// Behaves like OnPublicChecked except for the visibility value written.
        /// </summary>
        private void OnPrivateChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = Visibility.Hidden;
            this._AccessGroup_Error.Visibility = Visibility.Hidden;
            this._ListBox_Project_Areas.Visibility = Visibility.Hidden;
            PermissionData.Visibility = VisibilityData.PRIVATE_SCOPE;
            PermissionData.DefersToItemId = null;
            PermissionData.DefersToName = null;
            this._ListBox_Project_Areas.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = false;
            OnPermissionSelectionComplete();
        }

        /// <summary>
        /// Scoped completes only when a row is selected. The visibility written depends on the
        /// owner type and on the kind of area selected, following the same rules as
        /// _ListBox_Project_Areas_SelectionChanged.
        /// </summary>
        private void OnScopedChecked(object sender, RoutedEventArgs e)
        {
            this._AccessGroup_Error.Visibility = Visibility.Hidden;
            this._ListBox_Project_Areas.Visibility = Visibility.Visible;
            this._ListBox_Project_Areas.IsEnabled = true;
            this._AccessGroupBrowseButton.IsEnabled = false;
                     

            ListBox_ProjectAreaDetailItem selectedProjectArea = null;

            // An empty list means no project areas are available at all. The choice stays
            // incomplete and PermissionData is left as it was.
            if (ProjectAreaDetailItems.Count <= 0)
            {
                this._ScopedGroup_Error.Visibility = Visibility.Visible;
                this._ScopedGroup_Error.ErrorText = SCMUILibraryResources.NO_CONNECTED_PROJECT_AREAS;
                OnPermissionSelectionIncomplete();
                return;
            }

            if (this._ListBox_Project_Areas.SelectedIndex != -1)
            {
                
                selectedProjectArea =
                    _ListBox_Project_Areas.SelectedItem as ListBox_ProjectAreaDetailItem;
            }
           
            if (selectedProjectArea != null)
            {

                // A contributor owner defers to the selected area itself. For any other owner the
                // deferred-to item is cleared, and only the kind of area selected decides the
                // visibility.
                if (FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
                {
                    PermissionData.Visibility = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
                    PermissionData.DefersToItemId = selectedProjectArea.Handle.ItemId;
                    PermissionData.DefersToName = selectedProjectArea.Handle.Name;

                } else
                {
                    PermissionData.DefersToItemId = null;
                    PermissionData.DefersToName = null;

                    //must be an team area or project area owner
                    if (selectedProjectArea.Handle.IsProjectArea)
                    {                        
                        PermissionData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                    }
                    else
                    {
                        PermissionData.Visibility = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                    }
                }

                this._ScopedGroup_Error.Visibility = Visibility.Hidden;
                OnPermissionSelectionComplete();
            }
            else
            {
                // Clearing Visibility marks the stored choice as unusable until a row is picked.
                PermissionData.Visibility = null;
                this._ScopedGroup_Error.Visibility = Visibility.Visible;
                this._ScopedGroup_Error.ErrorText = SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR;
                OnPermissionSelectionIncomplete();
            }
        }


        /// <summary>
        /// Writes the remembered access group back into PermissionData; it is null until one has
        /// been loaded or browsed. Without an id the choice is incomplete and the group icon is
        /// hidden.
        /// </summary>
        private void OnAccessGroupChecked(object sender, RoutedEventArgs e)
        {
            this._ScopedGroup_Error.Visibility = Visibility.Hidden;
            this._ListBox_Project_Areas.Visibility = Visibility.Hidden;
            PermissionData.Visibility = VisibilityData.ACCESS_GROUP_SCOPE;
            PermissionData.DefersToItemId = accessGroupItemId;
            PermissionData.DefersToName = accessGroupName;
            this._ListBox_Project_Areas.IsEnabled = false;
            this._AccessGroupBrowseButton.IsEnabled = true;

            if (PermissionData.DefersToItemId == null)
            {
                this._AccessGroup_Error.Visibility = Visibility.Visible;
                this._AccessGroup_Error.ErrorText = String.Format(SCMUILibraryResources.NO_ACCESS_GROUP_SELECTED);
                this.AccessGroupImage.Visibility = Visibility.Hidden;
                OnPermissionSelectionIncomplete();
            }
            else
            {
                this._AccessGroup_Error.Visibility = Visibility.Hidden;
                this.AccessGroupImage.Visibility = Visibility.Visible;
                OnPermissionSelectionComplete();
            }
        }

        /// <summary>
        /// Both raisers pass the page as sender with empty arguments. With no subscribers, nothing
        /// happens.
        /// </summary>
        public void OnPermissionSelectionIncomplete()
        {
            if (PermissionSelectionIncomplete != null)
            {
                PermissionSelectionIncomplete(this, new EventArgs());
            }
        }

        public void OnPermissionSelectionComplete()
        {
            if (PermissionSelectionComplete != null)
            {
                PermissionSelectionComplete(this, new EventArgs());
            }
        }

        private void _ListBox_Project_Areas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes while the list is disabled are ignored. This keeps the selection
            // FillInProjectAreas makes during loading from rewriting PermissionData unless the
            // list was already enabled.
            if (this._ListBox_Project_Areas.IsEnabled)
            {
                ListBox_ProjectAreaDetailItem selectedProjectArea =
                    _ListBox_Project_Areas.SelectedItem as ListBox_ProjectAreaDetailItem;

                if (selectedProjectArea != null)
                {

                    if (FilesystemClient.CONTRIBUTOR.Equals(permissionData.OwnerType))
                    {
                        PermissionData.Visibility = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
                        PermissionData.DefersToItemId = selectedProjectArea.Handle.ItemId;
                        PermissionData.DefersToName = selectedProjectArea.Handle.Name;

                    }
                    else
                    {
                        PermissionData.DefersToItemId = null;
                        PermissionData.DefersToName = null;

                        //must be an owner
                        if (selectedProjectArea.Handle.IsProjectArea)
                        {
                            PermissionData.Visibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                        } else
                        {
                            PermissionData.Visibility = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                        }
                    }

                    this._ScopedGroup_Error.Visibility = Visibility.Hidden;
                    OnPermissionSelectionComplete();
                }
                else
                {
                    // A cleared selection nulls Visibility and reports the choice as incomplete.
                    PermissionData.Visibility = null;
                    this._ScopedGroup_Error.Visibility = Visibility.Visible;
                    this._ScopedGroup_Error.ErrorText = SCMUILibraryResources.SELECT_PROJECT_AREA_SCOPE_ERROR;
                    OnPermissionSelectionIncomplete();
                }
            }
        }

        private void OnClickAccessGroupBrowseButton(object sender, RoutedEventArgs e)
        {
            // The dialog searches the repository taken from PermissionData.
            AccessGroupPickerDataContext pickerContext =
                new AccessGroupPickerDataContext(PermissionData.Repository);

            AccessGroupSelectionDialog accessGroupSelectionDialog = new AccessGroupSelectionDialog(this, pickerContext);

            WPFUtil.ShowModalDialog(accessGroupSelectionDialog);
            // A null DialogResult counts as cancelled, and a cancelled dialog changes nothing and
            // raises no event.
            bool result = accessGroupSelectionDialog.DialogResult ?? default(bool);

            if (result)
            {
                BasicAccessGroupDetails selectedAccessGroup = accessGroupSelectionDialog.GetSelectedAccessGroup();

                // A confirmed dialog with no group selected keeps the previous group, if there was
                // one.
                if (selectedAccessGroup != null)
                {
                    AccessGroupDisplayLabel.Text = selectedAccessGroup.Name;
                    AccessGroupImage.Source = SCMImageCollection.GetImageSource("access-group_obj.gif");
                    AccessGroupImage.Visibility = Visibility.Visible;

                    accessGroupItemId = selectedAccessGroup.ItemId;
                    accessGroupName = selectedAccessGroup.Name;
                    PermissionData.DefersToItemId = selectedAccessGroup.ItemId;
                    PermissionData.DefersToName = selectedAccessGroup.Name;
                    this._AccessGroup_Error.Visibility = Visibility.Hidden;
                }

                // Completion depends on whether any group is now set, whether it was just chosen
                // or kept from before.
                if (PermissionData.DefersToItemId != null)
                {
                    OnPermissionSelectionComplete();
                }
                else
                {
                    OnPermissionSelectionIncomplete();
                }
            }
        }
    }
}
