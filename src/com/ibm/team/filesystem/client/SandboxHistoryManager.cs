/*
 * Keeps an in-memory, most-recent-first list of sandbox working copies, loaded from and written
 * back through a shared persistence manager, and reached through one lazily created shared
 * instance. AddHistoryEntry moves or inserts a sandbox at the front and trims the tail, while
 * RemoveHistoryEntry drops one by case-insensitive display name; both raise SandboxHistoryChanged.
 * GetMapOnDays groups the list into buckets by whole days since last use, and as a side effect
 * sets MRUSandbox and refreshes the current sandbox's timestamp. Tracked-workspace and filter data
 * arrive as mediator events and pass straight to the persistence manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.client
{
    public class SandboxHistoryManager
    {
        /// <summary>
        /// Ordered newest first; index 0 is treated as the most recent entry by AddHistoryEntry.
        /// </summary>
        private List<SandboxWorkingCopy> historyItems;
        private SandboxHistoryPersistenceManager persistenceManager = SandboxHistoryPersistenceManager.DefaultInstance;
        /// <summary>
        /// Trim threshold: entries at indexes above this value are dropped, so the list settles at
        /// MAX_ENTRY + 1 items.
        /// </summary>
        private int MAX_ENTRY = 50;

        /// <summary>
        /// Static lock guarding creation of the shared instance; lockHistory guards list edits in
        /// AddHistoryEntry only.
        /// </summary>
        private static Object lockInstance = new Object();
        private readonly object lockHistory = new Object();
        
        private static SandboxHistoryManager instance = null;

        private SandboxHistoryManager()
        {
            historyItems = new List<SandboxWorkingCopy>();
            // The empty list is replaced at once by whatever history the persistence manager
            // returns.
            historyItems = persistenceManager.GetSandboxHistory();
            // Subscribing here means the handlers stay attached for the life of the shared
            // instance, since nothing unsubscribes them.
            FilesystemEventMediator.DefaultInstance.TrackWorkspace += new EventHandler<SandboxWorkspaceActivityEventArgs>(AddTrackedWorkspaceToSandbox);
            FilesystemEventMediator.DefaultInstance.DoNotTrackWorkspace += new EventHandler<SandboxWorkspaceActivityEventArgs>(RemoveTrackedWorkspaceToSandbox);
            FilesystemEventMediator.DefaultInstance.StoreFilterData += new EventHandler<SandboxWorkspaceActivityEventArgs>(AddFilterDataToSandbox);
        }

        public static SandboxHistoryManager DefaultInstance
        {
            get
            {
                // Locking around the null check ensures concurrent first callers get the same
                // instance and the constructor, with its event subscriptions, runs once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxHistoryManager();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Only assigned by GetMapOnDays, so it holds its previous value until that method runs on
        /// a non-empty list.
        /// </summary>
        public SandboxWorkingCopy MRUSandbox { get; private set; }

        public event EventHandler<EventArgs> AllSandboxHistoryNodesRemovedForAGroup;

        /// <summary>
        /// Raised by RemoveHistoryEntry when the day group of the removed sandbox disappears from
        /// the rebuilt map.
        /// </summary>
        public void OnAllSandboxHistoryNodesRemovedForAGroup()
        {
            if (AllSandboxHistoryNodesRemovedForAGroup != null)
            {
                AllSandboxHistoryNodesRemovedForAGroup(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> SandboxHistoryChanged;

        public void OnSandboxHistoryChanged()
        {
            if (SandboxHistoryChanged != null)
            {
                SandboxHistoryChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Events with null arguments are ignored; otherwise the filter data is handed to the
        /// persistence manager unchanged.
        /// </summary>
        public void AddFilterDataToSandbox(object sender, SandboxWorkspaceActivityEventArgs e)
        {
            if (e != null)
            {
                persistenceManager.AddFilterDataToSandbox(e.filterData);
            }
        }

        public void SetShowFlowTargetsForSandbox(string sandbox, bool showFlowTargets)
        {
            persistenceManager.SetShowFlowTargetsForSandbox(sandbox, showFlowTargets);
        }

        public void AddTrackedWorkspaceToSandbox(object sender, SandboxWorkspaceActivityEventArgs e)
        {
            if (e != null)
            { 
                persistenceManager.AddTrackedWorkspaceToSandbox(e.trackedWorkspace); 
            }
        }

        public void RemoveTrackedWorkspaceToSandbox(object sender, SandboxWorkspaceActivityEventArgs e)
        {
            if (e != null)
            {
                persistenceManager.RemoveTrackedWorkspaceFromSandbox(e.trackedWorkspace);
            }
        }

        public List <TrackedWorkspaceData>GetAllTrackedWorkspacesForSandbox(string sandbox)
        {
            return persistenceManager.GetAllTrackedWorkspacesForSandbox(sandbox);
        }

        public List<TrackedWorkspaceData> GetTrackedRepositoryWorkspacesForSandbox(string sandbox, string repositorUri)
        {
            return persistenceManager.GetTrackedRepositoryWorkspacesForSandbox(sandbox, repositorUri); 
        }
        
        public FilterStorageData GetFilterDataForSandbox(string sandbox)
        {
            return persistenceManager.GetFilterDataForSandbox(sandbox); 
        }


        public bool GetShowFlowTargetsForSandbox(string sandbox)
        {
            return persistenceManager.GetShowFlowTargetsForSandbox(sandbox);
        }

        public void AddHistoryEntry(SandboxWorkingCopy sandbox)
        {
            try
            {
                // Existence is checked by display name, ignoring case, and entries with an empty
                // display name never count as a match.
                if (!DoesItemExist(historyItems, sandbox))
                {
                    lock (lockHistory)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Adding new sandbox " + sandbox);
                        // A new sandbox always goes to the front as the most recent entry.
                        historyItems.Insert(0, sandbox);
                        if (historyItems.Count > MAX_ENTRY)
                        {
                            // Example with MAX_ENTRY 50: after an insert the count is 51, max is
                            // 50 and the loop below does not run; at count 52 only index 51 is
                            // collected.
                            int max = historyItems.Count - 1;  // Last Index
                            // Items are gathered first and removed afterwards, because removing
                            // while walking indexes would shift the positions still to be visited.
                            List<SandboxWorkingCopy> removalList = new List<SandboxWorkingCopy>();
                            for (int i = max; i > MAX_ENTRY; i--)
                            {
                                SandboxWorkingCopy item = historyItems[i];
                                removalList.Add(item);
                            }
                            for (int i = 0; i < removalList.Count; i++)
                            {
                                var item = removalList[i];
                                RTCTrace.Msg(TraceLevel.Info, "Removing item " + removalList[i].DisplayName);
                                historyItems.Remove(item);
                                // Each trimmed item is also removed from persistent storage so the
                                // stored history shrinks with the list.
                                persistenceManager.RemoveSandboxHistoryEntry(item); // Stream out removed item - prevent list from growing forever.
                            }
                        }
                    }
                }
                else
                {
                    lock (lockHistory)
                    {
                        // An existing sandbox that is not already first is moved to the front; if
                        // it is already first the list is left as is.
                        if (historyItems[0] != null && !ResilientPath.Equals(sandbox.DisplayName, historyItems[0].DisplayName))
                        {
                            // Passing false keeps the stored entry, which is rewritten by
                            // StoreSandboxHistoryEntry below; this call also rebuilds the day map
                            // and raises SandboxHistoryChanged on its own.
                            RemoveHistoryEntry(sandbox, false);// Defect 129621: fix crash if the mru sandbox is not the 1st element of the history list.
                            RTCTrace.Msg(TraceLevel.Warning, "Inserting sandbox " + historyItems[0].DisplayName + " will add " + sandbox);
                            historyItems.Insert(0, sandbox);
                        }
                        else if (historyItems[0] == null)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Adding sandbox " + sandbox);
                            // When the first slot holds null the sandbox is appended rather than
                            // moved.
                            historyItems.Add(sandbox);
                        }
                    }
                }

                // Runs for both new and existing entries, so the stored copy always reflects the
                // sandbox passed in.
                persistenceManager.StoreSandboxHistoryEntry(sandbox);
                OnSandboxHistoryChanged();
                
            }
            catch (Exception ex)
            {
                // Failures are only traced; the caller gets no exception and the list may be
                // partly updated.
                RTCTrace.Msg(TraceLevel.Error, "SandboxHistoryManager:AddHistoryEntry Error adding history entries" + ex.Message);
            }
        }

        /// <summary>
        /// Buckets every history item by whole days since last use: keys 0 to 4 for today through
        /// four days ago and key 5 for everything else, including negative ages; empty buckets get
        /// no key.
        /// </summary>
        public Dictionary<int, List<SandboxWorkingCopy>> GetMapOnDays()
        {
            Dictionary<int, List<SandboxWorkingCopy>> map = new Dictionary<int, List<SandboxWorkingCopy>>();

            List<SandboxWorkingCopy> today = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy>  day1 = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy>  day2 = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy>  day3 = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy>  day4 = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy> older = new List<SandboxWorkingCopy>();
            List<SandboxWorkingCopy>  @null= new List<SandboxWorkingCopy>();


            foreach (var item in historyItems)
            {
                // For example, an item last used 36 hours ago yields 1 and lands in the key 1
                // bucket.
                int daysAgo = GetAccessedDaysNumber(item.LastUsedTime);
                switch (daysAgo)
                {
                    case 0:
                        today.Add(item);
                        break;
                    case 1:
                        // The current sandbox is never left in an older bucket; it is restamped
                        // and moved to the front of today's bucket.
                        if (IsCurrentSandbox(item))
                        {
                            AddAtTopOfDayZero(item, today);
                        }
                        else
                        {
                            day1.Add(item);
                        }
                        break;
                    case 2: 
                        if (IsCurrentSandbox(item))
                        {
                            AddAtTopOfDayZero(item, today);
                        }
                        else
                        {
                            day2.Add(item);
                        }
                        break;
                    case 3:
                        if (IsCurrentSandbox(item))
                        {
                            AddAtTopOfDayZero(item, today);
                        }
                        else
                        {
                           day3.Add(item);
                        }
                        break;
                    case 4:
                        if (IsCurrentSandbox(item))
                        {
                            AddAtTopOfDayZero(item, today);
                        }
                        else
                        {
                            day4.Add(item);
                        }
                        break;
                    default:
                        if (IsCurrentSandbox(item))
                        {
                            AddAtTopOfDayZero(item, today);
                        }
                        else
                        {
                            @null.Add(item);
                        }
                        break;
                }
             }
            bool IsMRUSet = false;
            // MRUSandbox becomes the first item of the lowest-numbered non-empty bucket, checked
            // in key order 0 through 5.
            if(today.Count > 0)
            {
                map.Add(0, today);
                MRUSandbox = today[0];
                IsMRUSet = true;
            }

            if(day1.Count > 0)
            {
                map.Add(1, day1);
                if(!IsMRUSet)
                {
                    MRUSandbox = day1[0];
                    IsMRUSet = true;
                }
                
            }
            if (day2.Count > 0)
            {
                map.Add(2, day2);
                if (!IsMRUSet)
                {
                    MRUSandbox = day2[0];
                    IsMRUSet = true;
                }
            }
            if (day3.Count > 0)
            {
                map.Add(3, day3);
                if (!IsMRUSet)
                {
                    MRUSandbox = day3[0];
                    IsMRUSet = true;
                }
            }
            if (day4.Count > 0)
            {
                map.Add(4, day4);
                if (!IsMRUSet)
                {
                    MRUSandbox = day4[0];
                    IsMRUSet = true;
                }
            }
            if(@null.Count > 0)
            {
                map.Add(5, @null);
                if (!IsMRUSet)
                {
                    MRUSandbox = @null[0];
                }
            }

            return map;
        }
        /// <summary>
        /// Removes the stored entry before changing the timestamp, then stores the updated item and
        /// saves, so persistence ends with one entry carrying the new time.
        /// </summary>
        private void AddAtTopOfDayZero(SandboxWorkingCopy item, List<SandboxWorkingCopy> todayList)
        {
            persistenceManager.RemoveSandboxHistoryEntry(item);
            // The stamp is stored as the string form of DateTime.ToBinary, the format
            // GetAccessedDaysNumber parses back.
            item.LastUsedTime = DateTime.UtcNow.ToBinary().ToString();
            todayList.Insert(0, item);
            persistenceManager.StoreSandboxHistoryEntry(item);
            persistenceManager.Save();
        }
        /// <summary>
        /// Matches only when the client reports a non-empty current sandbox and it equals the
        /// item's display name under ResilientPath.Equals.
        /// </summary>
        private bool IsCurrentSandbox(SandboxWorkingCopy item)
        {
            var currentSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (!String.IsNullOrEmpty(currentSandbox) && ResilientPath.Equals(currentSandbox, item.DisplayName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public removal always deletes the stored entry as well.
        /// </summary>
        public void RemoveHistoryEntry(SandboxWorkingCopy sandbox)
        {
            RemoveHistoryEntry(sandbox, true);
        }
        /// <summary>
        /// Null input returns without raising any event; an unknown sandbox still raises
        /// SandboxHistoryChanged.
        /// </summary>
        public void RemoveHistoryEntry(SandboxWorkingCopy sandbox, bool persist)
        {
            if (sandbox == null)
            {
                return;
            }

            int max = historyItems.Count;
            SandboxWorkingCopy foundSandbox = null;
            for (int i = 0; i < max; i++)
            {
                SandboxWorkingCopy item = historyItems[i];
                // Only the first case-insensitive display-name match is removed.
                if (String.Equals(item.DisplayName, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    foundSandbox = item;
                    break;
                }
            }
            if (foundSandbox != null)
            {
                historyItems.Remove(foundSandbox);
                // The age is read from the list's own entry, not from the argument, before the map
                // is rebuilt.
                int days = GetAccessedDaysNumber(foundSandbox.LastUsedTime);
                // Rebuilding the map here also updates MRUSandbox and may restamp and save the
                // current sandbox.
                if(!GetMapOnDays().ContainsKey(days))
                {
                    OnAllSandboxHistoryNodesRemovedForAGroup();
                }
                if (persist)
                {
                    // The argument, not the matched list entry, is passed to the persistence
                    // manager.
                    persistenceManager.RemoveSandboxHistoryEntry(sandbox);
                }
            }
            OnSandboxHistoryChanged();
        }

        private static bool DoesItemExist(List<SandboxWorkingCopy> list, SandboxWorkingCopy sandbox)
        {
            // Returns true on the first entry whose non-empty display name equals the sandbox's,
            // ignoring case.
            if (list.Exists(delegate(SandboxWorkingCopy sandboxWC) { 
                if (String.IsNullOrEmpty(sandboxWC.DisplayName)) {
                    return false;
                }
                if (String.Equals(sandboxWC.DisplayName, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
                return false;
            })) { 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses the binary DateTime string and returns the whole days elapsed, truncated toward
        /// zero; a null or non-numeric stamp makes Int64.Parse throw.
        /// </summary>
        private int GetAccessedDaysNumber(string dayStamp)
        {
            DateTime dt = DateTime.FromBinary(Int64.Parse(dayStamp));
            TimeSpan requiredDays = DateTime.Now - dt;
            return requiredDays.Days;
        }
    }
}
