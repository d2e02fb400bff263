using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.process.ui.authentication;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// Abstract class to handle some of the common functionality of search parameters
    /// used by the UI. Namely, it manages the list of available repositories and has
    /// functionality to allow the user to create a new connection.
    /// </summary>
    public abstract class AbstractSearchCriteriaData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copy-free null check; every setter below raises this only when the value really changed.
        /// </summary>
        protected void Notify(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private String namePattern = String.Empty;
        private bool namePatternIgnoreCase = false;

        /// <summary>
        /// The search pattern to find elements. Non-null.
        /// </summary>
        public String NamePattern
        {
            get { return namePattern; }
            set
            {
                String newPattern;
                // Null is stored as an empty string so the Equals call below and readers never see
                // null.
                if (value == null)
                {
                    newPattern = String.Empty;
                }
                else
                {
                    newPattern = value;
                }

                if (!namePattern.Equals(newPattern))
                {
                    namePattern = newPattern;
                    Notify("NamePattern");
                }
            }
        }

        /// <summary>
        /// Is the name search case in-sensitive
        /// </summary>
        public bool NamePatternIgnoreCase
        {
            get
            {
                return this.namePatternIgnoreCase;
            }
            set
            {
                if (this.namePatternIgnoreCase != value)
                {
                    namePatternIgnoreCase = value;
                    Notify("NamePatternIgnoreCase");
                }
            }
        }

        public RepositoryInfo selectedRepository = null;

        /// <summary>
        /// The currently selected repository. May be null.
        /// </summary>
        public RepositoryInfo SelectedRepository
        {
            get { return selectedRepository; }
            set
            {
                // Sameness is checked before assigning so the old value can be compared; the new
                // instance is stored even when it counts as the same repository, without
                // notifying.
                bool isSame = IsSameRepoData(selectedRepository, value);
                selectedRepository = value;
                if (!isSame)
                {
                    Notify("SelectedRepository");
                }
            }
        }

        private readonly ObservableCollection<RepositoryInfo> repositoryData = new ObservableCollection<RepositoryInfo>();
        /// <summary>
        /// A collection of the repository connections for the user's all repositories.
        /// </summary>
        public ObservableCollection<RepositoryInfo> RepositoryData
        {
            get { return repositoryData; }
        }

        public bool IsSelectedRepositoryLoggedIn
        {
            get
            {
                if (SelectedRepository == null)
                {
                    return false;
                }
                else
                {
                    return SelectedRepository.IsLoggedIn();
                }
            }
            // Setting true only raises the change event; the getter always reads the live login
            // state, and false is ignored.
            private set
            {
                if (value)
                {
                    Notify("IsSelectedRepositoryLoggedIn");
                }
            }
        }

        public WorkerThreadObservableCollection<CustomAttributeData> CustomAttributesListSource = new WorkerThreadObservableCollection<CustomAttributeData>();

        private bool IsSameRepoData(RepositoryInfo repo1, RepositoryInfo repo2)
        {
            // Two repository entries count as the same when both wrap equal repository objects; an
            // entry without a repository only matches itself.
            if (repo1 == repo2)
            {
                return true;
            }
            else if (repo1 == null || repo2 == null)
            {
                return false;
            }
            else if (repo1.GetRepository() == null || repo2.GetRepository() == null)
            {
                return false;
            }
            return repo1.GetRepository().Equals(repo2.GetRepository());
        }

        protected void InitializeRepositoryData()
        {
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            if (repos != null && repos.Length > 0)
            {
                // Selects the first active repository; if none is active, the first one in the
                // list.
                int liveRepo = -1;
                for (int i = 0; i < repos.Length; ++i)
                {
                    repositoryData.Add(new RepositoryInfo(repos[i]));
                    if (repos[i].State.Equals(TeamRepositoryState.STATE_LOGGED_IN) && liveRepo == -1)
                    {
                        liveRepo = i;
                    }
                }
                if (liveRepo == -1)
                {
                    SelectedRepository = repositoryData[0];
                }
                else
                {
                    SelectedRepository = repositoryData[liveRepo];
                }
            }
            else
            {
                // With no known repositories a blank entry keeps the list from being empty.
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            // A trailing entry with no repository is always added; logging in with it selected
            // opens a new connection instead.
            repositoryData.Add(new RepositoryInfo(null));
        }

        public int GetSelectedRepositoryIndex()
        {
            if (SelectedRepository == null)
            {
                return -1;
            }

            for (int i = 0; i < repositoryData.Count; i++)
            {
                // Matches by reference, so an equal but different RepositoryInfo instance is not
                // found.
                if (repositoryData[i] == SelectedRepository)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Select the repository in the repository list
        /// </summary>
        /// <param name="repository">the iteam repository</param>
        /// <returns>the repository index in the repositoryData list, or -1 if not found</returns>
        public int SelectRepository(ITeamRepository repository)
        {
            for (int i = 0; i < repositoryData.Count; i++)
            {
                if (repositoryData[i].GetRepository() != null && (repositoryData[i].GetRepository().Equals(repository)))
                {
                    SelectedRepository = repositoryData[i];
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Add a new repository to the repository list and select it.
        /// </summary>
        /// <param name="repository">the iteam repository</param>
        /// <returns>the repository index in the repositoryData list, which is always 0</returns>
        public int AddAndSelectRepository(ITeamRepository repository)
        {
            RepositoryInfo newRepo = new RepositoryInfo(repository);
            // Any entry with an empty display name is dropped before the new one goes in; Single
            // throws if there is more than one.
            if (repositoryData.Any(p => p.DisplayName == string.Empty))
            {
                repositoryData.Remove(repositoryData.Where(i => i.DisplayName == string.Empty).Single());
            }
            repositoryData.Insert(0, newRepo);
            SelectedRepository = newRepo;
            return 0;
        }

        public void LoginToSelectedRespository(DependencyObject parent)
        {
            RepositoryInfo repo = this.SelectedRepository;
            if (repo != null && !repo.IsLoggedIn())
            {
                // An entry without a repository means the user asked for a new connection; a
                // successful one is inserted at index 0 and selected.
                if (repo.GetRepository() == null)
                {
                    ITeamRepository repository = RepositoryConnectionUtils
                            .CreateNewRepositoryConnection(parent);
                    if (repository != null)
                    {
                        AddAndSelectRepository(repository);
                    }
                }
                else
                {
                    // The logged-in event is raised after Login returns, whatever the outcome;
                    // bindings then re-read the real state.
                    repo.Login(parent);
                    IsSelectedRepositoryLoggedIn = true;
                }
            }
        }
        /// <summary>
        /// Notifies listeners that the custom attributes list has changed.
        /// </summary>
        /// <param name="sender">the changed collection</param>
        /// <param name="e">the change details</param>
        protected void CustomAttributesListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Notify("CustomAttributesList");
        }

        /// <summary>
        /// Returns the <see cref="AbstractSearchCriteria"/> object to be used in the search.
        /// </summary>
        /// <returns>object of type <see cref="AbstractSearchCriteria"/></returns>
        public abstract AbstractSearchCriteria GetSearchCriteria();
    }
}
