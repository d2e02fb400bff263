/*
 * Keeps a history of used sandboxes in a preference file. Each sandbox is a "sandboxentry"
 * preference matched by Id against the display name, ignoring case; it holds a timestamp and a
 * display name, plus child preferences for tracked workspaces, a filter and a show-flow-targets
 * flag. The shared instance uses the default file, and the public constructor points the same
 * logic at another file. Reads use the in-memory UserPreferences object loaded at construction,
 * and GetSandboxHistory reloads that object from disk first. Writes change the in-memory object
 * and then either call Save directly or go through MergeAndSave, which reloads the file and joins
 * its entries with the in-memory ones before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.preferences;
using co = com.ibm.team.foundation.core.tracing;
using ft = com.ibm.team.filesystem.common.events;

namespace com.ibm.team.filesystem.common.preferences
{
    /// <summary>
    /// Class to handle loading, storing and deletion of sandbox history entries.
    /// </summary>
    public class SandboxHistoryPersistenceManager : AbstractPersistenceManager
    {
        /// <summary>
        /// Singleton for the preference management
        /// </summary>
        public static SandboxHistoryPersistenceManager DefaultInstance
        {
            get
            {
                // Creates the shared instance lazily under a lock, so concurrent first calls get
                // the same object.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxHistoryPersistenceManager();
                    }
                }
                return instance;
            }
        }

        private SandboxHistoryPersistenceManager()
        {
            // The shared instance always uses the default file name.
            fileName = DEFAULT_SANDBOX_HISTORY_PREFS;
            InitializePreferences(fileName);
        }
        private void InitializePreferences(string fileName)
        {
            // Every other method reads and writes the object loaded here, until GetSandboxHistory
            // replaces it with a reload.
            sandboxHistoryPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }
        /// <summary>
        /// Custom constructor to re-use this class for other sandbox history purposes such as filter persistence
        /// </summary>
        /// <param name="fileName"></param>
        public SandboxHistoryPersistenceManager(string fileName)
        {
            // An instance built this way keeps its own preference object for its own file,
            // separate from DefaultInstance.
            this.fileName = fileName;
            InitializePreferences(fileName);
        }
        /// <summary>
        /// Get the sandbox History from the last session
        /// </summary>
        /// <returns></returns>
        public List<SandboxWorkingCopy> GetSandboxHistory()
        {
            // Reloading picks up entries written since construction, for example by another
            // instance. It also replaces the in-memory object that later writes use.
            sandboxHistoryPreferences = UserPreferences.ReloadCurrentPreferences(fileName);
            UserPreference[] sandboxHistoryPreference = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            List<SandboxWorkingCopy> sandboxHistoryList = new List<SandboxWorkingCopy>();

            for (int i = 0; i < sandboxHistoryPreference.Length; i++)
            {
                string displayName = (sandboxHistoryPreference[i].Get(DISPLAYNAME));

                //supporting for sandboxes in repository format
                if (String.IsNullOrEmpty(displayName))
                {
                    // Entries without a displayname value fall back to their preference Id as the
                    // name.
                    displayName = sandboxHistoryPreference[i].Id;
                }
                SandboxWorkingCopy sandboxHistoryEntry = new SandboxWorkingCopy(displayName, sandboxHistoryPreference[i].Get(TIMESTAMP));
                // Each entry is inserted in place, so the list comes back newest first by
                // timestamp string.
                InsertHistoryEntryByTime(sandboxHistoryList, sandboxHistoryEntry);
            }
            return sandboxHistoryList;
        }
        /// <summary>
        /// Requests to store passed sandbox history list
        /// </summary>
        /// <param name="historyList"></param>
        public void StoreSandboxHistoryEntry(List<SandboxWorkingCopy> historyList)
        {
            // Clears everything first so the stored set matches the list exactly. Each entry is
            // then re-added with a per-entry merge; entries not in the list are then dropped and
            // the result is saved without a further merge.
            sandboxHistoryPreferences.ClearPreferences();

            // Each call merges and saves on its own, so a list of n entries reloads and writes the
            // file n times before the final Save.
            foreach (SandboxWorkingCopy entry in historyList)
            {
                StoreSandboxHistoryEntry(entry);
            }
            // Merging brings back entries from the file that the clear removed. This pass drops
            // any entry whose Id matches no display name in the list.
            foreach (UserPreference pref in sandboxHistoryPreferences.GetPreferences(HISTORYENTRY))
            {
                if (!historyList.Any(e => pref.Id != null && string.Equals(pref.Id, e.DisplayName, StringComparison.OrdinalIgnoreCase)))
                {
                    sandboxHistoryPreferences.RemovePreference(pref);
                }
            }
            Save();
        }

        /// <summary>
        /// Store single sandbox history entry
        /// </summary>
        /// <param name="sandbox"></param>
        public void StoreSandboxHistoryEntry(SandboxWorkingCopy sandbox)
        {
            UserPreference historyEntryPref;
            UserPreference[] trackedworkspaces = null;
            UserPreference[] filterPreferences = null;
            UserPreference[] preferFlowTargets = null;

            // Child preferences are read before the old entry is deleted, so tracked workspaces,
            // filters and the flow-target flag carry over to the rebuilt entry.
            if (HistoryEntryExists(sandbox, out historyEntryPref))
            {
                trackedworkspaces = historyEntryPref.GetAllChildPreferencesOfType(TRACKEDWORKSPACE);
                filterPreferences = historyEntryPref.GetAllChildPreferencesOfType(SANDBOXFILTER);
                preferFlowTargets = historyEntryPref.GetAllChildPreferencesOfType(SHOWFLOWTARGETS);
                //If exists, just delete it from the list.It will be readded shortly and 
                //will be ordered appropriately in the UI
                DeleteHistoryEntryinPreference(sandbox);
            }

            // The Id is the display name in lower case, and the original case is kept in the
            // displayname value. Lookups ignore case, so "MySandbox" and "mysandbox" reach the
            // same entry.
            UserPreference historyEntryPreference = new UserPreference(HISTORYENTRY, sandbox.DisplayName.ToLower());
            // This is the timestamp string that GetSandboxHistory sorts by and MergeAndSave
            // compares.
            historyEntryPreference.Put(TIMESTAMP, sandbox.LastUsedTime);
            historyEntryPreference.Put(DISPLAYNAME, sandbox.DisplayName);
            if (trackedworkspaces != null && trackedworkspaces.Length > 0)
            {
                foreach (UserPreference pref in trackedworkspaces)
                {
                    historyEntryPreference.AddChildPreference(pref);
                }
            }
            if (filterPreferences != null && filterPreferences.Length > 0)
            {
                foreach (UserPreference pref in filterPreferences)
                {
                    historyEntryPreference.AddChildPreference(pref);
                }
            }
            if (preferFlowTargets != null && preferFlowTargets.Length > 0)
            {
                // Only the first show-flow-targets child is carried over.
                UserPreference pref = preferFlowTargets[0];
                historyEntryPreference.AddChildPreference(pref);
            }
            sandboxHistoryPreferences.UpdatePreference(historyEntryPreference);
            // The merge keeps entries that another writer added to the file since it was last
            // loaded.
            MergeAndSave();

        }
        /// <summary>
        /// Deletes the entries passed from the entries existing in preferences
        /// </summary>
        /// <param name="historyList"></param>
        public void RemoveSandboxHistoryEntry(List<SandboxWorkingCopy> historyList)
        {

            // Unlike the single-entry overload, no removal event is raised here.
            foreach (SandboxWorkingCopy sandbox in historyList)
            {
                DeleteHistoryEntryinPreference(sandbox);
            }
            // Save is used rather than MergeAndSave because merging would add the deleted entries
            // back from the file.
            Save();
        }

        /// <summary>
        /// Deletes the passed sandbox from the entries existing in preferences
        /// </summary>
        /// <param name="historyEntry"></param>
        public void RemoveSandboxHistoryEntry(SandboxWorkingCopy historyEntry)
        {
            DeleteHistoryEntryinPreference(historyEntry);
            // Subscribers receive only the display name, wrapped by the mediator in a new
            // SandboxWorkingCopy.
            ft.FilesystemEventMediator.DefaultInstance.OnSandboxRemoved(historyEntry.DisplayName);
            Save();
        }
        /// <summary>
        /// Deletes the history storing file
        /// </summary>
        public void DeletePreferences()
        {
            sandboxHistoryPreferences.DeletePreferences();
        }
        /// <summary>
        /// Clears all the preferences in history storing file to reduce i/o to the file
        /// </summary>
        public void ClearPreferences()
        {
            // Nothing here saves; StoreSandboxHistoryEntry(list) uses this same clear before
            // rebuilding the set.
            sandboxHistoryPreferences.ClearPreferences();
        }

        /// <summary>
        /// Saves the current sandbox history
        /// </summary>
        public override void Save()
        {
            // Unlike MergeAndSave, this does not reload the file first.
            sandboxHistoryPreferences.Save();
        }

        /// <summary>
        /// Merges all the preferences from the different Istances if the timestamps match
        /// </summary>
        private void MergeAndSave()
        {
            MergeAndSave(HISTORYENTRY);
        }
        /// <summary>
        /// extend to merge and save for a given perference type
        /// </summary>
        /// <param name="prefType"></param>
        private void MergeAndSave(string prefType)
        {
            try
            {
                // internalPrefs is this instance's in-memory view; externalPrefs is what the file
                // holds right now.
                UserPreference[] internalPrefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
                UserPreference[] externalPrefs = UserPreferences.ReloadCurrentPreferences(fileName).GetPreferences(prefType);

                List<UserPreference> mergedPreferenceList = new List<UserPreference>();

                if (externalPrefs != null)
                {
                    foreach (UserPreference externalPref in externalPrefs)
                    {
                        //Check if the entry exists in the permanent storage file
                        UserPreference internalStoragePref = GetMatchingEntryFromPreferenceList(externalPref);
                        // When an entry is in both places, the in-memory one is kept and ends up
                        // with the later timestamp. With in-memory "100" and file "200", it is
                        // added here with "200". With in-memory "300" and file "200", it is
                        // skipped here and added by the next loop with "300".
                        if (internalStoragePref != null)
                        {
                            //If entry from.sandboxhistory exists in the permanent_storage this means that
                            //this entry had been deleted by the other process and should not be included
                            //in the new permanent storage file if the timestamp match
                            string externalTimestamp = externalPref.Get(TIMESTAMP);
                            if (internalStoragePref.Get(TIMESTAMP).CompareTo(externalTimestamp) <= 0)
                            {
                                internalStoragePref.Put(TIMESTAMP, externalTimestamp);
                                mergedPreferenceList.Add(internalStoragePref);
                            }
                        }
                        else // preference does not exist in internal storage
                        {
                            //pref exists externally but not internally so add it
                            mergedPreferenceList.Add(externalPref);
                        }
                    }

                    //checking for entries in current sandbox list that do not exist in merged preference list
                    foreach (UserPreference internalPref in internalPrefs)
                    {
                        // This adds in-memory entries that the first loop did not add, whether
                        // they are newer than the file or absent from it. An entry with a null Id
                        // never matches, so it is always added.
                        bool exists = false;
                        string internalid = internalPref.Id;
                        for (int i = 0; i < mergedPreferenceList.Count; i++)
                        {
                            if (internalid != null && string.Equals(internalid, mergedPreferenceList[i].Id, StringComparison.OrdinalIgnoreCase))
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            mergedPreferenceList.Add(internalPref);
                        }
                    }
                }
                else
                {
                    // With no entries of this type in the file, the in-memory entries are written
                    // as they are.
                    mergedPreferenceList.AddRange(internalPrefs);
                }

                foreach (UserPreference preference in mergedPreferenceList)
                {
                    // The merged entries are written into the in-memory set, so later reads see
                    // the joined result.
                    sandboxHistoryPreferences.UpdatePreference(preference);
                }
                sandboxHistoryPreferences.Save();
            }
            catch (Exception e)
            {
                // Failures in reload or save are only traced as warnings, so callers are not told
                // that the save failed.
                RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception saving sandbox history " + e);
            }
        }

        /// <summary>
        /// Walks back from the end past every entry whose timestamp compares lower, then inserts.
        /// For ["300","100"], inserting "200" stops at index 1 and gives ["300","200","100"]. An
        /// equal timestamp goes after the existing one.
        /// </summary>
        private void InsertHistoryEntryByTime(List<SandboxWorkingCopy> historyList, SandboxWorkingCopy data)
        {
            // Insert preference in list sorted in descending order.			
            int posn = historyList.Count;
            while (posn > 0 && string.Compare(historyList[posn - 1].LastUsedTime, data.LastUsedTime) < 0)
            {
                posn--;
            }
            historyList.Insert(posn, data);
        }

        /// <summary>
        /// Removes every entry whose Id matches the display name, ignoring case, not just the
        /// first; entries with a null Id are skipped.
        /// </summary>
        private void DeleteHistoryEntryinPreference(SandboxWorkingCopy entry)
        {
            UserPreference[] sandboxHistoryPreference = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            for (int i = 0; i < sandboxHistoryPreference.Length; i++)
            {
                string id = sandboxHistoryPreference[i].Id;
                if (id != null && string.Equals(id, entry.DisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    sandboxHistoryPreferences.RemovePreference(sandboxHistoryPreference[i]);
                }
            }
        }
        /// <summary>
        /// Returns true with the first matching entry, or false with historyEntry set to null.
        /// </summary>
        private bool HistoryEntryExists(SandboxWorkingCopy entry, out UserPreference historyEntry)
        {
            string sandboxDisplayName = entry.DisplayName;
            historyEntry = GetMatchingPreference(sandboxDisplayName);

            if (historyEntry != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first in-memory history entry whose Id equals the name, ignoring case, or
        /// null when none does.
        /// </summary>
        private UserPreference GetMatchingPreference(string sandboxDisplayName)
        {
            UserPreference[] sandboxHistoryPreference = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            for (int i = 0; i < sandboxHistoryPreference.Length; i++)
            {
                string id = sandboxHistoryPreference[i].Id;
                if (id != null && string.Equals(id, sandboxDisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    return sandboxHistoryPreference[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the in-memory entry that has the same Id as an entry read from the file.
        /// </summary>
        private UserPreference GetMatchingEntryFromPreferenceList(UserPreference entry)
        {
            string sandboxDisplayName = entry.Id;
            return GetMatchingPreference(sandboxDisplayName);
        }

        /// <summary>
        /// These names are the element types and attribute keys in the preference file; lookups
        /// under a changed name would not find entries written under the old one.
        /// </summary>
        private string TIMESTAMP = "time";
        private string DEFAULT_SANDBOX_HISTORY_PREFS = "sandbox.prefs";
        private string HISTORYENTRY = "sandboxentry";
        private string DISPLAYNAME = "displayname";
        private string COMPONENTIDS = "componentids";
        private string COMPONENTIDDATA = "componentiddata";
        private string PREDEFINEDFILTER = "predefinedfilter";
        private string SANDBOXFILTER = "sandboxfilter";
        private string TRACKEDWORKSPACE = "workspace";
        private string TRACKEDWORKSPACEREPOSITORY = "repository";
        private string TRACKEDWORKSPACEID = "workspaceid";
        private string SHOWFLOWTARGETS = "showflowtargets";
        private string SHOW = "show";
        
        private static object lockinstance = new Object();
        /// <summary>
        /// DefaultInstance locks on this object.
        /// </summary>
        private static object lockInstance = new Object();
        private static SandboxHistoryPersistenceManager instance = null;

        /// <summary>
        /// The in-memory preference set that all reads and writes use; GetSandboxHistory replaces
        /// it.
        /// </summary>
        private UserPreferences sandboxHistoryPreferences;
        private string fileName;


        /// <summary>
        /// adds the componentid and predefinedfilter needed to filter a sandbox to SandboxHistoryEntry
        /// </summary>
        /// <param name="data"></param>
        public void AddFilterDataToSandbox(FilterStorageData data)
        {
            string sandbox = data.Sandbox;
            int predefinedFilter = data.PreDefinedFilter;
            string[] componentItemIds = data.ComponentItemIds;
            // The filter child has a fixed type and Id, the same for every sandbox. A nonzero
            // predefined filter is stored alone, and the component ids are then ignored.
            UserPreference preferencedocument = new UserPreference(SANDBOXFILTER, SANDBOXFILTER);
            if (predefinedFilter != 0)
            {
                preferencedocument.Put(PREDEFINEDFILTER, predefinedFilter.ToString());
            }
            else
            {
                // With filter 0, one child per component id is stored, each keyed and valued by
                // the id itself.
                if (componentItemIds != null && componentItemIds.Length > 0)
                {
                    foreach (string item in componentItemIds)
                    {
                        UserPreference itempreference = new UserPreference(COMPONENTIDS, item);
                        itempreference.Put(COMPONENTIDDATA, item);
                        preferencedocument.AddChildPreference(itempreference);
                    }
                }
            }

            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                // Only the first entry whose Id matches is changed. If none matches, nothing is
                // attached, but the merge and save still run.
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    prefs[i].RemoveChildPreference(preferencedocument);
                    prefs[i].AddChildPreference(preferencedocument);
                    sandboxHistoryPreferences.UpdatePreference(prefs[i]);
                    break;
                }
            }
            MergeAndSave();
            //Get Current Preferences
            UserPreference[] fsCommonPreferences = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
        }

        /// <summary>
        /// retrieve the filter storage data object for a sandbox
        /// </summary>
        /// <param name="sandbox"></param>
        /// <returns></returns>
        public FilterStorageData GetFilterDataForSandbox(string sandbox)
        {
            List<string> componentids = new List<string>();
            // With no matching entry or filter child, the result is filter 0 with an empty id
            // array.
            FilterStorageData filterdata = new FilterStorageData(sandbox, componentids.ToArray(), 0);
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                // The loop does not stop at a match, so every matching entry contributes.
                // Component ids collect across all filter children, and the last non-empty
                // predefined filter wins.
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    UserPreference[] childPrefs = prefs[i].GetAllChildPreferencesOfType(SANDBOXFILTER);
                    if (childPrefs != null && childPrefs.Length > 0)
                    {
                        foreach (UserPreference child in childPrefs)
                        {
                            string predefinedFilterStr = child.Get(PREDEFINEDFILTER);
                            if (!String.IsNullOrEmpty(predefinedFilterStr))
                            {
                                // Int32.Parse throws if the stored value is not a whole number.
                                filterdata.PreDefinedFilter = Int32.Parse(predefinedFilterStr);
                            }
                            UserPreference[] idPrefs = child.GetAllChildPreferencesOfType(COMPONENTIDS);
                            if (idPrefs != null && idPrefs.Length > 0)
                            {
                                foreach (UserPreference prefItem in idPrefs)
                                {
                                    string idStr = prefItem.Get(COMPONENTIDDATA);
                                    componentids.Add(idStr);
                                }
                            }
                        }
                    }
                }
            }
            filterdata.ComponentItemIds = componentids.ToArray();
            return filterdata;
        }
        /// <summary>
        /// stores whether to show all flowTargets or only accepted in the ChangeSet UI
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="showAllFlowTargets"></param>
        public void SetShowFlowTargetsForSandbox(string sandbox, bool showAllFlowTargets)
        {
            UserPreference preferencedocument = new UserPreference(SHOWFLOWTARGETS, SHOWFLOWTARGETS);
            // Stored as "True" or "False", the form bool.Parse reads back in
            // GetShowFlowTargetsForSandbox.
            preferencedocument.Put(SHOW, showAllFlowTargets.ToString());
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    prefs[i].RemoveChildPreference(preferencedocument);
                    prefs[i].AddChildPreference(preferencedocument);
                    sandboxHistoryPreferences.UpdatePreference(prefs[i]);
                    break;
                }
            }
            MergeAndSave();
            //get current preferences
            UserPreference[] fsCommonPreferences = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
        }

        /// <summary>
        /// Returns false when no entry or flag child exists. Only the first flag child of an entry
        /// is read, and the last matching entry wins.
        /// </summary>
        public bool GetShowFlowTargetsForSandbox(string sandbox)
        {
            bool showAllFlowTargets = false;
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    UserPreference[] childPrefs = prefs[i].GetAllChildPreferencesOfType(SHOWFLOWTARGETS);
                    if (childPrefs != null && childPrefs.Length > 0)
                    {
                        string showStr = childPrefs[0].Get(SHOW);
                        if (!String.IsNullOrEmpty(showStr))
                        {
                            showAllFlowTargets = bool.Parse(showStr);
                        }
                    }
                }
            }
            return showAllFlowTargets;
        }
        public void AddTrackedWorkspaceToSandbox(TrackedWorkspaceData trackedWorkspace)
        {
            string sandbox = trackedWorkspace.Sandbox;
            // The child Id joins repository and workspace with a colon, so repository "R" and
            // workspace "W" give "R:W". RemoveTrackedWorkspaceFromSandbox rebuilds the same key.
            string key = trackedWorkspace.RepositoryURI + ":" + trackedWorkspace.WorkspaceId;
            UserPreference wsPreference = new UserPreference(TRACKEDWORKSPACE, key);
            wsPreference.Put(TRACKEDWORKSPACEREPOSITORY, trackedWorkspace.RepositoryURI);
            wsPreference.Put(TRACKEDWORKSPACEID, trackedWorkspace.WorkspaceId);
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    // Unlike the filter and flow-target setters, this adds the child without
                    // removing an earlier one first.
                    prefs[i].AddChildPreference(wsPreference);
                    sandboxHistoryPreferences.UpdatePreference(prefs[i]);
                    break;
                }
            }
            MergeAndSave();
        }
        public void RemoveTrackedWorkspaceFromSandbox(TrackedWorkspaceData trackedWorkspace)
        {
            string key = trackedWorkspace.RepositoryURI + ":" + trackedWorkspace.WorkspaceId;
            // The removal key carries only type and Id, with no repository or workspace values.
            UserPreference wsPreference = new UserPreference(TRACKEDWORKSPACE, key);
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;

            List<SandboxWorkingCopy> changedHistory = new List<SandboxWorkingCopy>();

            for (int i = 0; i < prefsCount; i++)
            {
                if (prefs[i].Id.Equals(trackedWorkspace.Sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    prefs[i].RemoveChildPreference(wsPreference);
                    sandboxHistoryPreferences.UpdatePreference(prefs[i]);
                    break;
                }
            }
            MergeAndSave();
        }

        public List<TrackedWorkspaceData> GetAllTrackedWorkspacesForSandbox(string sandbox)
        {
            List<TrackedWorkspaceData> trackedWorkspaces = new List<TrackedWorkspaceData>();
            UserPreference[] prefs = sandboxHistoryPreferences.GetPreferences(HISTORYENTRY);
            int prefsCount = prefs.Length;
            for (int i = 0; i < prefsCount; i++)
            {
                // Only the first matching entry is read. The result is empty when no entry matches
                // or that entry has no tracked workspaces.
                if (prefs[i].Id.Equals(sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    UserPreference[] childPrefs = prefs[i].GetAllChildPreferencesOfType(TRACKEDWORKSPACE);
                    if (childPrefs == null || childPrefs.Length == 0)
                    {
                        break;
                    }
                    foreach (UserPreference item in childPrefs)
                    {
                        string repositoryURI = item.Get(TRACKEDWORKSPACEREPOSITORY);
                        string workspaceId = item.Get(TRACKEDWORKSPACEID);
                        TrackedWorkspaceData trackedWorkspace = new TrackedWorkspaceData(sandbox, repositoryURI, workspaceId);
                        trackedWorkspaces.Add(trackedWorkspace);
                    }
                    break;
                }
            }
            return trackedWorkspaces;
        }
        public List<TrackedWorkspaceData> GetTrackedRepositoryWorkspacesForSandbox(string sandbox, string repositoryUri)
        {
            List<TrackedWorkspaceData> allTrackedWorkspaces = GetAllTrackedWorkspacesForSandbox(sandbox);
            List<TrackedWorkspaceData> trackedWorkspaces = new List<TrackedWorkspaceData>();
            foreach (TrackedWorkspaceData trackedWorkspace in allTrackedWorkspaces)
            {
                // Repository URIs are compared ignoring case.
                if (trackedWorkspace.RepositoryURI.Equals(repositoryUri, StringComparison.OrdinalIgnoreCase))
                {
                    trackedWorkspaces.Add(trackedWorkspace);
                }
            }
            return trackedWorkspaces;
        }
    }  
}
