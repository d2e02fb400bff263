namespace com.ibm.team.scm.ui.usercontrols.baselinepicker {

	public partial class BaselineHierarchyUserControl {

		public BaselineHierarchyUserControl() {
			this.InitializeComponent();

			MessageLabel.Content = com.ibm.team.scm.ui.resources.SCMUILibraryResources.BaselinePicker_HierarchyToReplaceLabel;
		}

		/// <summary>
		/// Populate the baseline tree from a specified repository asynchronously.
		/// </summary>
		/// <param name="repositoryUrl">The url of the repository that owns the baseline</param>
		/// <param name="baselineId">The item id of the selected baseline</param>
		public void FetchBaselineHierarchy(string repositoryUrl, string baselineId) {
			// Delegates to the tree view, which fetches in the background and shows its own
			// progress and errors.
			baselineTree.FetchBaselineHierarchy(repositoryUrl, baselineId);
		}

		/// <summary>
		/// Clear the data in the result section
		/// </summary>
		public void ClearResultSection() {
			// Call before a new fetch, because each fetch appends another root to the tree.
			baselineTree.ClearResultSection();
		}
	}
}
