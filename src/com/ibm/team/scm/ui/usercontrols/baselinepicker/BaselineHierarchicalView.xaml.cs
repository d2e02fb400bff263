/*
 * Shows a baseline and its nested sub-baselines as an expandable tree. FetchBaselineHierarchy
 * shows the progress bar and passes the repository URL and baseline id to an OperationRunner,
 * which runs WorkerRun to fetch a BaselineDTO and then hands the result to WorkerCompleted. On
 * success, ShowBaselineHierarchy builds a working copy, turns it recursively into ScmTreeItem
 * nodes and appends the root to the shared collection bound to the tree view. Fetching never
 * clears the collection, so ClearResultSection must be called first if only one root should be
 * shown.
 */
namespace com.ibm.team.scm.ui.usercontrols.baselinepicker {

	public partial class BaselineHierarchicalView {
		private class BaselineHierarchyInput {
			public string RepositoryUrl { get; set; }

			public string BaselineId { get; set; }
		}

		/// <summary>
		/// The Unicode left-to-right mark, inserted as argument {3} before the parenthesised id and
		/// name.
		/// </summary>
		private const char LRM = (char)0x200E;
		/// <summary>
		/// Arguments are component name, id, baseline name and the mark, so component "Core", id 3
		/// and name "BL" give "Core (3: BL)" with the mark just before the parenthesis.
		/// </summary>
		private const string BASELINE_NAME_FORMAT = "{0} {3}({1}: {2})";

		/// <summary>
		/// Root list of the tree; every fetch appends one root node here.
		/// </summary>
		private readonly com.ibm.team.foundation.ui.WorkerThreadObservableCollection<com.ibm.team.foundation.ui.TreeItem> collection = new com.ibm.team.foundation.ui.WorkerThreadObservableCollection<com.ibm.team.foundation.ui.TreeItem>();

		public BaselineHierarchicalView() {
			this.InitializeComponent();
			treeview_baselineTree.ItemsSource = collection;
		}

		/// <summary>
		/// Populate the baseline tree from a specified repository asynchronously.
		/// </summary>
		/// <param name="repositoryUrl">The url of the repository that owns the baseline</param>
		/// <param name="baselineId">The item id of the baseline</param>
		public void FetchBaselineHierarchy(string repositoryUrl, string baselineId) {
			var runner = new com.ibm.team.foundation.core.operationrunner.OperationRunner<BaselineHierarchyInput, com.ibm.team.filesystem.rest.client.core.BaselineDTO>(ProgressBar);
			ProgressBar.Visibility = System.Windows.Visibility.Visible;
			
			var input = new BaselineHierarchyInput() { RepositoryUrl = repositoryUrl, BaselineId = baselineId };
			runner.Run(WorkerRun, input, WorkerCompleted);
		}

		/// <summary>
		/// Clear the data from this tree
		/// </summary>
		public void ClearResultSection() {
			collection.Clear();
		}

		/// <summary>
		/// Fetch the baseline tree source from the server which is running as a "worker thread".
		/// </summary>
		private com.ibm.team.filesystem.rest.client.core.BaselineDTO WorkerRun(
			BaselineHierarchyInput data,
			com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

			// Ten units are begun, but the steps report 1, 2, 5 through the sub-monitor and 1 in
			// finally, which is 9 before Done.
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchingBaselines, 10);
			monitor.Worked(1);
			try {
				var parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline();
				parms.repositoryUrl = data.RepositoryUrl;
				parms.baselineItemId = data.BaselineId;

				monitor.Worked(2);
				// Cancellation is checked before the server call so a cancel requested during
				// setup avoids the fetch.
				com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

				return com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetBaselineHierarchy(parms,
								new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			} finally {
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		///  This is running on the main thread that operates on the treeview. 
		///  It fills in the tree rooted at the specified TreeItem
		/// </summary>
		private void WorkerCompleted(BaselineHierarchyInput input,
									com.ibm.team.filesystem.rest.client.core.BaselineDTO result,
									bool isCancelled,
									System.Exception error) {

			try {
				// A cancelled run leaves the tree unchanged; the finally block still hides the
				// progress bar.
				if (isCancelled) {
					return;
				}

				if (error != null) {
					com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchingBaselinesTitle
							, com.ibm.team.scm.ui.resources.SCMUILibraryResources.ProblemFetchingBaselineHierarchy, error);
					return;
				}

				// A null result without an error also leaves the tree unchanged.
				if (result != null) {
					ShowBaselineHierarchy(input, result);
				}
			} finally {
				ProgressBar.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Build and Show the baseline hierarchy tree from the give baselineDto.
		/// </summary>
		/// <param name="input">A BaselineHierarchyInput that describes the polopulation process</param>
		/// <param name="baselineDto">Baseline DTO of the specified baseline</param>
		private void ShowBaselineHierarchy(BaselineHierarchyInput input, com.ibm.team.filesystem.rest.client.core.BaselineDTO baselineDto) {
			string repositoryUrl = input.RepositoryUrl;

			com.ibm.team.repository.common.ITeamRepository repo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(
					repositoryUrl);


			// If the repository is not known to the client, nothing is added.
			if (repo != null && baselineDto != null) {
				com.ibm.team.scm.common.HierarchicalBaselineWorkingCopy baselineWorkingCopy =
							com.ibm.team.scm.ui.util.BaselineHierarchyUtil.CreateBaselineHierarchy(repo, baselineDto);

				com.ibm.team.scm.ui.util.ScmTreeItem node = CreateBaselineDisplayTree(baselineWorkingCopy, null);

                collection.Add(node);

				// Takes the container of the first root; it is null if the view has not generated
				// it yet, and then the tree stays collapsed.
				System.Windows.Controls.TreeViewItem item = treeview_baselineTree.ItemContainerGenerator.ContainerFromIndex(0) as System.Windows.Controls.TreeViewItem;

                if (item != null)
                {
                    item.ExpandSubtree();
                }
			}
		}

		/// <summary>
		/// Builds one node and recurses into its sub-items; the root is called with a null parent,
		/// and each child is inserted into its parent by sort attribute rather than in SubItems
		/// order.
		/// </summary>
		private com.ibm.team.scm.ui.util.ScmTreeItem CreateBaselineDisplayTree(com.ibm.team.scm.common.HierarchicalBaselineWorkingCopy baselineWorkingCopy, com.ibm.team.foundation.ui.TreeItem parent) {
			string name = CreateBaselineDisplayName(baselineWorkingCopy);
			System.Uri icon = SCMImageCollection.GetImageUri("baseline_obj.gif");
			com.ibm.team.scm.ui.util.ScmTreeItem node = new com.ibm.team.scm.ui.util.ScmTreeItem(name, com.ibm.team.scm.ui.util.ScmTreeItemType.DEFAULT, 
						parent, baselineWorkingCopy) { Icon = icon };

			// Inaccessible baselines get the offline overlay and gray text; accessible ones are
			// drawn in opaque black.
			if (!baselineWorkingCopy.IsAccessible) {
				node.Overlay4 = com.ibm.team.scm.ui.util.ScmTreeItemUtil.GetIconUri("presence_offline_ovr.gif");
				node.DisplayNameColor = com.ibm.team.scm.ui.util.ScmTreeItem.GrayOutColor;
			}
			else {
				node.DisplayNameColor = "FF000000"; // Black
			}

			if (parent != null) {
				parent.InsertBySortAttribute(node);
			}

			if (baselineWorkingCopy.HasSubItems) {
				foreach (com.ibm.team.scm.common.IHierarchicalWorkingCopy subitem in baselineWorkingCopy.SubItems) {
					com.ibm.team.scm.ui.util.ScmTreeItem subNode = CreateBaselineDisplayTree(subitem as com.ibm.team.scm.common.HierarchicalBaselineWorkingCopy, node);
				}
			}

			return node;
		}

		/// <summary>
		/// An inaccessible baseline shows only its name; an accessible one uses the full component,
		/// id and name format.
		/// </summary>
		private string CreateBaselineDisplayName(com.ibm.team.scm.common.HierarchicalBaselineWorkingCopy baseline) {
			if(!baseline.IsAccessible) {
				return baseline.Name;
			}
			return string.Format(BaselineHierarchicalView.BASELINE_NAME_FORMAT, baseline.ComponentName, baseline.Id, baseline.Name, BaselineHierarchicalView.LRM);
		}
	}
}
