namespace com.ibm.team.scm.ui.dialogs {
    using com.ibm.team.repository.common;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.scm.ui.itemssources.filebrowser;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.foundation.ui.dialogs;
    using System.Windows;
    using System.Windows.Controls;
    using System;
    
    
    /// <summary>
    /// Interaction logic for ReparentFolderSelectionDialog.xaml
    /// </summary>
    public partial class ReparentFolderSelectionDialog : RTCDialog {
        
        /// <summary>
        /// The file browser is created in code and added to ViewDockPanel rather than declared in
        /// XAML.
        /// </summary>
        private readonly com.ibm.team.scm.ui.usercontrols.filebrowser.FileBrowserListViewPage repositoryTreeView;

        /// <summary>
        /// Creates a dialog to do reparenting within a single repository
        /// </summary>
        /// <param name="parent">parent object to enforce modality</param>
        /// <param name="repository">the repository that the workspace is in</param>
        /// <param name="workspaceId">the workspace to browse</param>
        /// <param name="componentId">the component id you want the browse to start at or null to browse the whole workspace</param>
        /// <param name="monitor">a progress monitor to report status to</param>
        public ReparentFolderSelectionDialog(DependencyObject parent, ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor) {
            this.InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.ButtonPanel.SetActionHandler(this);
            // OK starts disabled and is enabled only when a folder is selected.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
            // add repository tree view control
            repositoryTreeView = new com.ibm.team.scm.ui.usercontrols.filebrowser.FileBrowserListViewPage();
            RepositoryItemType type = RepositoryItemType.WORKSPACE;
            // A non-null componentId limits browsing to that component; null browses the whole
            // workspace.
            if ((componentId != null)) {
                type = RepositoryItemType.COMPONENT;
            }
            ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(repository, workspaceId, componentId, type, monitor);
            // The load starts before the selection handler is attached, so a selection made during
            // loading does not update the OK button.
            repositoryTreeView.LoadResult(parms);
            // Add tree view to the panel as the content
            this.ViewDockPanel.Children.Add(this.repositoryTreeView);
            // get notified to disable/enable the OK button
            repositoryTreeView.OnSelectionChanged_RepositoryTreeView += new EventHandler<EventArgs>(OnSelectionChanged_RepositoryTreeView);
        }
        
        private void OnSelectionChanged_RepositoryTreeView(object sender, System.EventArgs e) {
            // Only folder nodes can be chosen; files, components or no selection keep OK disabled.
            if (((this.repositoryTreeView.SelectedNode != null) 
                        && (this.repositoryTreeView.SelectedNode.ItemType == com.ibm.team.scm.ui.itemssources.filebrowser.RepositoryItemType.FOLDER))) {
                // enable OK button
                this.ButtonPanel.EnableActionButton = true;
            }
            else {
                this.ButtonPanel.EnableActionButton = false;
            }
        }
        
        /// <summary>
        /// Get the resource corresponding to the selected node
        /// </summary>
        public com.ibm.team.scm.Versionable SelectedResource {
            // Throws if nothing is selected; only read it after the dialog was accepted with OK,
            // which needs a folder selection.
            get {
                return repositoryTreeView.SelectedNode.ResourceHandle;
            }
        }

        /// <summary>
        /// Return the path to the selected node, this is repo resource in component relative path syntax
        /// </summary>
        public string SelectedPath {
            get {
                return repositoryTreeView.SelectedNode.Path;
            }
        }

        /// <summary>
        /// Return the component ID corresponding to the selected node's owning component
        /// </summary>
        public string ParentComponentId {
            get {
                return repositoryTreeView.SelectedNode.ComponentId;
            }
        }
    }
}
