/*
 * Tracks a common project-area selection for the team dashboard and relays project-area login and
 * logout events to the dashboard's event mediator. One static instance subscribes to both process
 * events when the class is first used and forwards each as a plain project-areas-changed
 * notification. ChangeProjectAreaSelection stores the new list, marks the selection configured and
 * raises the mediator's unconfigured-section change event with that list. It also migrates an
 * older stored default project area: GetOldDefaultProjectAreaFromPreference moves that preference
 * out of the persisted sections into memory, and GetprojectAreasInfoFromDefaultPreferencecs later
 * matches it against the logged-in project areas.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.teamdashboard
{
    public class TeamDashboardProjectAreaPreference
    {
        /// <summary>
        /// Null until ChangeProjectAreaSelection runs. It holds the caller's list itself, and
        /// GetSelectedProjectAreas returns that same reference.
        /// </summary>
        private List<ProjectAreaWorkingCopy> SelectedProjectAreas { get; set; }

        private const string REPOSITORY = "repository";
        private const string PROJECT_AREA_UUID = "projectAreaUUID";

        private const string VALUE_DEFAULT = "default";
        private const string DEFAULT_PROJECT_AREA = "defaultProjectArea";
        private bool hasOldPreference = false;
        /// <summary>
        /// Set only by GetOldDefaultProjectAreaFromPreference. Once read, the stored preference is
        /// deleted from the file, so this field is its only remaining copy.
        /// </summary>
        UserPreference oldProjectAreapreference = null;

        /// <summary>
        /// Created when the type is initialized, so the event subscriptions start on first use of
        /// the class. Nothing here ever unsubscribes.
        /// </summary>
        public static TeamDashboardProjectAreaPreference Instance = new TeamDashboardProjectAreaPreference();

        private TeamDashboardProjectAreaPreference()
        {
            this.IsCommonSelectionConfigured = false;

            ProcessEventMediator.DefaultInstance.ProjectAreasLoggedIn += OnProjectAreasChanged;

            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += OnProjectAreasChanged;

        }

        private void OnProjectAreasChanged(object sender, ProjectAreaOperationEventArgs e)
        {
           // The event arguments are dropped: login and logout both become the same bare EventArgs
           // notification, with the original sender passed on.
           TeamDashboardEventMediator.Instance.OnTeamDashBoardProjectAreasChanged(sender, new System.EventArgs()); 
        }

        public List<ProjectAreaWorkingCopy> GetSelectedProjectAreas()
        {
            return SelectedProjectAreas;
        }

        /// <summary>
        /// False until ChangeProjectAreaSelection is called, and nothing here sets it back.
        /// </summary>
        public bool IsCommonSelectionConfigured { get; private set; }

        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas()
        {
            List<ITeamRepository> loggedInRepos = new List<ITeamRepository>(2);
            ITeamRepository[] teamRepositories = TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories();
            loggedInRepos.AddRange(teamRepositories);

            List<ProjectAreaWorkingCopy> loggedinProjectAreas = new List<ProjectAreaWorkingCopy>();
            foreach (var loggedInRepo in loggedInRepos)
            {
                // Project areas are appended in repository order. A repository with none adds
                // nothing, and with no connected repositories the result is empty.
                loggedinProjectAreas.AddRange(ProcessClient.DefaultInstance.GetConnectedProjectAreas(loggedInRepo, true));
            }

            return loggedinProjectAreas;
        }

        public void ChangeProjectAreaSelection(List<ProjectAreaWorkingCopy> inputValue)
        {
            this.IsCommonSelectionConfigured = true;
            this.SelectedProjectAreas = inputValue;
            TeamDashboardEventMediator.Instance.OnUnConfiguredSectionProjectAreasChange(this, new TeamDashboardProjectAreaSelectionChangedEventArgs(inputValue));
        }

        public bool GetOldDefaultProjectAreaFromPreference()
        {
            TeamDashboardPersistenceManager persistanceManager = TeamDashboardPersistenceManager.Instance;

            UserPreference projectAreapreference = persistanceManager.GetPreferenceFromTypeAndId(
                                                                    DEFAULT_PROJECT_AREA,
                                                                    VALUE_DEFAULT);
            if (projectAreapreference != null)
            {
                string projectAreaUUID = projectAreapreference.Get(PROJECT_AREA_UUID);
                string repoUri = projectAreapreference.Get(REPOSITORY);

                // A preference is taken only when both the UUID and the repository are non-empty.
                // DeletePreference then saves the file at once, so a later call finds nothing and
                // leaves the held copy as it was.
                if (!string.IsNullOrEmpty(projectAreaUUID) && !string.IsNullOrEmpty(repoUri))
                {
                    hasOldPreference = true;
                    this.oldProjectAreapreference = projectAreapreference;

                    persistanceManager.DeletePreference(projectAreapreference);
                }
            }
            return false;
        }

        public ProjectAreaWorkingCopy GetprojectAreasInfoFromDefaultPreferencecs()
        {
            List<ProjectAreaWorkingCopy> loggedInProjectAreas = ProcessClient.DefaultInstance.GetLoggedInProjectAreas(true);
            // With nothing logged in, or with no migrated preference, the method returns null.
            if (loggedInProjectAreas.Count >= 1)
            {
                if (oldProjectAreapreference != null)
                {
                    string projectAreaUUID = oldProjectAreapreference.Get(PROJECT_AREA_UUID);
                    string repoUri = oldProjectAreapreference.Get(REPOSITORY);
                    if (!string.IsNullOrEmpty(projectAreaUUID) && !string.IsNullOrEmpty(repoUri))
                    {
                        foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in loggedInProjectAreas)
                        {
                            // Both values must match exactly with case-sensitive string.Equals. A
                            // repository URI that differs only by a trailing slash or by letter
                            // case finds no match, and the method returns null.
                            if (repoUri.Equals(projectAreaWorkingCopy.Parent.ConnectionInfo.RepositoryURI)
                                && projectAreaUUID.Equals(projectAreaWorkingCopy.DTO.ItemId))
                            {
                                return projectAreaWorkingCopy;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True only after GetOldDefaultProjectAreaFromPreference has found a complete preference.
        /// It is never reset.
        /// </summary>
        public bool HasOldPreference
        {
            get
            {
                return hasOldPreference;
            }
        }
    }
}
