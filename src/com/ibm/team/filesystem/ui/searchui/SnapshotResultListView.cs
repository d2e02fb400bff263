using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The search view's page for snapshot results: fetches the SnapshotSearchData whose
    /// description is ID in the background and lists its snapshots; the context menu offers the
    /// contributions for the selected snapshots (delete, promote, new stream/workspace…).
    /// </summary>
    public class SnapshotResultListView : WrapperResultListView<SnapshotViewObject>
    {
        /// <summary>Matched against the search input description to decide whether this view fetches.</summary>
        public static string ID = "Snapshot";

        public SnapshotResultListView(SearchView searchView)
            : base(searchView, ID, "DisplayName")
        {
        }

        protected override string ErrorTitle
        {
            get { return SCMUILibraryResources.FetchingSnapshots; }
        }

        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.ErrorFetchingSnapshots; }
        }

        /// <summary>A wrapper only for a row whose DTO is a snapshot.</summary>
        protected override Wrapper WrapperOf(SnapshotViewObject row)
        {
            ScmSnapshot dto = row.DTO as ScmSnapshot;
            return dto == null ? null : new SnapshotWrapper(row.RepositoryURL, row.ParentDTO, dto);
        }
    }
}
