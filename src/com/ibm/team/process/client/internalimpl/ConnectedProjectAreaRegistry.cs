/*
 * Keeps the in-memory list of project areas the client is connected to, mirrored in preferences
 * through ProcessPreferencesPersistenceManager. Construction loads the stored areas, refreshes
 * each from the server when its repository is logged in without error, and raises connected and
 * logged-in events for it. Later calls add, remove, refresh or flip areas between logged in and
 * logged out, matching entries with ProjectAreaComparer and repositories with RepositoryComparer.
 * Add, remove and refresh save preferences at once; log-in refreshes through the same path, while
 * log-out changes only memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.client.internalimpl {
    class ConnectedProjectAreaRegistry {

        /// <summary>
        /// Registered project areas; these are the same objects handed to callers, and they are
        /// updated in place.
        /// </summary>
        private List<ProjectAreaWorkingCopy> _projectAreas = new List<ProjectAreaWorkingCopy>();
        private ProcessClient _processClient;
        private ProcessPreferencesPersistenceManager _persistenceManager;

        public ConnectedProjectAreaRegistry(ProcessClient processClient) {
            _persistenceManager = new ProcessPreferencesPersistenceManager();
            _processClient = processClient;
            this.Initialize();
        }

        internal void AddProjectArea(ProjectAreaWorkingCopy projArea) {

            // A duplicate by ProjectAreaComparer is ignored without touching preferences;
            // otherwise the area is stored and saved before it joins the list.
            if( _projectAreas.Any( pa => new ProjectAreaComparer().Equals( pa, projArea ) ) ) return;

            _persistenceManager.StoreProjectArea(projArea);
            _persistenceManager.Save();
            lock (_projectAreas) {
              _projectAreas.Add(projArea);
            }
        }

        /// <summary>
        /// Returns the registered instance matching projectArea after copying the given copy's
        /// state and DTO onto it and persisting it, or null when no entry matches, in which case
        /// nothing is stored.
        /// </summary>
        internal ProjectAreaWorkingCopy UpdateProjectAreaInRegistry(ProjectAreaWorkingCopy projectArea) {
            foreach (ProjectAreaWorkingCopy projArea in _projectAreas) {
                if (new ProjectAreaComparer().Equals(projectArea, projArea)) {
                    RefreshProjectAreaFromJazzRepository(projectArea, projArea);
                    return projArea;
                }
            }

            return null;
        }

        private void RefreshProjectAreaFromJazzRepository(ProjectAreaWorkingCopy repositoryProjectArea, ProjectAreaWorkingCopy localProjectArea) {
            localProjectArea.State = repositoryProjectArea.State;
            localProjectArea.DTO = repositoryProjectArea.DTO;
            // Notified after both fields are replaced; the updated copy is then persisted.
            localProjectArea.ProjectAreaDTOChanged();
            _persistenceManager.StoreProjectArea(localProjectArea);
            _persistenceManager.Save();
        }

        internal void RemoveProjectArea( ProjectAreaWorkingCopy projArea ) {

            lock( _projectAreas ) {

                // Removes every entry equal to projArea, then deletes it from preferences even if
                // no entry matched.
                _projectAreas.RemoveAll( existingArea => {
                    if( new ProjectAreaComparer().Equals( existingArea, projArea ) ) {
                        return true;
                    }

                    return false;
                } );
            }
            _persistenceManager.RemoveProjectArea( projArea );
            _persistenceManager.Save();
        }

        internal List<ProjectAreaWorkingCopy> GetProjectAreas(){
            // Sorts the shared list in place by DTO name with culture-sensitive string comparison
            // and returns that list itself, not a copy.
            _projectAreas.Sort( delegate( ProjectAreaWorkingCopy p1, ProjectAreaWorkingCopy p2 ) {
                  return p1.DTO.Name.CompareTo(p2.DTO.Name);
            } );

            return this._projectAreas;
        }

        /**
         * Load the known project areas from preferences.
         */
        internal void Initialize() {
            ProjectAreaWorkingCopy[] projectAreas = _persistenceManager.LoadProjectAreasFromPreferences();

            // Each stored area goes through InitializeProjectArea, which may drop it when the
            // server lookup fails.
            for( int i = 0 ; i < projectAreas.Length; i ++ ) {
                 InitializeProjectArea( projectAreas[i] );
             }
        }

        internal List<ProjectAreaWorkingCopy> RemoveProjectAreas( ITeamRepository repository ) {
            List<ProjectAreaWorkingCopy> removedProjectAreas = new List<ProjectAreaWorkingCopy>();
            // Matches are collected first and removed in a second loop, because RemoveProjectArea
            // shrinks _projectAreas and would disturb the index scan.
            for( int i = 0 ; i < this._projectAreas.Count; i ++) {
                if( new RepositoryComparer().Equals( this._projectAreas[i].Parent, repository ) ){
                    removedProjectAreas.Add(this._projectAreas[i]); 
                }
            }
            for( int i = 0; i < removedProjectAreas.Count; i ++ ) {
              RemoveProjectArea( removedProjectAreas[i] );
            }
            return removedProjectAreas;
        }

        internal List<ProjectAreaWorkingCopy> LogOutProjectAreas( ITeamRepository repository ) {

            List<ProjectAreaWorkingCopy> updatedProjectAreas = new List<ProjectAreaWorkingCopy>();
            // Logged-out areas lose their team areas and change state only in memory; nothing is
            // saved here.
            foreach( ProjectAreaWorkingCopy projectArea in this._projectAreas ) {
                if( new RepositoryComparer().Equals( projectArea.Parent, repository  ) ) {
                    projectArea.State = ProjectAreaState.STATE_LOGGED_OUT;
                    projectArea.teamAreas.Clear();
                    updatedProjectAreas.Add( projectArea );
                }
            }
            return updatedProjectAreas;
        }

        internal List<ProjectAreaWorkingCopy> LogInProjectAreas( ITeamRepository repository ) {

            List<ProjectAreaWorkingCopy> updatedProjectAreas = new List<ProjectAreaWorkingCopy>();
            foreach( ProjectAreaWorkingCopy projectArea in this._projectAreas ) {
                ProjectAreaWorkingCopy wCopy = null;
                if( new RepositoryComparer().Equals( projectArea.Parent, repository  ) ) {
                    try {
                        // A TeamRepositoryException leaves wCopy null, so that area is skipped and
                        // keeps its old state.
                        wCopy = _processClient.GetProjectAreaByUUID( repository, projectArea.DTO.ItemId, null );
                    } catch( TeamRepositoryException ) {
                        RTCTrace.Msg(TraceLevel.Error, "Could not find project area with name " + projectArea.DisplayName + ", and UUID " + 
                            projectArea.DTO.ItemId + ", possibly old preference data. Not logging into project area." );
                    }

                    if( wCopy != null ) {
                        // The fetched copy is marked logged in before its state is copied onto the
                        // registered instance.
                        wCopy.State = ProjectAreaState.STATE_LOGGED_IN;
                        // The registered object keeps its identity; only its state and DTO are
                        // replaced and saved, and that object is returned.
                        this.RefreshProjectAreaFromJazzRepository( wCopy, projectArea );
                        updatedProjectAreas.Add( projectArea );
                    }
                }
            }
            return updatedProjectAreas;
        }

        private void InitializeProjectArea( ProjectAreaWorkingCopy projArea ){
            ITeamRepository repo = projArea.Parent;
            // The server is queried only when logged in with valid authentication; otherwise the
            // stored data is kept, marked logged out.
            if( repo.State == TeamRepositoryState.LOGGED_IN && repo.ErrorState == TeamRepositoryErrorState.ERROR_STATE_NONE) {
                try {
                    // The stored copy is replaced by the fetched one, so the fetched object is
                    // what gets registered; on failure the area is left out of the registry
                    // entirely.
                    projArea = _processClient.GetProjectAreaByUUID( repo, projArea.DTO.ItemId, null );
                } catch( TeamRepositoryException ) {
                    RTCTrace.Msg(TraceLevel.Error, "Could not find project area with name " + projArea.DisplayName + ", and UUID " + 
                        projArea.DTO.ItemId + ", possibly old preference data.. Ignoring project area." );
                    return;
                }
                projArea.State = ProjectAreaState.STATE_LOGGED_IN;
            }
            else {
                projArea.State = ProjectAreaState.STATE_LOGGED_OUT;
            }
            // AddProjectArea saves to preferences again and skips an area already registered, but
            // the events below are raised either way.
            this.AddProjectArea( projArea );
            List<ProjectAreaWorkingCopy> changedProjectAreaList = new List<ProjectAreaWorkingCopy>( );
            changedProjectAreaList.Add( projArea );

            // Every initialized area raises a connected event; only logged-in ones also raise a
            // logged-in event, each with a one-item list.
            process.common.events.ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(
                new process.common.events.ProjectAreaOperationEventArgs(changedProjectAreaList) ); 
            
            if (projArea.State == ProjectAreaState.STATE_LOGGED_IN) {
                process.common.events.ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(
                    new process.common.events.ProjectAreaOperationEventArgs(changedProjectAreaList));
            }
        }
    }
}
