/*
 * Holds a read access permission choice and a dialog that edits one through a permission page.
 * Both constructors set the titles, wire the page's complete and incomplete events to turn the
 * action button on and off, give the page the repository and the caller's AccessPermissionData,
 * and set IncludeChildren from whether the child-items check box is shown. The second constructor
 * differs only in its summary text, which names the item count when more than one item is
 * affected. After construction, the check box click handler keeps IncludeChildren in step with the
 * box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.usercontrols.readaccesspermission;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// One permission choice: a scope name, the item id and label of the scope owner, and whether
    /// child items are included.
    /// </summary>
    public class AccessPermissionData
    {
        /// <summary>
        /// Named scope strings for AccessScope.
        /// </summary>
        public static string PUBLIC_SCOPE = "public";
        public static string PRIVATE_SCOPE = "contributor";
        public static string PROJECT_AREA_SCOPE = "ProjectArea";
        public static string TEAM_AREA_SCOPE = "TeamArea";
        public static string ACCESS_GROUP_SCOPE = "AccessGroup";

        public string AccessScope { get; set; }
        public string ScopeOwnerItemId { get; set; }
        public string ScopeOwnerlabel { get; set; }
        public bool IncludeChildren { get; set; }       
    }
    /// <summary>
    /// Interaction logic for AccessPermissionSelectionDialog.xaml
    /// </summary>
    public partial class AccessPermissionSelectionDialog : RTCDialog
    {
        /// <summary>
        /// Kept so the dialog can be parented to the caller's window at the end of the constructor.
        /// </summary>
        DependencyObject parent;

        public AccessPermissionSelectionDialog(DependencyObject parent, ITeamRepository repository, AccessPermissionData data, bool showCheckBox)
        {
            InitializeComponent();
            
            this.Title = SCMUILibraryResources.AccessPermissionSelectionDialog_WindowTitle;
            _Top_StackPanel.PanelName = SCMUILibraryResources.AccessPermissionSelectionDialog_Title;
            // showCheckBox also picks the folder or file wording of the summary.
            _Top_StackPanel.PanelSummary = showCheckBox ? SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFolder : SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFile;

            // The button panel calls back into this dialog for its actions.
            _Button_Panel.SetActionHandler(this);
            _Permission_Page.PermissionSelectionComplete += new EventHandler<System.EventArgs>(_Permission_Page_PermissionSelectionComplete);
            _Permission_Page.PermissionSelectionInComplete += new EventHandler<System.EventArgs>(_Permission_Page_PermissionSelectionInComplete);

            _Permission_Page.Repository = repository;
            // The data must be set before the check box block below, which writes IncludeChildren
            // through _Permission_Page.PermissionData.
            _Permission_Page.PermissionData = data;

            this.parent = parent;

            // When the box is shown it starts checked with IncludeChildren true, so the screen and
            // the data agree. When it is hidden, IncludeChildren is forced to false whatever the
            // caller passed in.
            if (showCheckBox)
            {
                ChildItemsCheckBox.Visibility = Visibility.Visible;
                ChildItemsCheckBox.IsChecked = true;
                _Permission_Page.PermissionData.IncludeChildren = true;
            }
            else
            {
                ChildItemsCheckBox.Visibility = Visibility.Collapsed;
                _Permission_Page.PermissionData.IncludeChildren = false;
            }
                
            // Parenting is the last step, after the page and buttons are set up.
            WPFUtil.ParentToWin32Window(this.parent, this);
        }

      
        /// <summary>
        /// Same setup as the other constructor, but itemCounts selects the plural summary.
        /// </summary>
        public AccessPermissionSelectionDialog(DependencyObject parent, ITeamRepository repository, AccessPermissionData data, bool showCheckBox, int itemCounts)
        {
            InitializeComponent();

            this.Title = SCMUILibraryResources.AccessPermissionSelectionDialog_WindowTitle;
            _Top_StackPanel.PanelName = SCMUILibraryResources.AccessPermissionSelectionDialog_Title;


            // For example, itemCounts 3 with showCheckBox true formats the folder plural text with
            // 3. A count of 1, 0 or below uses the singular text.
            if (itemCounts > 1)
            {
                String PanelSummary = showCheckBox? String.Format(SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForFolderPlural, itemCounts) : String.Format(SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForFilePlural, itemCounts);
                _Top_StackPanel.PanelSummary = PanelSummary;
            }
            else
            {
                _Top_StackPanel.PanelSummary = showCheckBox? SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFolder : SCMUILibraryResources.AccessPermissionSelectionDialog_DescriptionForAFile;
            }
           

            _Button_Panel.SetActionHandler(this);
            _Permission_Page.PermissionSelectionComplete += new EventHandler<System.EventArgs>(_Permission_Page_PermissionSelectionComplete);
            _Permission_Page.PermissionSelectionInComplete += new EventHandler<System.EventArgs>(_Permission_Page_PermissionSelectionInComplete);

            _Permission_Page.Repository = repository;
            _Permission_Page.PermissionData = data;

            this.parent = parent;

            if (showCheckBox)
            {
                ChildItemsCheckBox.Visibility = Visibility.Visible;
                ChildItemsCheckBox.IsChecked = true;
                _Permission_Page.PermissionData.IncludeChildren = true;
            }
            else
            {
                ChildItemsCheckBox.Visibility = Visibility.Collapsed;
                _Permission_Page.PermissionData.IncludeChildren = false;
            }
            
            WPFUtil.ParentToWin32Window(this.parent, this);
        }

        void _Permission_Page_PermissionSelectionInComplete(object sender, EventArgs e)
        {
            // The action button stays off while the page reports an incomplete choice.
            _Button_Panel.EnableActionButton = false;
        }

        void _Permission_Page_PermissionSelectionComplete(object sender, EventArgs e)
        {
            _Button_Panel.EnableActionButton = true;
        }

        private void ChildItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true maps null to false.
            _Permission_Page.PermissionData.IncludeChildren = ChildItemsCheckBox.IsChecked == true ? true : false;           
        }

    }
}
