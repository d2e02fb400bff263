namespace com.ibm.team.build.ui
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.data;
    using com.ibm.team.build.resources;

    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.operationrunner;

    using com.ibm.team.process.common;
    using com.ibm.team.process.client.internalimpl;

    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;

    using com.ibm.team.foundation.core.operationrunner;

    /// <summary>
    /// Interaction logic for BuildFolderSelectionControl.xaml
    /// </summary>
    public partial class BuildFolderSelectionControl : RTCWindow
    {
        /// <summary>
        /// Selected folder item. Contains a reference to the BuildFolderWrapper
        /// Set to null if a build folder was not selected.
        /// </summary>
        public BuildTreeViewItem SelectedFolderItem { get { return _selectedFolderItem; } }

        /// <summary>
        /// Implementation of the build tree data provider
        /// </summary>
        private BuildTreeViewDataProvider _buildTreeViewDataProvider = null;

        /// <summary>
        /// Pending children computer. This is to be use to detect that the build TreeView has been expanded.
        /// </summary>
        private PendingChildrenComputer _pendingChildrenComputer = null;

        /// <summary>
        /// Existing selection (build folder or build defintion)
        /// </summary>
        private readonly BuildTreeViewItem _existingSelection;

        /// <summary>
        /// Selected folder item
        /// </summary>
        BuildTreeViewItem _selectedFolderItem = null;

        /// <summary>
        /// Parameterless constructor for the XAML designer; it passes nulls for the repository,
        /// project area and selection.
        /// </summary>
        private BuildFolderSelectionControl() : this(null, null, null)
        {
        }

        public BuildFolderSelectionControl(string repositoryUrl, string projectAreaUuid, BuildTreeViewItem existingSelection)
        {
            this.InitializeComponent();
            this._existingSelection = existingSelection;
            this.GetProjectAreaDetails(repositoryUrl, projectAreaUuid);
            SetTitle();
        }

        private void SetTitle()
        {
            if (_existingSelection == null)
            {
                Title = BuildUIResources.MoveBuildArtifact;
                return;
            }
            switch (_existingSelection.Type)
            {
                case BuildTreeItemType.BUILD_DEFINITION:
                    Title = BuildUIResources.MoveBuildDefinition;
                    break;
                case BuildTreeItemType.BUILD_FOLDER:
                    Title = BuildUIResources.MoveBuildFolder;
                    break;
                default:
                    Title = BuildUIResources.MoveBuildArtifact;
                    break;
            }
        }

        /// <summary>
        /// Get the current project area associated with the input repositoryUrl and project uuid
        /// </summary>
        /// <param name="repositoryUrl">The repository that holds the project area</param>
        /// <param name="projectAreaUuid">The project uuid for which we want to get the build definitions and folders</param>
        private void GetProjectAreaDetails(string repositoryUrl, string projectAreaUuid)
        {
            // The tree stays disabled until the project area arrives on the background operation.
            TreeViewBuildFolderSelector.IsEnabled = false;
            OperationRunner<object, ProjectAreaWorkingCopy> operationContext = new OperationRunner<object, ProjectAreaWorkingCopy>(new VsStatusbarProgressViewer(this, BuildUIResourceUtil.FetchingBuildData));
            // Non-blocking, so the dialog stays responsive while the project area loads; cancel is
            // turned off, so the callback runs with either a result or an exception.
            operationContext.IsBlocking = false;
            operationContext.CanCancel = false;
            operationContext.Run(
                (obj, monitor) =>
                    {
                        try
                        {
                            // 100 units in total: 10 after the repository lookup, 90 handed to the
                            // project area fetch.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingProjectAreaDetails, 100);
                            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                            monitor.Worked(10);
                            return ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, projectAreaUuid, new SubProgressMonitor(monitor, 90));
                        }
                        finally
                        {
                            // Done runs even when the lookup throws, so the status bar progress
                            // always ends.
                            monitor.Done();
                        }
                    }, new object(), PostGetProjectAreaDetails);
        }

        /// <summary>
        /// Completion callback of the operation runner; it builds the folder tree from the loaded
        /// project area.
        /// </summary>
        private void PostGetProjectAreaDetails(object inparms, ProjectAreaWorkingCopy projectAreaWorkingCopy, bool isCancelled, Exception exp)
        {
            if (exp != null)
            {
                ExceptionHandler.HandleException(BuildUIResourceUtil.FetchingBuildData, BuildUIResources.ErrorFetchingProjectAreaDetails, exp);
                // With no project area there is no tree to show, so the dialog closes after
                // reporting the error.
                Close();
                return;
            }

            // Only a folder being moved gives a filter; when moving a build definition, every
            // folder is offered.
            BuildFolderWrapper buildFolderWrapper = _existingSelection != null && _existingSelection.Type == BuildTreeItemType.BUILD_FOLDER
                ? _existingSelection.Handle as BuildFolderWrapper
                : null;
            // The predicate matches the folder being moved (by its item id), which the provider
            // then leaves out, so a folder is not offered as its own target.
            _buildTreeViewDataProvider = new BuildTreeViewDataProvider(projectAreaWorkingCopy,
                new BuildTreeViewDataProviderParms(false, buildFolderWrapper != null?new System.Predicate<BuildFolderWrapper>(wrapper => buildFolderWrapper.Equals(wrapper)): null));
            _pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            // Expand events from any tree node bubble up to the window, where the computer loads
            // pending children on demand.
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this._pendingChildrenComputer.OnNodeExpanded));

            BuildTreeViewItem rootItem = _buildTreeViewDataProvider.GetRootItem(BuildUIResources.BuildDefinitions, BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER);
            // The tree's ItemsSource binds to the DataContext, so a one-item list makes the root
            // the single top node.
            TreeViewBuildFolderSelector.DataContext = new List<TreeItem> {rootItem};

            this.TreeViewBuildFolderSelector.IsEnabled = true;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            BuildTreeViewItem selectedBuildTreeViewItem = TreeViewBuildFolderSelector.SelectedItem as BuildTreeViewItem;
            // Reset first so a build definition or other non-folder selection leaves
            // SelectedFolderItem null, even though the dialog result is still true.
            _selectedFolderItem = null;
            if (selectedBuildTreeViewItem != null)
            {
                switch (selectedBuildTreeViewItem.Type)
                {
                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    case BuildTreeItemType.BUILD_FOLDER:
                        _selectedFolderItem = selectedBuildTreeViewItem;
                        break;
                }
            }
            DialogResult = true;
        }

        private void TreeViewBuildFolderSelector_OnSelected(object sender, RoutedEventArgs e)
        {
            // Enabled on any selection; OkButton_OnClick decides whether the selection is a usable
            // folder.
            OkButton.IsEnabled = true;
        }
    }
}
