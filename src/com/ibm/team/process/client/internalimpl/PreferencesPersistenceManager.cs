using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.tracing;

using com.ibm.team.process.common;
namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Utility class used to persist and retrieve connected project areas from RTC preferences service.
    /// </summary>
    public class ProcessPreferencesPersistenceManager : AbstractPersistenceManager
    {
        /// <summary>
        /// These keys name preference types and attributes in the stored file, so renaming one
        /// stops older saved files from being read.
        /// </summary>
        private String fileName;
        private UserPreferences processPreferences = null;
        private String DEFAULT_PROCESS_PREFS = "process.prefs";
        private String CONNECTEDPROJECTAREA = "connectedprojectarea";
        private String REPOSITORYURI = "repositoryuri";
        private String PROJECTAREAID = "projectareaid";
        private String NAME = "name";
        /// <summary>
        /// COLON joins the repository URI and the item id into the key built by GetKey.
        /// </summary>
        private String COLON = ":";
        private String TEAMARTIFACTSFILTER = "tanfilter";
        private String FILTERTYPE = "type";
        private String REPOSITORY = "repository";
        private String PARENTPA = "parentpa";
        private String PROCESSAREA = "processarea";

        /// <summary>
        /// Package constructor, default file name is process.prefs
        /// </summary>
        internal ProcessPreferencesPersistenceManager()
        {
            fileName = DEFAULT_PROCESS_PREFS;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Initializes the preferences.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void InitializePreferences(String fileName)
        {
            processPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Constructor with fileName of preferences xml.
        /// </summary>
        /// <param name="fileName">preferences file name</param>
        public ProcessPreferencesPersistenceManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// This methods loads the preferences xml into a List of ProjectAreaWorkingCopy instances. A new instance of
        /// ProjectAreaWorkingCopy is created for every connection in the preferences store, the ProjectAreaDTO content
        /// is obtained from the preference entry while the repository is resolved based on the URI of the connection
        /// using ITeamRepositoryClient.GetTeamRepository method and passed in as parameter to the constructor of
        /// ProjectAreaWorkingCopy.
        /// 
        /// NOTE: Use this method if the repository client has already been connected using TeamPlatform.StartupRepositories.
        /// </summary>
        /// <returns>List of ProjectAreaWorkingCopy</returns>
        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences()
        {
            ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();

            return _LoadProjectAreasFromPreferences(teamRepositoryClient);
        }

        /// <summary>
        /// This methods loads the preferences xml into a List of ProjectAreaWorkingCopy instances. A new instance of
        /// ProjectAreaWorkingCopy is created for every connection in the preferences store, the ProjectAreaDTO content
        /// is obtained from the preference entry while the repository is resolved based on the URI of the connection
        /// using ITeamRepositoryClient.GetTeamRepository method and passed in as parameter to the constructor of
        /// ProjectAreaWorkingCopy.
        /// 
        /// NOTE: Use this method if repository client has not been connected using TeamPlatform.StartupRepositories. 
        /// </summary>
        /// <returns>List of ProjectAreaWorkingCopy</returns>
        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
            return _LoadProjectAreasFromPreferences(repositoryClient);
        }

        public TAFilterType GetTeamArtifactsFilterType()
        {
            UserPreference[] preferences = processPreferences.GetPreferences(TEAMARTIFACTSFILTER);
            // If no filter has been saved, ALL is returned.
            if (preferences.Length == 0)
            {
                return TAFilterType.ALL;
            }
            UserPreference preference = preferences[0];
            String type = preference.Get(FILTERTYPE);
            TAFilterType filterType = TAFilterType.ALL;
            // Codes are "0" for ALL, "1" for MYTEAM and "2" for CUSTOM, matching StoreTAFilter; an
            // unknown or null code falls back to ALL.
            switch (type)
            {
                case "0":
                    filterType = TAFilterType.ALL;
                    break;
                case "1":
                    filterType = TAFilterType.MYTEAM;
                    break;
                case "2":
                    filterType = TAFilterType.CUSTOM;
                    break;
            }

            return filterType;
        }

        public Dictionary<String, List<FilterProcessArea>> GetTANCustomFilterGroupedProcessAreas()
        {
            UserPreference[] repositoriesPref = processPreferences.GetPreferences(REPOSITORY);
            Dictionary<String, List<FilterProcessArea>> processAreasMap = new Dictionary<String, List<FilterProcessArea>>();
            if (repositoriesPref.Length == 0)
            {
                return processAreasMap;
            }
            foreach (UserPreference reposPref in repositoriesPref)
            {
                String repositoryURI = reposPref.Id;
                UserPreference[] childPrefs = reposPref.GetAllChildPreferences();
                foreach (var childPref in childPrefs)
                {
                    if (childPref.Type == PROCESSAREA)
                    {
                        // A repository gets an entry only if it has at least one process area
                        // child, so repositories with no process areas do not appear.
                        if (!processAreasMap.ContainsKey(repositoryURI))
                        {
                            processAreasMap.Add(repositoryURI, new List<FilterProcessArea>());
                        }
                        List<FilterProcessArea> processAreas = null;
                        processAreasMap.TryGetValue(repositoryURI, out processAreas);
                        // The last argument sets State to false; StoreTAFilter stores only process
                        // areas whose State is false.
                        processAreas.Add(new FilterProcessArea(repositoryURI, childPref.Get(PARENTPA), childPref.Id,false));
                    }
                }

            }
            return processAreasMap;
        }

        public List<String> GetTANCustomFilterProcessAreas()
        {
            UserPreference[] repositoriesPref = processPreferences.GetPreferences(REPOSITORY);
            List<String> processAreaIds = new List<String>();
            if (repositoriesPref.Length == 0)
            {
                // With no repository preferences this returns null rather than an empty list,
                // while an existing repository with no process areas gives an empty list.
                return null;
            }
            foreach (var reposPref in repositoriesPref)
            {
                UserPreference[] childPrefs = reposPref.GetAllChildPreferences();
                foreach (var childPref in childPrefs)
                {
                    if (childPref.Type == PROCESSAREA)
                    {
                        processAreaIds.Add(childPref.Id);
                    }
                }
                
            }
            return processAreaIds;
        }

        private ProjectAreaWorkingCopy[] _LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
  
            UserPreference[] preferences = processPreferences.GetPreferences(CONNECTEDPROJECTAREA);

            // This becomes false if any stored entry lacks a project area id, which starts the
            // migration below.
            bool mappingExists = true;

            List<ProjectAreaWorkingCopy> projectAreaList = new List<ProjectAreaWorkingCopy>();

            for (int i = 0; i < preferences.Length; i++)
            {
                String repositoryURI = preferences[i].Get(REPOSITORYURI);
                // Entries whose repository cannot be resolved by the client are skipped, and they
                // are dropped if a migration rewrite happens.
                ITeamRepository repository = repositoryClient.GetTeamRepository(repositoryURI);
                if (repository != null)
                {
                    com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO projectArea = new com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO();
                    projectArea.ItemId = preferences[i].Get(PROJECTAREAID);

                    if (projectArea.ItemId == null)
                    {
                        // For older entries without a project area id, the preference's own id is
                        // used as the item id.
                        projectArea.ItemId = preferences[i].Id;
                        mappingExists = false;
                    }

                    projectArea.Name = preferences[i].Get(NAME);

                    ProjectAreaWorkingCopy pWorkingCopy = new ProjectAreaWorkingCopy(repository, projectArea);
                    projectAreaList.Add(pWorkingCopy);
                }
            }

            // This is to migrate to the new format, in which if there is no
            // projectareauuid, then add the current preference before clearing and writing all preferences.
            if (!mappingExists)
            {
                // Migration clears every preference, including the team artifact filter settings,
                // and then writes back only the loaded project areas in the new format.
                processPreferences.ClearPreferences();
                foreach (ProjectAreaWorkingCopy pWorkingCopy in projectAreaList)
                {
                    this.StoreProjectArea(pWorkingCopy);
                }
                // flush it
                this.Save();
            }

            return projectAreaList.ToArray();
        }

        /// <summary>
        /// Stores project area in the preferences.
        /// </summary>
        /// <param name="projectArea">project area to store in preferences</param>
        internal void StoreProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // The key is the repository URI, a colon, then the item id; RemoveProjectArea must
            // build the same key to find the entry.
            UserPreference pref = new UserPreference(CONNECTEDPROJECTAREA, GetKey(projectArea));
            pref.Put(NAME, projectArea.DTO.Name);
            pref.Put(PROJECTAREAID, projectArea.DTO.ItemId);
            pref.Put(REPOSITORYURI, projectArea.Parent.ConnectionInfo.RepositoryURI);
            
            
            processPreferences.UpdatePreference(pref);
       
        }

        public void StoreTAFilter(TAFilterType filterType, Dictionary<String, List<FilterProcessArea>> processItemIds)
        {
            // MYTEAM is saved as "1", ALL as "0", and anything else as "2";
            // GetTeamArtifactsFilterType reads these codes back.
            string typeStr = (filterType.Equals(TAFilterType.MYTEAM)) ? "1" : (filterType.Equals(TAFilterType.ALL)) ? "0" : "2";

            UserPreference pref = new UserPreference(TEAMARTIFACTSFILTER);
            pref.Put(FILTERTYPE, typeStr);
            processPreferences.UpdatePreference(pref);

            // Process areas are written only for a CUSTOM filter, and changing to another type
            // leaves any existing repository preferences in place.
            if (filterType.Equals(TAFilterType.CUSTOM) && processItemIds != null)
            {
                foreach (String repositoryURI in processItemIds.Keys)
                {
                    UserPreference repoPref = new UserPreference(REPOSITORY, repositoryURI);
                    List<FilterProcessArea> processAreas = null;
                    processItemIds.TryGetValue(repositoryURI, out processAreas);
                    // Every key is expected to map to a list; a null list would throw here.
                    foreach (FilterProcessArea processArea in processAreas)
                    {
                        // Only entries with State false are stored as children, so a repository
                        // with none is still stored with no children.
                        if (!processArea.State)
                        {
                            UserPreference childpref = new UserPreference(PROCESSAREA, processArea.ProcessAreaId);
                            childpref.Put(PARENTPA, processArea.ProjectAreaId);
                            repoPref.AddChildPreference(childpref);
                        }
                    }
                    processPreferences.UpdatePreference(repoPref);
                }
            }

        }

        /// <summary>
        /// Removes the preference for project area.
        /// </summary>
        /// <param name="projectArea">project area to remove from preferences</param>
        internal void RemoveProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            processPreferences.RemovePreference(CONNECTEDPROJECTAREA, this.GetKey(projectArea));
            // Removing a connected project area also removes its filter entries, so the filter
            // does not keep process areas for a project area that is no longer connected.
            this.RemoveTANFilterPreference(projectArea);
        }

        private void RemoveTANFilterPreference(ProjectAreaWorkingCopy projectArea)
        {
            // StoreTAFilter keys repository entries by the repository id its callers pass.
            String repositoryURI = projectArea.Parent.RepositoryId;
            UserPreference repoPref = processPreferences.GetPreferences(REPOSITORY, repositoryURI);
            if (repoPref == null)
            {
                return;
            }
            
            List<UserPreference> pas = new List<UserPreference>();
            // no need to see global one
            UserPreference[] allChildPrefs = repoPref.GetAllChildPreferences();
            int size = allChildPrefs.Length;
            foreach (var childPref in allChildPrefs)
            {
                // Get(PARENTPA) must not be null here, or Equals will throw.
                if (childPref.Type == PROCESSAREA && childPref.Get(PARENTPA).Equals(projectArea.DTO.ItemId))
                {                    
                        pas.Add(childPref);
                }
            }
            // If every child belongs to this project area, the whole repository entry is removed
            // instead of leaving an empty one.
            if ((pas.Count >0) && (pas.Count == size))
            {
                processPreferences.RemovePreference(repoPref); 
                return;
            }
            foreach (var pa in pas)
            {
                
                repoPref.RemoveChildPreference(pa);
            }
        }
    

        private String GetKey(ProjectAreaWorkingCopy projectArea)
        {
            return projectArea.Parent.ConnectionInfo.RepositoryURI + COLON + projectArea.DTO.ItemId;
        }

        /// <summary>
        /// Delete existing preferences
        /// </summary>
        public void DeletePreferences()
        {
            processPreferences.DeletePreferences();          
        }


        
        /// <summary>
        /// Save current changes to underlying store
        /// </summary>
        public override void Save()
        {
            // Changes made through Store and Remove stay in memory until Save writes them out.
            processPreferences.Save();
        }
    }
}

namespace com.ibm.team.process.client
{
    /// <summary>
    /// The order of these values is not what gets stored; only the "0"/"1"/"2" codes used in the
    /// persistence manager are saved.
    /// </summary>
    public enum TAFilterType
    {
        ALL,
        MYTEAM,
        CUSTOM
      
    }
}
