/*
 * Keeps one process-wide map from each normalized full path to its sync state. The map is rebuilt
 * from scratch for every sync view the mediator delivers and swapped in whole under lockObj.
 * OnSyncView builds the new map outside the lock and compares it with the old one to fill
 * CacheUpdates, MoveVictims and AcceptedFoldersCache, then raises SandboxCacheUpdated. Each update
 * replaces those lists rather than appending to them, and OnSyncStatus reuses the same lists for
 * lock and ignore refreshes. Queries match paths case-insensitively after the same normalization,
 * and folder queries fold in the state of changed descendants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// The sync state of the current sandbox's files and folders by full path, for the Sandbox
    /// Explorer's glyphs and menus. It is filled from each sync view the sync cache publishes
    /// (unresolved local changes, conflicts, incoming and outgoing changes), keeps the paths that
    /// changed with the last update in CacheUpdates, and raises SandboxCacheUpdated. Lock and
    /// ignore refreshes raise a status-only update.
    /// </summary>
    public class SandboxInformatonCache
    {
        private static readonly object lockInstance = new object();
        /// <summary>
        /// Created on the first read of DefaultInstance, and creating it subscribes to the
        /// mediator's events.
        /// </summary>
        private static SandboxInformatonCache instance;

        /// <summary>
        /// Guards infos, prospectiveMoveVictims and the swap of the public lists;
        /// SandboxCacheUpdated is raised only after it is released.
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Replaced as a whole on each sync view and never edited in place, so a reader holding
        /// lockObj sees one consistent snapshot. Keys come from Key and are compared ignoring case.
        /// </summary>
        private Dictionary<string, SandboxItemSyncInfo> infos = new Dictionary<string, SandboxItemSyncInfo>(StringComparer.OrdinalIgnoreCase);
        // item id -> path of an item about to be moved in the repository
        private readonly Dictionary<string, string> prospectiveMoveVictims = new Dictionary<string, string>();

        public event EventHandler<SandboxCacheEventArgs> SandboxCacheUpdated;

        /// <summary>Paths whose state changed with the last update.</summary>
        public List<string> CacheUpdates { get; private set; }

        /// <summary>Old paths of items the last update reported as moved in the repository.</summary>
        public List<string> MoveVictims { get; private set; }

        /// <summary>Folders whose incoming changes went away with the last update (just accepted).</summary>
        public List<string> AcceptedFoldersCache { get; private set; }

        /// <summary>Files shown as locked (kept by the Sandbox Explorer as it decorates them).</summary>
        public List<string> LockedItemsCache { get; private set; }

        /// <summary>Items shown as ignored (kept by the Sandbox Explorer as it decorates them).</summary>
        public List<string> IgnoredItemsCache { get; private set; }

        public static SandboxInformatonCache DefaultInstance
        {
            get
            {
                // The lock makes first creation happen once even when several threads ask at the
                // same time, so the mediator events are subscribed only once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxInformatonCache();
                    }
                    return instance;
                }
            }
        }

        private SandboxInformatonCache()
        {
            CacheUpdates = new List<string>();
            MoveVictims = new List<string>();
            AcceptedFoldersCache = new List<string>();
            LockedItemsCache = new List<string>();
            IgnoredItemsCache = new List<string>();
            // From here on the handlers run on whichever thread raises the mediator's events,
            // which is why every read and write of the state below takes lockObj.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += OnSyncView;
            SyncEventsMediator.DefaultInstance.SyncStatusEvent += OnSyncStatus;
        }

        public SandboxItemSyncInfo GetSandboxItemSyncInfo(string path)
        {
            lock (lockObj)
            {
                SandboxItemSyncInfo info;
                // A null path returns null without reaching Key, and an unknown path also returns
                // null, so no state and an unknown path look the same to callers.
                return path != null && infos.TryGetValue(Key(path), out info) ? info : null;
            }
        }

        /// <summary>
        /// The folder's own state with the changes of everything beneath it added, so a folder shows
        /// incoming, outgoing or conflicting contents. Null when neither has any state.
        /// </summary>
        public SandboxItemSyncInfo GetSandboxItemSyncInfoForFolder(string path)
        {
            if (path == null)
            {
                return null;
            }
            lock (lockObj)
            {
                SandboxItemSyncInfo own;
                // own stays null when the folder itself has no entry.
                infos.TryGetValue(Key(path), out own);
                SandboxItemSyncInfo result = null;
                foreach (KeyValuePair<string, SandboxItemSyncInfo> entry in infos)
                {
                    // Scans every entry, so the cost grows with the size of the whole map rather
                    // than the folder's depth; only entries marked Changed beneath the folder
                    // contribute.
                    if (entry.Value.Changed && ResilientPath.IsChildOf(entry.Key, path))
                    {
                        if (result == null)
                        {
                            // Merging into a copy leaves the stored entry untouched. With no own
                            // entry, Copy returns an empty info, so a folder with no state but one
                            // incoming child comes back carrying just that child's changes.
                            result = Copy(own);
                        }
                        result.MergeChanges(entry.Value);
                    }
                }
                // With no changed descendants, the stored object itself is returned rather than a
                // copy.
                return result ?? own;
            }
        }

        /// <summary>
        /// The paths beneath the given one that have changes: with Incoming or Outgoing only those
        /// changes, with SHARED the shared ones, with None all of them.
        /// </summary>
        public List<string> GetPathsOfChangedChildren(string path, ArtifactStatus status)
        {
            List<string> result = new List<string>();
            lock (lockObj)
            {
                foreach (KeyValuePair<string, SandboxItemSyncInfo> entry in infos)
                {
                    if (!entry.Value.Changed || !ResilientPath.IsChildOf(entry.Key, path))
                    {
                        continue;
                    }
                    SandboxItemSyncInfo info = entry.Value;
                    // Each filter status drops children lacking that flag, and Suspended drops all
                    // of them. None or any other status keeps every changed child; for example,
                    // with Outgoing a child marked only Incoming is skipped.
                    if ((status == ArtifactStatus.Incoming && !info.Incoming) || (status == ArtifactStatus.Outgoing && !info.Outgoing)
                        || (status == ArtifactStatus.SHARED && !info.Shared) || status == ArtifactStatus.Suspended)
                    {
                        continue;
                    }
                    result.Add(entry.Key);
                }
            }
            return result;
        }

        /// <summary>
        /// Records an item about to be moved in the repository; when an update reports the item
        /// moved, its old path is listed in MoveVictims so the folder it left is read again.
        /// </summary>
        public void AddProspectiveMoveVictims(string itemId, string path)
        {
            if (itemId == null || path == null)
            {
                return;
            }
            lock (lockObj)
            {
                // A later call for the same item id overwrites the earlier path, so only the last
                // recorded path can be reported.
                prospectiveMoveVictims[itemId] = path;
            }
        }

        private void OnSyncView(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Both the view and the copy file area are needed to turn sandbox-relative paths into
            // full ones. An event missing either leaves the map and lists unchanged and raises
            // nothing.
            if (e.SyncViewDTO == null || e.CFA == null)
            {
                return;
            }
            List<string> movedItemIds = new List<string>();
            // Built outside the lock because it touches only the event's data and a new map;
            // movedItemIds receives the ids of items the view reports as moved.
            Dictionary<string, SandboxItemSyncInfo> fresh = Build(e.CFA, e.SyncViewDTO, movedItemIds);
            lock (lockObj)
            {
                List<string> updates = new List<string>();
                List<string> accepted = new List<string>();
                foreach (KeyValuePair<string, SandboxItemSyncInfo> entry in fresh)
                {
                    SandboxItemSyncInfo old;
                    // Paths that are new or whose state differs are reported here.
                    if (!infos.TryGetValue(entry.Key, out old) || !entry.Value.SameState(old))
                    {
                        updates.Add(entry.Key);
                    }
                }
                foreach (KeyValuePair<string, SandboxItemSyncInfo> entry in infos)
                {
                    SandboxItemSyncInfo now;
                    bool present = fresh.TryGetValue(entry.Key, out now);
                    // Paths whose state changed were already added by the loop above, so only
                    // vanished paths are added here, which avoids duplicates. Both cases are still
                    // checked for accepted folders.
                    if (!present || !entry.Value.SameState(now))
                    {
                        if (!present)
                        {
                            updates.Add(entry.Key);
                        }
                        // A path counts as an accepted folder when it had incoming changes, now
                        // has none or is gone from the view, and is a folder on disk. For example,
                        // an incoming folder src that is absent now lands in both updates and
                        // accepted.
                        if (entry.Value.Incoming && (now == null || !now.Incoming) && Directory.Exists(entry.Key))
                        {
                            accepted.Add(entry.Key);
                        }
                    }
                }
                List<string> victims = new List<string>();
                foreach (string itemId in movedItemIds)
                {
                    string victim;
                    // Only moves recorded beforehand by AddProspectiveMoveVictims yield a victim,
                    // and each record is used once and then removed. Ids of other moved items are
                    // ignored.
                    if (prospectiveMoveVictims.TryGetValue(itemId, out victim))
                    {
                        victims.Add(victim);
                        prospectiveMoveVictims.Remove(itemId);
                    }
                }
                // All four are swapped together under the lock, so a listener never sees lists
                // from different updates.
                infos = fresh;
                CacheUpdates = updates;
                MoveVictims = victims;
                AcceptedFoldersCache = accepted;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "Sandbox information cache updated: " + CacheUpdates.Count + " path(s)");
            // False marks a full sync update, as opposed to the status-only one that OnSyncStatus
            // raises with true.
            SandboxCacheUpdated?.Invoke(this, new SandboxCacheEventArgs(false));
        }

        /// <summary>
        /// A lock or ignore refresh (no changed paths given): the items shown as locked or ignored
        /// and the newly ignored ones are decorated again.
        /// </summary>
        private void OnSyncStatus(object sender, SyncEventsMediator.SyncStatusEventArgs e)
        {
            // Events that name changed paths are skipped; only a refresh with no paths is handled
            // here.
            if (e.resourcePaths != null)
            {
                return;
            }
            lock (lockObj)
            {
                // Starts from everything currently decorated as locked or ignored, so those get
                // redrawn whether or not their state changed.
                List<string> updates = new List<string>(LockedItemsCache);
                updates.AddRange(IgnoredItemsCache);
                // Without a copy file area, newly ignored resources can't be turned into full
                // paths and are left out.
                string cfa = SyncCache.Instance.GetCopyFileArea();
                if (e.ignoredResources != null && cfa != null)
                {
                    foreach (string ignored in e.ignoredResources)
                    {
                        updates.Add(ToFullPath(cfa, ignored));
                    }
                }
                // infos is left as it was and only the lists are replaced. The move and
                // accepted-folder lists are emptied so listeners don't act on the previous sync
                // update's results again.
                CacheUpdates = updates;
                MoveVictims = new List<string>();
                AcceptedFoldersCache = new List<string>();
            }
            SandboxCacheUpdated?.Invoke(this, new SandboxCacheEventArgs(true));
        }

        private static Dictionary<string, SandboxItemSyncInfo> Build(string cfa, SyncViewDTO syncView, List<string> movedItemIds)
        {
            Dictionary<string, SandboxItemSyncInfo> result = new Dictionary<string, SandboxItemSyncInfo>(StringComparer.OrdinalIgnoreCase);
            // A view with no workspaces gives an empty map, which OnSyncView compares as every
            // known path having gone away.
            if (syncView.Workspaces == null)
            {
                return result;
            }
            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                if (workspace.Components == null)
                {
                    continue;
                }
                foreach (ComponentSyncDTO component in workspace.Components)
                {
                    // Components not loaded in the sandbox add nothing.
                    if (!component.Loaded)
                    {
                        continue;
                    }
                    if (component.Unresolved != null)
                    {
                        foreach (UnresolvedFolderSyncDTO folder in component.Unresolved)
                        {
                            if (folder.LocalChanges != null)
                            {
                                foreach (LocalChangeSyncDTO change in folder.LocalChanges)
                                {
                                    // Flags are ORed, so an item listed several times keeps every
                                    // state any of its listings gave it.
                                    SandboxItemSyncInfo info = Get(result, cfa, change.Path);
                                    info.Unresolved = true;
                                    info.Added |= change.AdditionType;
                                    info.Deleted |= change.DeletionType;
                                    info.Moved |= change.MoveType;
                                    if (change.MoveType && !String.IsNullOrEmpty(change.OriginalPath))
                                    {
                                        // The path a local move came from is marked moved too, so
                                        // both the old and new locations are flagged.
                                        Get(result, cfa, change.OriginalPath).Moved = true;
                                    }
                                }
                            }
                            if (folder.Conflicts != null)
                            {
                                foreach (ConflictSyncDTO conflict in folder.Conflicts)
                                {
                                    Get(result, cfa, conflict.PathHint).Conflict = true;
                                }
                            }
                            if (folder.LocalConflicts != null)
                            {
                                foreach (LocalConflictSyncDTO conflict in folder.LocalConflicts)
                                {
                                    Get(result, cfa, conflict.PathHint).LocalConflict = true;
                                }
                            }
                        }
                    }
                    // Incoming and outgoing change sets go into the same map, so an item in both
                    // ends up with both flags.
                    AddChanges(result, cfa, component.IncomingChangeSetsAfterBasis, true, movedItemIds);
                    AddChanges(result, cfa, component.OutgoingChangeSetsAfterBasis, false, movedItemIds);
                }
            }
            return result;
        }

        private static void AddChanges(Dictionary<string, SandboxItemSyncInfo> result, string cfa, IEnumerable<ChangeSetSyncDTO> changeSets, bool incoming, List<string> movedItemIds)
        {
            if (changeSets == null)
            {
                return;
            }
            foreach (ChangeSetSyncDTO changeSet in changeSets)
            {
                if (changeSet.Changes == null)
                {
                    continue;
                }
                foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                {
                    if (folder.Changes == null)
                    {
                        continue;
                    }
                    foreach (ChangeSyncDTO change in folder.Changes)
                    {
                        List<SandboxItemSyncInfo> touched = new List<SandboxItemSyncInfo>();
                        // A renamed or moved item gets the same flags at its old path and at its
                        // new one.
                        touched.Add(Get(result, cfa, change.PathHint));
                        if (!String.IsNullOrEmpty(change.NewPathHint))
                        {
                            touched.Add(Get(result, cfa, change.NewPathHint));
                        }
                        foreach (SandboxItemSyncInfo info in touched)
                        {
                            info.Incoming |= incoming;
                            info.Outgoing |= !incoming;
                            info.Added |= change.AddType;
                            info.Deleted |= change.DeleteType;
                            info.Moved |= change.MoveType;
                        }
                        if (change.MoveType && change.VersionableItemId != null)
                        {
                            // These ids are later matched against prospectiveMoveVictims in
                            // OnSyncView.
                            movedItemIds.Add(change.VersionableItemId);
                        }
                    }
                }
            }
        }

        /// <summary>The entry for a sandbox-relative path, made on first use; what the sync view lists is shared.</summary>
        private static SandboxItemSyncInfo Get(Dictionary<string, SandboxItemSyncInfo> result, string cfa, string relativePath)
        {
            // A null path is treated as empty, which maps to the copy file area root itself.
            string path = ToFullPath(cfa, relativePath ?? String.Empty);
            SandboxItemSyncInfo info;
            if (!result.TryGetValue(path, out info))
            {
                info = new SandboxItemSyncInfo();
                // Shared is set only when the entry is created; callers then OR in the other
                // flags.
                info.Shared = true;
                result.Add(path, info);
            }
            return info;
        }

        private static string ToFullPath(string cfa, string path)
        {
            // Rooted paths are only normalized. Relative ones lose leading slashes and are joined
            // to the copy file area, so "/proj/a.cs" becomes "proj/a.cs" under cfa before being
            // normalized.
            if (ResilientPath.IsPathRooted(path) == true)
            {
                return Key(path);
            }
            return Key(FilesystemClient.DefaultInstance.GetOSPath(cfa, path.TrimStart('/', '\\'), null));
        }

        private static string Key(string path)
        {
            // Falls back to the raw path when normalization returns null, so stored keys and
            // lookups always pass through the same step.
            return ResilientPath.GetResilientPath(path) ?? path;
        }

        private static SandboxItemSyncInfo Copy(SandboxItemSyncInfo info)
        {
            // Always returns a new object, which is empty when info is null, so
            // GetSandboxItemSyncInfoForFolder can merge into it without touching the map.
            SandboxItemSyncInfo copy = new SandboxItemSyncInfo();
            if (info != null)
            {
                copy.Shared = info.Shared;
                copy.Ignored = info.Ignored;
                copy.Added = info.Added;
                copy.Deleted = info.Deleted;
                copy.Moved = info.Moved;
                copy.MergeChanges(info);
            }
            return copy;
        }
    }
}
