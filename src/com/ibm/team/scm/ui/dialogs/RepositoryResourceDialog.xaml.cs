/*
 * Lets the user pick a folder in a repository workspace. It builds the same file browser page as
 * the file selection dialog, but always roots it at the component level. The action button is
 * enabled only while a folder is selected. SelectedResource and SelectedPath read the browser's
 * current node, so a node must be selected when they are read.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for RepositoryResourceDialog.xaml
    /// </summary>
    public partial class RepositoryResourceDialog : RTCDialog
    {
        private readonly FileBrowserListViewPage repositoryTreeView;

        public RepositoryResourceDialog(DependencyObject parent, ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.ButtonPanel.SetActionHandler(this);
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
            this.repositoryTreeView = new FileBrowserListViewPage();
            // The root type is fixed at COMPONENT, whatever componentId is.
            ParmsRepositoryFileBrowser bind = new ParmsRepositoryFileBrowser(repository, workspaceId, componentId, RepositoryItemType.COMPONENT, monitor);
            this.repositoryTreeView.LoadResult(bind);
            this.ViewDockPanel.Children.Add(this.repositoryTreeView);
            this.repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
        }

        private void OnSelectionChanged_RepositoryTreeView(object sender, EventArgs e)
        {
            // Only folders qualify. Selecting a file, or clearing the selection, disables the
            // action button.
            if (this.repositoryTreeView.SelectedNode != null && this.repositoryTreeView.SelectedNode.ItemType == RepositoryItemType.FOLDER)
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
                // Dereferences SelectedNode directly, so read it only after a folder has been
                // chosen.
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
    }
}
