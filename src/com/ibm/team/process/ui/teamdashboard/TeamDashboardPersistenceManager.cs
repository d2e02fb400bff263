/*
 * Keeps the team dashboard's section settings in one preferences file, under a single top-level
 * "sections" node whose children are the per-section preferences, looked up by type and id. A
 * process-wide instance is built lazily against the default file, or replaced through
 * CreateInstance with another file name. Each add or delete edits the children of that node,
 * pushes the node back into the file's preferences and writes the file at once. An in-memory
 * dictionary maps dashboard expander items to their preference so a section can be found or
 * removed by its UI item; it is never persisted.
 */
using System;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.usercontrols.expander;

namespace com.ibm.team.process.ui.teamdashboard
{
    public class TeamDashboardPersistenceManager : AbstractPersistenceManager
    {
        /// <summary>
        /// Null until the first read of Instance or a call to CreateInstance.
        /// </summary>
        private static TeamDashboardPersistenceManager instance = null;

        public static TeamDashboardPersistenceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    return instance = new TeamDashboardPersistenceManager();
                }
                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Call this before anything reads Instance if another file is wanted. Otherwise earlier
        /// readers keep the default-file manager, and building that manager may already have
        /// written a sections node into the default file.
        /// </summary>
        public static void CreateInstance(string fileName)
        {
            TeamDashboardPersistenceManager.Instance = new TeamDashboardPersistenceManager(fileName);
        }

        private TeamDashboardPersistenceManager() : this(DEFAULT_TEAMDASHBOARD_PREF_FILE) { }

        private const string DEFAULT_TEAMDASHBOARD_PREF_FILE = "teamdashboard.prefs";
        private const string SECTIONS_NODE_NAME = "sections";
        private const string SECTION_NODE_DEFAULT_ID = "default";

        public static readonly string SECTION_TYPE_QUERY = "multiquery";

        public static readonly string SECTION_TYPE_EXPRESSION = "expression";

        public static readonly string SECTION_TYPE_EVENT_LOG = "eventlog";

        public static readonly string SECTION_TYPE_EVENT = "eventnews";

        public static readonly string SECTION_TYPE_CURRENT_WORK = "currentwork";

        public static readonly string SECTION_TYPE_FUTURE_WORK = "futurework";

        public static readonly string SECTION_TYPE_APPROVAL_PENDING = "approvalpending";

        public static readonly string SECTION_TYPE_APPROVAL_REQUEST = "approvalrequest";

        public const string VIEW_ID = "id";
        public const string VIEW_REPOSITORY_UUID = "repositoryuuid";
        public const string VIEW_PROJECT_AREA_CONF = "projectareaconf";
        public const string VIEW_PRIORITY = "priority";
        public const string VIEW_REFRESH_INTERVAL = "refreshInterval";
        public const string VIEW_VISIBILITY = "visibility";
        public const string VIEW_EXPANDED = "expanded";
        public const string VIEW_GROUPBY = "groupby";
        public const string VIEW_ITEMID = "itemId";
        public const string VIEW_QUERY = "query";
        public const string VIEW_REPOSITORY = "repository";
        public const string VIEW_PROJECT_AREA_UUID = "projectAreaUUID";
        public const string VIEW_NAME = "name";
        public const string VIEW_ORDER = "order";
        public const string VIEW_SHOW_AS = "showAs";

        private UserPreferences teamDashboardPreferences;
        /// <summary>
        /// The one node that every read and edit here goes through. It is handed back to
        /// UpdatePreference before each save so that child changes reach the file.
        /// </summary>
        private UserPreference topLevelSectionsNode;

        private TeamDashboardPersistenceManager(String fileName)
        {
            InitializePreferences(fileName);
        }

        private void InitializePreferences(String fileName)
        {
            // The whole preferences file for the given name. Only its first "sections" node is
            // used.
            teamDashboardPreferences = UserPreferences.GetCurrentPreferences(fileName);
            UserPreference[] prefs = teamDashboardPreferences.GetPreferences(SECTIONS_NODE_NAME);
            // On first use the file has no sections node, so one with id "default" is created and
            // saved immediately. Constructing the manager can therefore write to disk.
            if (prefs.Length == 0)
            {
                topLevelSectionsNode = new UserPreference(SECTIONS_NODE_NAME, SECTION_NODE_DEFAULT_ID);
                teamDashboardPreferences.AddPreference(topLevelSectionsNode);
                Save();
            }
            else
            {
                topLevelSectionsNode = prefs[0];
            }
        }

        public UserPreference[] GetPreferencesOfType(String type)
        {
            // Only the sections node is searched, so preferences stored elsewhere in the file are
            // not returned.
            return topLevelSectionsNode.GetAllChildPreferencesOfType(type);
        }

        public UserPreference GetPreferenceFromTypeAndId(String type, String id)
        {
            return topLevelSectionsNode.GetChildPreference(type, id);
        }

        /// <summary>
        /// For callers that changed a child preference in place. It re-registers the sections node
        /// and writes the file.
        /// </summary>
        public void UpdatePreferences()
        {
            teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
            Save();
        }

        public void DeletePreference(AbstractExpanderItem section)
        {
            // The lookup uses only the cache. A section never registered through
            // AddPreference(section, ...) or UpdatePreferenceInCache yields null, so nothing is
            // deleted even if its preference is in the file.
            UserPreference preference = GetPreferenceForSection(section);
            if (preference != null)
            {
                this.cache.Remove(section);
                topLevelSectionsNode.RemoveChildPreference(preference);
                teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
                Save();
            }

        }

        /// <summary>
        /// Removes the preference from the file but leaves any cache entry that still points at it.
        /// </summary>
        public void DeletePreference(UserPreference preference)
        {
            if (preference != null)
            {
                topLevelSectionsNode.RemoveChildPreference(preference);
                teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
                Save();
            }
        }

        /// <summary>
        /// Maps each dashboard section to its preference. It is filled by AddPreference(section,
        /// ...) and UpdatePreferenceInCache, and emptied per section only by
        /// DeletePreference(section).
        /// </summary>
        private System.Collections.Generic.Dictionary<AbstractExpanderItem, UserPreference> cache = new System.Collections.Generic.Dictionary<AbstractExpanderItem, UserPreference>();

        public UserPreference GetPreferenceForSection(AbstractExpanderItem section)
        {
            if (cache.ContainsKey(section))
                return cache[section];
            return null;
        }

        public void AddPreference(AbstractExpanderItem section, UserPreference preference)
        {
            // Dictionary.Add throws for a section that already has an entry. This happens before
            // the node or the file is touched, so nothing is written in that case.
            cache.Add(section, preference);
            topLevelSectionsNode.AddChildPreference(preference);
            teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
            Save();
        }

        public void AddPreference(UserPreference preference)
        {
            topLevelSectionsNode.AddChildPreference(preference);
            teamDashboardPreferences.UpdatePreference(topLevelSectionsNode);
            Save();
        }

        public void UpdatePreferenceInCache(AbstractExpanderItem section, UserPreference preference)
        {
            // Only adds a cache entry. If the section already has one, Dictionary.Add throws
            // instead of replacing it. The file is not changed.
            cache.Add(section, preference);
        }

        /// <summary>
        /// Every method here that changes the sections node ends with this call, so each change is
        /// written on its own.
        /// </summary>
        public override void Save()
        {
            teamDashboardPreferences.Save();
        }

    }
}
