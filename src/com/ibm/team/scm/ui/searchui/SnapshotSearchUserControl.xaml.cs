/*
 * Hosts the snapshot search criteria pane and a search button, and turns the pane's state into the
 * result properties read by whoever handles OnSearchCompleted. Property changes from the pane and
 * from its data object both run UpdateControls, which enables login, search and owner selection
 * from the selected repository's login state. OnSearch runs only for a logged-in repository: it
 * captures the repository, the trimmed name prefix, the pane data and the owner details, then
 * raises OnSearchCompleted.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.searchui
{
  /// <summary>
  /// Interaction logic for SnapshotSearchUserControl.xaml
  /// </summary>
  public partial class SnapshotSearchUserControl : System.Windows.Controls.UserControl
  {
    private readonly ObservableCollection<RepositoryInfo> repositoryData;

    public SnapshotSearchUserControl()
    {
      InitializeComponent();
      searchButton.IsEnabled = false;
      SearchRepository = null;

      repositoryData = new ObservableCollection<RepositoryInfo>();
      // The list used for lookups is the pane's own repository collection, so
      // SetRepositorySelection sees the repositories the combo shows.
      repositoryData = (criteriaPane.DataContext as SnapshotSearchCriteriaData).RepositoryData;

      // Both sources are watched because some state changes on the pane itself and some on its
      // data object.
      criteriaPane.PropertyChanged += new PropertyChangedEventHandler(HandlePropertyChange);
      criteriaPane.Data.PropertyChanged += new PropertyChangedEventHandler(HandlePropertyChange);
    }

    private void HandlePropertyChange(object sender, PropertyChangedEventArgs args)
    {
      UpdateControls();
    }

    private RepositoryInfo GetRepositoryInfo()
    {
      return criteriaPane.repoCombo.SelectedItem as RepositoryInfo;
    }

    public void HideRepositorySelection()
    {
      criteriaPane.RepoLabel.Visibility = Visibility.Collapsed;
      criteriaPane.repoCombo.Visibility = Visibility.Collapsed;
      criteriaPane.loginButton.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Matches by reference on the repository instance; if none matches, selection and controls
    /// stay unchanged.
    /// </summary>
    public void SetRepositorySelection(ITeamRepository repository)
    {
      foreach (var myRepo in repositoryData)
      {
        if (myRepo.GetRepository() == repository)
        {
          savedRepoSelection = myRepo;
          criteriaPane.repoCombo.SelectedItem = myRepo;
          UpdateControls();
          break;
        }
      }
    }

    private RepositoryInfo savedRepoSelection;

    private void OnSearch(object sender, RoutedEventArgs e)
    {
      var repoInfo = GetRepositoryInfo();
      if (repoInfo == null || !repoInfo.IsLoggedIn())
      {
        return;
      }
      SearchRepository = repoInfo.GetRepository();
      PrefixToSearch = criteriaPane.namePatternTextBox.Text.Trim();
      CriteriaPaneData = criteriaPane.Data;

      // Owner fields are filled before the event is raised, so handlers see a complete set of
      // result properties.
      SetOwnerInfo();

      if (OnSearchCompleted != null)
      {
        OnSearchCompleted(this, new EventArgs());
      }
    }

    private void SetOwnerInfo()
    {
      var locationData = criteriaPane.ownedByCombo.SelectedItem as LocationData;
      // No selection and the any-location node both mean no owner filter, and then the name is
      // null too.
      OwningRepoObject = locationData == null || locationData.IsAnyLocationNode ? null : locationData.ItemID;
      OwningRepoObjectName = OwningRepoObject == null ? null : locationData.Name;
      IsOwningRepoObjectStream = locationData != null && locationData.IsStream;
    }

    private void UpdateControls()
    {
      var repoInfo = GetRepositoryInfo();
      var repo = criteriaPane.Repository;
      var criteria = criteriaPane.GetSearchCriteria();

      if (repo != null)
      {
        bool isLoggedIn = repoInfo.IsLoggedIn();
        // Login stays disabled for the new-repository placeholder, since it has no connection to
        // log in to.
        criteriaPane.loginButton.IsEnabled = !isLoggedIn && !repoInfo.IsNewRepository();        // If we're already logged in, let the combo handle things.
        if (criteria != null)
        {
          searchButton.IsEnabled = isLoggedIn;
        }
        criteriaPane.ownedByCombo.IsEnabled = isLoggedIn;
      }
      else
      {
        criteriaPane.loginButton.IsEnabled = false;
        searchButton.IsEnabled = false;
        criteriaPane.ownedByCombo.IsEnabled = false;
        // With no repository the owner filter is reset to any location so a stale owner from
        // another repository is not kept.
        criteriaPane.ownedByCombo.SelectedItem = LocationData.AnyLocationNode;
      }
    }

    public void HideCancelButton()
    {
      this.CancelButton.Visibility = Visibility.Collapsed;
    }

    public ITeamRepository SearchRepository { get; private set; }

    public string PrefixToSearch { get; private set; }

    public string OwningRepoObject { get; private set; }

    public bool IsOwningRepoObjectStream { get; private set; }

    public event EventHandler<EventArgs> OnSearchCompleted;

    public string OwningRepoObjectName { get; private set; }

    public SnapshotSearchCriteriaData CriteriaPaneData { get; private set; }
  }
}
