namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// The sync state of one sandbox file or folder as the Sandbox Explorer decorates it: shared or
    /// ignored, incoming, outgoing, unresolved (with the kind of local change) and in conflict.
    /// </summary>
    public class SandboxItemSyncInfo
    {
        public bool Shared;
        public bool Ignored;
        public bool Incoming;
        public bool Outgoing;
        public bool Unresolved;
        public bool Conflict;
        public bool LocalConflict;
        public bool Added;
        public bool Deleted;
        public bool Moved;

        /// <summary>True when no state is set: the item is in step with the repository.</summary>
        public bool IsEmpty
        {
            get { return !(Shared || Ignored || Incoming || Outgoing || Unresolved || Conflict || LocalConflict || Added || Deleted || Moved); }
        }

        /// <summary>True when the item has any change: incoming, outgoing, unresolved or in conflict.</summary>
        public bool Changed
        {
            get { return Incoming || Outgoing || Unresolved || Conflict || LocalConflict; }
        }

        public bool SameState(SandboxItemSyncInfo other)
        {
            return other != null && Shared == other.Shared && Ignored == other.Ignored && Incoming == other.Incoming
                && Outgoing == other.Outgoing && Unresolved == other.Unresolved && Conflict == other.Conflict
                && LocalConflict == other.LocalConflict && Added == other.Added && Deleted == other.Deleted && Moved == other.Moved;
        }

        /// <summary>Adds the change flags of a descendant (what a folder shows for its contents).</summary>
        public void MergeChanges(SandboxItemSyncInfo child)
        {
            Incoming |= child.Incoming;
            Outgoing |= child.Outgoing;
            Unresolved |= child.Unresolved;
            Conflict |= child.Conflict;
            LocalConflict |= child.LocalConflict;
        }
    }
}
