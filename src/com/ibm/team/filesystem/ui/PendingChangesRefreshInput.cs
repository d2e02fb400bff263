using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>What a refresh of the Pending Changes view asks the sandbox for before the tree is rebuilt.</summary>
    public enum ComputeChanges
    {
        /// <summary>Nothing: the tree is rebuilt from the sync view the cache (or the event) holds.</summary>
        NONE,
        /// <summary>The remote changes: the sync view is computed again from the repositories.</summary>
        REMOTE_CHANGES,
        /// <summary>The local changes: the sandbox is scanned for changed files again.</summary>
        LOCAL_CHANGES,
        /// <summary>Both: the sandbox is scanned, then the sync view computed again.</summary>
        ALL_CHANGES
    }

    /// <summary>
    /// One refresh of the Pending Changes view: the root whose children are rebuilt, what to
    /// compute first, whether it came from the sync cache (load and sync events) rather than the
    /// user, and the event that caused it, if any (its sync view is used as is).
    /// </summary>
    public class PendingChangesRefreshInput
    {
        public PendingChangesRefreshInput(PCTreeItem root, ComputeChanges computeChanges, bool fromSyncCache)
        {
            Root = root;
            ComputeChanges = computeChanges;
            FromSyncCache = fromSyncCache;
        }

        public PCTreeItem Root { get; private set; }

        public ComputeChanges ComputeChanges { get; private set; }

        public bool FromSyncCache { get; private set; }

        public SyncEventsMediator.SyncViewEventArgs SyncViewEvent { get; set; }

        public SyncEventsMediator.ScheduledUpdatesEventArgs ScheduledUpdatesEvent { get; set; }
    }
}
