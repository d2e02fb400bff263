/*
 * Lets the user pick one file in a repository workspace, or in one component of it when a
 * component id is given. The constructor builds a file browser page, loads it with the repository,
 * the ids and the progress monitor, docks it in the dialog and listens for its selection changes.
 * The action button is enabled only while a file is selected. The three properties read the
 * browser's current node, so a node must be selected when they are read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls.Primitives;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for RepositoryFileSelectionDialog.xaml
    /// </summary>
    public partial class RepositoryFileSelectionDialog : RTCDialog
    {
        private readonly FileBrowserListViewPage repositoryTreeView;

        public RepositoryFileSelectionDialog(DependencyObject parent, ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor )
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.ButtonPanel.SetActionHandler(this);
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
            this.repositoryTreeView = new FileBrowserListViewPage();
            // The browse root is the workspace unless a component id is given. For example, a null
            // componentId browses the whole workspace.
            itemssources.filebrowser.RepositoryItemType parentType = itemssources.filebrowser.RepositoryItemType.WORKSPACE;
            if (componentId != null )
            {
                parentType = itemssources.filebrowser.RepositoryItemType.COMPONENT;
            }
            itemssources.filebrowser.ParmsRepositoryFileBrowser bind = new itemssources.filebrowser.ParmsRepositoryFileBrowser(
                repository, workspaceId, componentId, parentType, monitor );
            // The page is loaded before it is docked and before the selection handler is attached.
            this.repositoryTreeView.LoadResult(bind);
            this.ViewDockPanel.Children.Add(this.repositoryTreeView);
            this.repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
        }

        private void OnSelectionChanged_RepositoryTreeView(object sender, EventArgs e)
        {
            // A folder, a component or any other node type leaves the action button off, so OK can
            // only confirm a file.
            if (this.repositoryTreeView.SelectedNode != null && this.repositoryTreeView.SelectedNode.ItemType == itemssources.filebrowser.RepositoryItemType.FILE)
            {
                this.ButtonPanel.EnableActionButton = true;
            }
            else
            {
                this.ButtonPanel.EnableActionButton = false;
            }
        }

        public Versionable SelectedResource
        {
            get
            {
                // Precondition: a node must be selected, because SelectedNode is dereferenced
                // directly.
                return this.repositoryTreeView.SelectedNode.ResourceHandle;
            }
        }
        public string SelectedPath
        {
            get
            {
                return this.repositoryTreeView.SelectedNode.Path;
            }
        }

        /// <summary>
        /// Gets the component that contains the selected folder.
        /// </summary>
        public string ParentComponentId
        {
            // Like the other two properties, this reads the current node and not the constructor's
            // componentId.
            get
            {
                return this.repositoryTreeView.SelectedNode.ComponentId;
            }
        }
    }

}
