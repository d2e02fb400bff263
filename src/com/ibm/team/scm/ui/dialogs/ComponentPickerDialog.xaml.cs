/*
 * Shows a tree of the components in one workspace, leaving out the component whose id the caller
 * passed, and records the component the user selects. The constructor builds a root item with a
 * placeholder child, binds it as the data context and has the pending-children computer fill it.
 * That computer calls PopulateInBackground with a progress monitor and also handles expand events
 * from every tree node. PopulateInBackground finds the repository by URL and returns an empty list
 * unless it is logged in. Selecting a tree item stores its handle as the selection and enables the
 * action button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.dialogs;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for ComponentPickerDialog.xaml
    /// </summary>
    public partial class ComponentPickerDialog : RTCDialog
    {
        private PendingChildrenComputer pendingChildrenComputer;
        private Uri componentImage;
        private string repositoryUrl;
        private string workspaceId;
        private string componentId;
        private const string ROOT_NODE = "Root";

        /// <summary>
        /// Constructor
        /// </summary>
        public ComponentPickerDialog(string repositoryUrl, string workspaceId, string componentId)
        {
            // Resolved once and shared by every component item that PopulateInBackground creates.
            componentImage = SCMImageCollection.GetImageUri("compont_unld_obj.gif");
            this.InitializeComponent();
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.componentId = componentId;
            this.pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            this.pendingChildrenComputer.ChildrenProviders += PopulateInBackground;
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));
            // The root has no image, parent or handle. The placeholder child stands for children
            // that have not been fetched yet.
            TreeItem treeRoot = new TreeItem(ROOT_NODE, null, null, null);
            treeRoot.Add(new UnresolvedChildrenPlaceholderItem(treeRoot));
            DataContext = treeRoot;
            // Starts the first fetch for the root at once rather than waiting for an expand event.
            this.pendingChildrenComputer.StartPendingChildrenComputation(treeRoot);
            this.ButtonPanel.SetActionHandler(this);
        }

        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
            try
            {
                TeamRepositoryClient trc = TeamRepositoryClient.DefaultInstance;
                ITeamRepository repo = trc.GetTeamRepository(this.repositoryUrl);
                // A missing or logged-out repository gives an empty list, so the tree shows no
                // components. The finally block still calls Done on this early return.
                if (repo == null || repo.State != TeamRepositoryState.LOGGED_IN)
                {
                    return result;
                }
                monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);
                ScmClient client = ScmClient.DefaultInstance;
                // The single fetch uses all 10 units of work through a sub-monitor.
                Component[] components = client.GetComponentsByWorkspace(repo, this.workspaceId,
                    new SubProgressMonitor(monitor, 10));
                foreach (Component x in components)
                {
                    // Leaves out the component passed to the constructor, so it cannot be picked.
                    if (x.ItemId != this.componentId)
                    {
                        TreeItem nti = new TreeItem(x.Name, this.componentImage, parent, x);
                        result.Add(nti);
                    }
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void TreeView_Selected(object sender, RoutedEventArgs e)
        {
            TreeView tv = sender as TreeView;
            TreeItem ti = tv.SelectedItem as TreeItem;
            // The selection is the item's handle when that handle is a Component, and null
            // otherwise.
            this.selection = ti.Handle as Component;
            ButtonPanel.EnableActionButton = true;
        }

        private Component selection;
        /// <summary>
        /// Null until TreeView_Selected has run.
        /// </summary>
        public Component Selection
        {
            get
            {
                return this.selection;
            }
        }
    }
}
