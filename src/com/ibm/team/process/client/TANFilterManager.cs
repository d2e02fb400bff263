/*
 * Holds the team-artifact filter settings, a filter type and, per repository, a list of process
 * areas with an on/off state, and turns them into include or exclude lists of process area ids.
 * Settings are loaded lazily from a ProcessPreferencesPersistenceManager, changed in memory by
 * SetFilterType and AddProcessAreaFilter, and written back by SavePreference.
 * GetFilteredProcessAreas builds the lists for one repository, and ShouldNotFilter then decides
 * per process area id whether it stays visible. The flattened exclusion list is cached until the
 * next save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.process.client.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.client {
    /// <summary>
    /// One process area entry of the custom filter, identified by repository, project area and
    /// process area ids, with its on/off state.
    /// </summary>
    public class FilterProcessArea {
        public String RepositoryId { get; set; }
        public String ProjectAreaId { get; set; }
        public String ProcessAreaId { get; set; }
        public Boolean State { get; set; }

        public FilterProcessArea(String repositoryId, String projectAreaId, String processAreaId, Boolean state) {
            this.RepositoryId = repositoryId;
            this.ProjectAreaId = projectAreaId;
            this.ProcessAreaId = processAreaId;
            this.State = state;
        }
    }

    public class TANFilterManager {
        private ProcessPreferencesPersistenceManager prefsManager;
        private TAFilterType filterType;
        /// <summary>
        /// Repository id to its filtered process areas; null until first read through
        /// GetGroupedProcessAreas, and reloaded by SavePreference.
        /// </summary>
        private Dictionary<String, List<FilterProcessArea>> filterProcessAreas;

        /// <summary>
        /// Flattened id lists cached for GetFilteredProcessAreas; SavePreference resets both to
        /// null so they are rebuilt.
        /// </summary>
        private List<String> flatExclusionList;
        private List<String> flatInclusionList;

        private static TANFilterManager instance;

        private TANFilterManager() {
            this.prefsManager = new ProcessPreferencesPersistenceManager();
            this.filterType = this.prefsManager.GetTeamArtifactsFilterType();
            this.filterProcessAreas = null;

            this.flatExclusionList = null;
            this.flatInclusionList = null;
        }

        public static TANFilterManager GetInstance() {
            if (instance == null) {
                instance = new TANFilterManager();
            }

            return instance;
        }

        public TAFilterType GetFilterType() {
            return this.filterType;
        }

        private Dictionary<String, List<FilterProcessArea>> GetGroupedProcessAreas() {
            if (this.filterProcessAreas == null) {
                this.filterProcessAreas = this.prefsManager.GetTANCustomFilterGroupedProcessAreas();
            }

            return this.filterProcessAreas;
        }

        /// <summary>
        /// Expects filterProcessAreas to hold an entry for repositoryId, which AddProcessAreaFilter
        /// ensures. Matches on process area id only: an existing entry just gets its state changed,
        /// otherwise a new entry is appended.
        /// </summary>
        private void UpdateProcessAreaState(String repositoryId, String projectAreaId, String processAreaID, Boolean state) {
            List<FilterProcessArea> processAreas = null;
            this.filterProcessAreas.TryGetValue(repositoryId, out processAreas);
            Boolean updated = false;

            foreach (FilterProcessArea processArea in processAreas) {

                if (processArea.ProcessAreaId.Equals(processAreaID)) {
                    processArea.State = state;
                    updated = true;
                    break;
                }
            }

            if (!updated) {
                processAreas.Add(new FilterProcessArea(repositoryId, projectAreaId, processAreaID, state));
            }
        }

        public void AddProcessAreaFilter(String repositoryId, String projectAreaId, String processAreaID, Boolean state) {
            // The call to GetGroupedProcessAreas loads the map from preferences first, so the
            // following Add works on the loaded map.
            if (!GetGroupedProcessAreas().ContainsKey(repositoryId)) {
                this.filterProcessAreas.Add(repositoryId, new List<FilterProcessArea>());
            }

            UpdateProcessAreaState(repositoryId, projectAreaId, processAreaID, state);
        }

        public void SetFilterType(TAFilterType newFilterType) {
            this.filterType = newFilterType;
        }

        /// <summary>
        /// For ALL and MYTEAM no per-area list is stored, so only the CUSTOM type persists the
        /// grouped map. After saving, the map is reread from preferences so memory matches what was
        /// stored.
        /// </summary>
        public void SavePreference() {
            Dictionary<String, List<FilterProcessArea>> customFilter;
            if (TAFilterType.ALL.Equals(this.filterType) || TAFilterType.MYTEAM.Equals(this.filterType)) {
                customFilter = null;
            } else {
                customFilter = this.filterProcessAreas;
            }

            this.prefsManager.StoreTAFilter(this.filterType, customFilter);
            this.prefsManager.Save();
            this.filterProcessAreas = this.prefsManager.GetTANCustomFilterGroupedProcessAreas();

            this.flatInclusionList = null;
            this.flatExclusionList = null;
        }

        public List<String> GetFilterProcessAreaFlatList() {
            List<String> flatProcessAreas = new List<String>();
            // Ids from every repository go into one list, in dictionary order, regardless of each
            // entry's State.
            if (GetGroupedProcessAreas().Count == 0) {
                return flatProcessAreas;
            }

            foreach (String repo in this.filterProcessAreas.Keys) {
                List<FilterProcessArea> processAreas = null;
                this.filterProcessAreas.TryGetValue(repo, out processAreas);
                foreach (FilterProcessArea pa in processAreas) {
                    flatProcessAreas.Add(pa.ProcessAreaId);
                }
            }

            return flatProcessAreas;
        }

        /// <summary>
        /// With both lists empty everything shows. Otherwise an id shows if it is in a non-empty
        /// include list, or if the exclude list is non-empty and lacks it. For example, include
        /// empty and exclude {A}: B returns true, A false; include {A} and exclude empty: B returns
        /// false.
        /// </summary>
        public bool ShouldNotFilter(String processAreaId, IList<String> includeProcessAreas, IList<String> excludeProcessAreas) {
            if (includeProcessAreas.Count > 0 || excludeProcessAreas.Count > 0) {
                if (includeProcessAreas.Count > 0 && includeProcessAreas.Contains(processAreaId)) {
                    //requires inclusion
                    return true;
                } else if (excludeProcessAreas.Count > 0 && !excludeProcessAreas.Contains(processAreaId)) {
                    //is allowed to show
                    return true;
                }
            } else {
                //there is no filtering
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both out lists start empty, so the ALL type yields no filtering. CUSTOM uses every id in
        /// the custom filter as an exclusion; MYTEAM includes the project and team areas returned
        /// for the current logged-in contributor.
        /// </summary>
        public void GetFilteredProcessAreas(ITeamRepository repository, out IList<String> includeProcessAreas, out IList<String> excludeProcessAreas, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.APPLYING_TAN_FILTERS, 100);

            try {
                excludeProcessAreas = new List<String>();
                includeProcessAreas = new List<String>();
                if (TAFilterType.CUSTOM.Equals(this.GetFilterType())) {
                    if (this.flatExclusionList == null) {
                        this.flatExclusionList = this.GetFilterProcessAreaFlatList();
                    }

                    // The cached list itself is handed out, not a copy.
                    excludeProcessAreas = this.flatExclusionList;
                } else if (TAFilterType.MYTEAM.Equals(this.filterType)) {
                    if (this.flatInclusionList != null) {
                        includeProcessAreas = this.flatInclusionList;
                    }

                    Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                    IProcessClient client = ProcessFactory.GetProcessClient();

                    // With no logged-in contributor the include list stays as set above, so with
                    // no other ids everything shows through ShouldNotFilter.
                    if (currentUser != null) {
                        List<Wrapper> processAreas = client.GetProcessAreasForUser(repository, currentUser.UserId);
                        if (processAreas != null) {
                            foreach (Wrapper pw in processAreas) {
                                // Only project and team area wrappers contribute ids; other
                                // wrapper kinds are skipped.
                                if (pw is ProjectAreaWrapper) {
                                    ProjectAreaWrapper projAreaWrapper = pw as ProjectAreaWrapper;
                                    includeProcessAreas.Add(projAreaWrapper.ItemId);
                                } else if (pw is TeamAreaWrapper) {
                                    TeamAreaWrapper teamAreaWrapper = pw as TeamAreaWrapper;
                                    includeProcessAreas.Add(teamAreaWrapper.ItemId);
                                }
                            }
                        }
                    }
                }
            } finally {
                monitor.Done();
            }
        }
    }
}
