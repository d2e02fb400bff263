/*
 * Item for the repository combo box. It wraps one team repository, or stands for a new or a blank
 * repository row, and holds that repository's lists for the user and component combos. The public
 * constructor seeds Users and Components with placeholder rows, and FillComponents later replaces
 * the components with those fetched from the server when logged in. Whether the row is new, blank
 * or logged in is worked out from the repository reference and the display string. The icon
 * follows the login state, and the current-user getters query the repository client on each call.
 */
using System.Collections.Generic;
using System.Collections;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;

using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;

using System.Windows;
using com.ibm.team.process.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.client.internalimpl;

namespace com.ibm.team.scm.ui.searchdata {
    public class RepositoryInfo : ComboData {

        /// <summary>
        /// New and blank rows both have no repository, so they are told apart only by this text
        /// versus the empty display string.
        /// </summary>
        private static readonly string NEW_REPOSITORY = SCMUILibraryResources.NewRepository;
        private static readonly string BLANK_REPOSITORY = "";
        private ITeamRepository repository;
        private string displayString;

        public List<UserData> Users { get; private set; }
        public List<ComponentData> Components { get; private set; }

        private bool fetchedUserList;
        private Hashtable userMap;

        private readonly IProcessClient processClient;

        /// <summary>
        /// A null repository gives the new-repository row. Users starts with the any-user and
        /// current-user placeholders, and Components with the any-component and browse
        /// placeholders.
        /// </summary>
        public RepositoryInfo(ITeamRepository repository) {
            this.repository = repository;
            this.processClient = ProcessClient.GetInstance();
            Users = new List<UserData>() { UserData.AnyUser, UserData.CurrentUserNode };
            Components = new List<ComponentData>() { ComponentData.AnyComponentNode, ComponentData.BrowseComponetNode };
            fetchedUserList = false;
            userMap = new Hashtable();
            SetDisplayString();
            Icon = SetIcon();
        }

        /// <summary>
        /// The blank row has no repository and null lists, so check IsBlankRepository before
        /// touching Users or Components.
        /// </summary>
        private RepositoryInfo(string name) {
            this.repository = null;
            this.processClient = null;
            Users = null;
            Components = null;
            fetchedUserList = false;
            userMap = null;
            SetBlankDisplayString();
            Icon = SetIcon();
        }

        /// <summary>
        /// Recomputed only in the constructors and after Login.
        /// </summary>
        private string SetIcon() {
            return "..\\" + (IsLoggedIn() ? ImagePool.REPOSITORY_LOGIN : ImagePool.REPOSITORY_LOGOUT);
        }
		
		/// <summary>
		/// Setting Icon afterwards raises PropertyChanged, so the row's login image updates once
		/// the login call returns.
		/// </summary>
		public void Login(DependencyObject parent)
        {
            CommonLoginUtils.Login(parent, GetRepository());
            Icon = SetIcon();
        }

        private void SetDisplayString() {
            if (this.repository != null) {
                displayString = LabelUtil.PreserveAcceleratorCharacter(repository.ConnectionInfo.DisplayName);
            }
            else {
                displayString = NEW_REPOSITORY;
            }
        }

        private void SetBlankDisplayString() {
            displayString = BLANK_REPOSITORY;
        }

        public static RepositoryInfo BlankRepo {
            get { return new RepositoryInfo(BLANK_REPOSITORY); }
        }

        public bool IsNewRepository() {
            return this.repository == null && displayString.Equals(NEW_REPOSITORY);
        }

        public bool IsBlankRepository() {
            return this.repository == null && displayString.Equals(BLANK_REPOSITORY);
        }

        /// <summary>
        /// The first two checks cover both ways the repository can be null, so State is read only
        /// when a repository is present.
        /// </summary>
        public bool IsLoggedIn() {
            return !IsNewRepository() && !IsBlankRepository() && (this.repository.State == TeamRepositoryState.STATE_LOGGED_IN || this.repository.State == TeamRepositoryState.STATE_LOGGED_IN);
        }

        public string DisplayName {
            get { return displayString; }
        }

        public ITeamRepository GetRepository() {
            return this.repository;
        }

        /// <summary>
        /// A null argument is ignored, so a row never loses its repository this way. Only the
        /// display string is refreshed; the icon keeps its earlier value.
        /// </summary>
        public void SetRepository(ITeamRepository repo) {
            if (repo != null) {
                this.repository = repo;
                SetDisplayString();
            }
        }

        /// <summary>
        /// Returns null when the client reports no logged-in contributor for this repository.
        /// </summary>
        public string GetCurrentUserItemId() {

            com.ibm.team.repository.Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

            if (currentUser != null) {
                return currentUser.ItemId;
            }

            return null;
        }

        public string GetCurrentUserId() {

            com.ibm.team.repository.Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

            if (currentUser != null) {
                return currentUser.UserId;
            }

            return null;
        }

        public string GetCurrentUserName() {

            com.ibm.team.repository.Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

            if (currentUser != null) {
                return currentUser.Name;
            }

            return null;
        }

        /// <summary>
        /// Does nothing unless logged in. It uses 60 progress units: 10 at once and 50 for the
        /// server query. An empty or null containerItemId lists every component in the repository;
        /// otherwise only the components returned by GetComponentsByWorkspace for that container
        /// are listed.
        /// </summary>
        public void FillComponents(IProgressMonitor monitor, string containerItemId) {
            if (IsLoggedIn()) {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingComponents, 60);

                CreateUserMap();

                // Clearing also drops the placeholder rows seeded by the constructor. After a
                // fill, the list holds only server components, each with no owner.
                Components.Clear();

                monitor.Worked(10);

                try {
                    if (string.IsNullOrEmpty(containerItemId)) {
                        #region Stream Context
                        List<ScmComponent> comps = ScmClient.DefaultInstance.GetAllComponentsInRepository(this.repository, new SubProgressMonitor(monitor, 50));
                        if (comps != null) {
                            foreach (ScmComponent c in comps) {
                                Components.Add(new ComponentData(c, null));
                            }
                        }
                        #endregion
                    }
                    else {
                        #region Workspace Context
                        Component[] comps = ScmClient.DefaultInstance.GetComponentsByWorkspace(this.repository, containerItemId, new SubProgressMonitor(monitor, 50));
                        if (comps != null) {
                            foreach (Component c in comps) {
                                Components.Add(new ComponentData(c, null));
                            }
                        }
                        #endregion
                    }
                }
                finally {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Maps ItemID to Name for each user. Placeholders have an empty ItemID, so with the
        /// default list of any-user then current-user, both write key "" and the map ends with the
        /// current-user label under it.
        /// </summary>
        private void CreateUserMap() {
            userMap.Clear();
            foreach (UserData ud in this.Users) {
                userMap[ud.ItemID] = ud.Name;
            }
        }
    }
}
