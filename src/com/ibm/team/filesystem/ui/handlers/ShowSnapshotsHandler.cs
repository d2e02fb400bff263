using System.Windows.Input;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Shows the snapshots owned by a workspace or stream in the search view.
    /// </summary>
    public class ShowSnapshotsHandler : CommandHandler
    {
        public static readonly RoutedCommand ShowSnapshotsCommand = new RoutedCommand("ShowSnapshots", typeof(ShowSnapshotsHandler));

        private readonly WorkspaceWrapper workspace;
        private readonly ISearchViewProvider searchViewProvider;

        public ShowSnapshotsHandler(WorkspaceWrapper workspace, ISearchViewProvider searchViewProvider)
            : base(null, ShowSnapshotsCommand)
        {
            this.workspace = workspace;
            this.searchViewProvider = searchViewProvider;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            SearchSnapShots();
        }

        /// <summary>
        /// Searches the snapshots whose owner is the workspace (any name) and shows them on the
        /// search view's snapshot page; nothing when there is no search view.
        /// </summary>
        public void SearchSnapShots()
        {
            SearchView view = searchViewProvider == null ? null : searchViewProvider.GetSearchView();
            if (view == null || workspace == null)
            {
                return;
            }
            view.SetActivePage(new SnapshotResultListView(view));
            OwnerFilter owner = new OwnerFilter(workspace.ItemId, workspace.Name, null, OwnerType.WORKSPACE);
            view.ShowResults(new SnapshotSearchData(SnapshotResultListView.ID, workspace.RepositoryURL, new SnapshotSearchCriteria(string.Empty, true, owner)));
        }
    }
}
