using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The number of results each search dialog last asked for, kept for the session so the next
    /// dialog of the same kind starts with it; at first the search options' number of entries.
    /// </summary>
    public class SearchPersistedData
    {
        private static readonly SearchPersistedData instance = new SearchPersistedData();

        private SearchPersistedData()
        {
            int entries = ScmClient.DefaultInstance.SearchOptions.EntriesToShow;
            BaselineSearchMaxResults = entries;
            FileSearchMaxResults = entries;
            WorkspaceStreamSearchMaxResults = entries;
            LocksSearchMaxResults = entries;
            ChangeSetSearchMaxResults = entries;
        }

        public static SearchPersistedData Instance
        {
            get { return instance; }
        }

        public int BaselineSearchMaxResults { get; set; }

        public int FileSearchMaxResults { get; set; }

        public int WorkspaceStreamSearchMaxResults { get; set; }

        public int LocksSearchMaxResults { get; set; }

        public int ChangeSetSearchMaxResults { get; set; }
    }
}
