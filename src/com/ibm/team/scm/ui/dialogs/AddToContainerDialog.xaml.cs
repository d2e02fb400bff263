/*
 * Fills a folder-picker tree with the owner nodes for the first selected handle and returns the
 * destination the user picked. Each root is a copy of an owner node, relabelled in two cases and
 * given only a placeholder child, so its real children are fetched when it is expanded. The tree's
 * Expanded events go to a PendingChildrenComputer, which calls ComputeChildrenForPendingNodes to
 * get containers from ContainerDataProvider. getDestinationFolder is read once a folder has been
 * picked.
 */
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System;
using com.ibm.team.process.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for AddToContainerDialog.xaml
    /// </summary>
    public partial class AddToContainerDialog : RTCDialog
    {
      List<object> selectedHandles;
      PendingChildrenComputer pendingChildrenComputer;
      
        public AddToContainerDialog(List<object> selectedHandles, Boolean isMoveOperation = false)
        {
            InitializeComponent();
            this.selectedHandles = new List<object>(selectedHandles.Count){selectedHandles};
            this.addToFolderDialog.ButtonPanel.SetActionHandler(this);

            // Lazy loading support.
            this.pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            this.pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
            this.addToFolderDialog.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));

            // Only the first handle decides the owner nodes, so the list passed in must not be
            // empty.
            List<ScmTreeItem> itemList = ContainerDataProvider.DefaultInstance.getOwnerNodes(selectedHandles[0], isMoveOperation);

            foreach(ScmTreeItem item in itemList)
            {
                ScmTreeItem newItem = new ScmTreeItem(item.Name, item.Type, item.Parent, item.Handle);
                // The placeholder streams node is shown with its parent project area's display
                // name and icon, so its Parent handle must be a ProjectAreaWorkingCopy.
                if (item.Type == ScmTreeItemType.STREAMS && item.Handle == ScmTreeItem.StreamsDummyHandle)
                {
                    newItem.Name = (item.Parent.Handle as ProjectAreaWorkingCopy).DisplayName;
                    newItem.Icon = item.Parent.Icon;
                }
                else if (item.Type == ScmTreeItemType.WORKSPACE_GROUP && item.Handle is ITeamRepository)
                {
                    ITeamRepository repo = item.Handle as ITeamRepository;
                    newItem.Name = string.Format(SCMUILibraryResources.MY_SOURCE_CONTROL_AND_REPO, repo.ConnectionInfo.Name);
                    newItem.Icon = SCMImageCollection.GetImageUri("Folder_my_source_control_domain.gif");
                }

                // Dropping the copied children and adding one placeholder keeps every root
                // expandable while its containers stay unfetched until the first expand.
                newItem.Clear();
                newItem.Add(new UnresolvedChildrenPlaceholderItem(newItem));

                this.addToFolderDialog.RootItems.Add(newItem);
            }
        }

        /// <summary>
        /// Runs for a node being expanded; a parent that is not an ScmTreeItem is passed on as
        /// null.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            return ContainerDataProvider.DefaultInstance.getContainers(parent as ScmTreeItem, monitor);
        }

        public TreeItem getDestinationFolder()
        {
            // A single match from the lookup replaces the picked node; zero or several matches
            // return the picked node unchanged.
            List<ScmTreeItem> nodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(this.addToFolderDialog.DestinationFolder as ScmTreeItem);
            if (nodes.Count == 1) {
                return nodes[0];
            } else {
                return this.addToFolderDialog.DestinationFolder;
            }
        }
    }
}
