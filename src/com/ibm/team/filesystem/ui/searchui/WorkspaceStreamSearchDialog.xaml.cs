using System.ComponentModel;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// A Dialog that creates a search criteria for repository workspaces/ streams.
    /// The search criteria is then available to the caller via the SearchCriteria property
    /// </summary>
    public partial class WorkspaceStreamSearchDialog : Window
    {
        /// <summary>
        /// Returns the last search criteria
        /// </summary>
        public WorkspaceSearchCriteria SearchCriteria { get; private set; }

        /// <summary>
        /// Returns the maximum amount of results to return from the query
        /// </summary>
        public int MaxResults { get; private set; }

        /// <summary>
        /// Returns the repository against which the search is initiated
        /// </summary>
        public ITeamRepository Repository
        {
            get
            {
                return criteriaPane.Repository;
            }
        }

        /// <summary>
        /// Constructor. Defaults to a search for all repository workspaces and streams with no filters.
        /// </summary>
        /// <param name="parent">the parent object to which this dialog is modal</param>
        public WorkspaceStreamSearchDialog(DependencyObject parent)
        {
            // The search button starts disabled and UpdateControls re-evaluates it whenever the
            // criteria pane or its data reports a property change.
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this); // DialogOwner
            searchButton.IsEnabled = false;
            UpdateControls();
            criteriaPane.PropertyChanged += HandlePropertyChange;
            // The max result count is restored from the persisted value last saved by OnSearch.
            criteriaPane.MaxResults = SearchPersistedData.Instance.WorkspaceStreamSearchMaxResults;
            criteriaPane.Data.PropertyChanged += HandlePropertyChange;
        }

        private void HandlePropertyChange(object sender, PropertyChangedEventArgs args)
        {
            UpdateControls();
        }

        /// <summary>
        /// Sets the data for this dialog from an SCM search context
        /// </summary>
        /// <param name="repository">the repository to query</param>
        /// <param name="owner">the owner to filter on, or null if no filter</param>
        /// <param name="searchStreams">true to search for streams</param>
        /// <param name="searchWorkspaces">true to search for workspaces</param>
        public void SetInitialInput(ITeamRepository repository, OwnerFilter owner, bool searchStreams, bool searchWorkspaces)
        {
            WorkspaceSearchCriteria criteria = new WorkspaceSearchCriteria();
            criteria.Owner = owner;
            // Workspaces only maps to WORKSPACES and both maps to ALL; any other combination,
            // including neither, falls to STREAMS.
            if (searchWorkspaces && !searchStreams)
                criteria.Type = WorkspaceSearchCriteria.SearchType.WORKSPACE;
            else if (searchWorkspaces && searchStreams)
                criteria.Type = WorkspaceSearchCriteria.SearchType.BOTH;
            else
                criteria.Type = WorkspaceSearchCriteria.SearchType.STREAM;

            criteriaPane.SetInitialInput(repository, criteria);
            UpdateControls();
        }

        /// <summary>
        /// A null criteria closes the dialog with a false result; on success the max result count
        /// is saved for the next dialog.
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            SearchCriteria = criteriaPane.GetSearchCriteria();

            if (SearchCriteria == null)
            {
                DialogResult = false;
                return;
            }

            DialogResult = true;
            MaxResults = criteriaPane.MaxResults;
            SearchPersistedData.Instance.WorkspaceStreamSearchMaxResults = MaxResults;
        }

        /// <summary>
        /// Search is enabled only with a repository in the INITIALIZED state, non-null criteria and
        /// a valid max result count.
        /// </summary>
        private void UpdateControls()
        {
            WorkspaceSearchCriteria criteria = criteriaPane.GetSearchCriteria();
            searchButton.IsEnabled = Repository != null && criteria != null &&
                Repository.State.Equals(TeamRepositoryState.STATE_LOGGED_IN) && criteriaPane.HasValidMaxResult();
        }
    }
}
