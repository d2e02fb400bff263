using System.Collections.Generic;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    /// <summary>
    /// This class provides methods to interact with the history graph user preferences.
    /// History graph user preferences are stored in the preference file named <code>historygraph.prefs</code>.
    /// </summary>
    public class HistoryGraphPreferencePersistenceManager : AbstractPersistenceManager
    {
        /// <summary>
        /// The preference file name.
        /// </summary>
        private string fileName;

        /// <summary>
        /// The preference manager instance used to read/write history preference from/to the history preference file.
        /// </summary>
        private UserPreferences historyGraphPreferences;

        private string DEFAULT_HISTORY_GRAPH_PREFS = "historygraph.prefs";
        private string REPOSITORYID = "repositoryid";
        private string HISTORY_GRAPH = "component";
        private string CONTEXTID = "contextid";
        private string EXTRA_PARAMS = "extraparams";
        private string VALUE = "value";

        public HistoryGraphPreferencePersistenceManager()
        {
            this.fileName = DEFAULT_HISTORY_GRAPH_PREFS;
            InitializePreferences(this.fileName);
        }

        private void InitializePreferences(string fileName)
        {
            historyGraphPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Retrieves the saved History Graph
        /// for the specified repository and component.
        /// Returns null if no history graph was saved for them.
        /// </summary>
        /// <param name="repositoryId">The specified repository id.</param>
        /// <param name="componentId">The specified component uuid.</param>
        /// <returns></returns>
        public HistoryGraph GetHistoryGraph(string repositoryId, string componentId)
        {
            // Each repository id maps to one preference node; a missing repository or component
            // node yields null rather than an empty graph.
            UserPreference repositoryPref = historyGraphPreferences.GetPreferences(REPOSITORYID, repositoryId);
            if (repositoryPref == null)
            {
                return null;
            }
            UserPreference historyPref = repositoryPref.GetChildPreference(HISTORY_GRAPH, componentId);
            if (historyPref == null)
            {
                return null;
            }
            // Context ids are read back in stored order, which SaveHistoryGraph writes reversed,
            // so the list returned here runs opposite to the list that was saved.
            UserPreference[] contextIdPrefs = historyPref.GetAllChildPreferencesOfType(CONTEXTID);
            UserPreference[] extraParamPrefs = historyPref.GetAllChildPreferencesOfType(EXTRA_PARAMS);
            HistoryGraph history = new HistoryGraph();
            history.RepositoryId = repositoryId;
            history.ComponentId = componentId;
            history.ContextIds = new List<string>();
            foreach (UserPreference pref in contextIdPrefs)
            {
                history.ContextIds.Add(pref.Id);
            }

            // ExtraParams stays null when no extra parameter children exist, so callers must check
            // for null rather than an empty list.
            if (extraParamPrefs.Length > 0)
            {
                history.ExtraParams = new List<string>();

                foreach (UserPreference pref in extraParamPrefs)
                {
                    // Each extra parameter child keeps its text under the VALUE key, matching how
                    // SaveHistoryGraph writes it.
                    history.ExtraParams.Add(pref.Get(this.VALUE));
                }
            }
            return history;
        }

        /// <summary>
        /// Saves a History Graph in the preferences
        /// by repository id and component id.
        /// </summary>
        /// <param name="graph">The history graph to save.</param>
        public void SaveHistoryGraph(HistoryGraph graph)
        {
            // first check if repository has an entry in the preferences
            UserPreference repositoryPreference = historyGraphPreferences.GetPreferences(REPOSITORYID, graph.RepositoryId);

            // A repository without an entry gets a fresh node here, which reaches the preference
            // store only through UpdatePreference at the end.
            if(repositoryPreference == null)
            {
                repositoryPreference = new UserPreference(REPOSITORYID, graph.RepositoryId);
            }

            // check if the component exists and remove it
            UserPreference historyPreference = repositoryPreference.GetChildPreference(HISTORY_GRAPH, graph.ComponentId);

            // The old component node is removed and rebuilt so that stale context ids and extra
            // parameters from an earlier save do not survive alongside the new ones.
            if(historyPreference != null)
            {
                repositoryPreference.RemoveChildPreference(historyPreference);
            }
            
            historyPreference = new UserPreference(HISTORY_GRAPH, graph.ComponentId);

            repositoryPreference.AddChildPreference(historyPreference);
            
            // the context ids are saved in reversed order
            List<string> temp = new List<string>();
            // The copy keeps graph.ContextIds unchanged while the stored order is reversed; for
            // ids A, B, C the children are written as C, B, A.
            temp.AddRange(graph.ContextIds);
            temp.Reverse();
            foreach (string element in temp)
            {
                historyPreference.AddChildPreference(new UserPreference(CONTEXTID, element));
            }

            // Extra parameters are written only when present, so an empty list and null both read
            // back as null.
            if(graph.ExtraParams != null && graph.ExtraParams.Count > 0)
            {
                foreach (string element in graph.ExtraParams)
                {
                    UserPreference extraParam = new UserPreference(EXTRA_PARAMS);
                    extraParam.Put(VALUE, element);
                    historyPreference.AddChildPreference(extraParam);
                }
            }

            // finally, update settings
            historyGraphPreferences.UpdatePreference(repositoryPreference);
        }

        /// <summary>
        /// Saves all the pending preferences to the preference file.
        /// </summary>
        public override void Save()
        {
            // Changes made by SaveHistoryGraph are written to the preference file only when this
            // is called.
            historyGraphPreferences.Save();
        }
    }
}
