using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.search;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The search view's page for lock results: fetches the LocksSearchData whose description is
    /// ID in the background and lists the locked items; the context menu offers the contributions
    /// for the selected locks (unlock, transfer…).
    /// </summary>
    public class LocksResultsListView : WrapperResultListView<LockViewObject>
    {
        public static string ID = "Locks";

        public LocksResultsListView(SearchView searchView)
            : base(searchView, ID, "Name")
        {
        }

        protected override string Label
        {
            get { return FilesystemUIResources.FindLocksTitle; }
        }

        protected override string ErrorTitle
        {
            get { return FilesystemUIResources.FindLocksTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.FindLocksFailed; }
        }

        protected override Wrapper WrapperOf(LockViewObject row)
        {
            return row.Lock;
        }
    }
}
