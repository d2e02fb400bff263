namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The groups of a context menu, in the order they are shown; ContextMenuHelper puts a
    /// separator between two groups.
    /// </summary>
    public enum MenuGroup
    {
        /// <summary>The object's first actions (e.g. refresh).</summary>
        TOP_LEVEL,
        /// <summary>Open, view, navigate.</summary>
        OPEN,
        Open = OPEN,
        /// <summary>Create something new.</summary>
        NEW,
        /// <summary>Work on the object: edit, connect, log in or out.</summary>
        EDITING,
        /// <summary>Change the object itself: rename, move, delete.</summary>
        OBJECT_MODIFICATION,
        /// <summary>Other actions on the object.</summary>
        ACTIONS,
        /// <summary>Administration.</summary>
        Manage,
        /// <summary>Helpers: copy, favorites.</summary>
        Utility,
        /// <summary>Actions that apply beyond the object: subscribe, refresh all.</summary>
        Global,
        /// <summary>Related objects.</summary>
        LOWER_LEVEL,
        /// <summary>Last: properties.</summary>
        LOWEST_LEVEL,
    }
}
