namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The groups of a context menu, in the order they are shown; ContextMenuHelper puts a
    /// separator between two groups. The parts name their groups under many spellings; each
    /// member lists the spellings that mean it, to point callers at.
    /// </summary>
    public enum MenuGroup
    {
        /// <summary>The first actions (FIRST_GROUP, FIRST_IN_GROUP, GROUP1, topContext, DEFAULT, Normal).</summary>
        TOP_LEVEL,
        /// <summary>Open, view, navigate (FILE_OPEN, OpenItemCommands, OpenGroup, MENU_OPEN_GROUP, STANDARD_OPEN_GROUP, OpenAdditions, VIEW, VIEW_WITH, SHOW, Navigation, NAVIGATION, MENU_NAVIGATE_GROUP, FILE).</summary>
        OPEN,
        Open = OPEN,
        /// <summary>Create (New, Create, CREATE_GROUP, MENUGROUP_NEW).</summary>
        NEW,
        /// <summary>Work on the object (EDIT, Edit, STANDARD_EDIT_GROUP, LOCAL_EDIT, editContext1, editContext2, Lock, LOAD, RUN).</summary>
        EDITING,
        /// <summary>Change the object: rename, move, delete (MODIFY, Modification, Manipulation, MANIPULATION, REORGANIZE, DELETE, MENU_DELETE_GROUP, Remove, TaskModificationGroup).</summary>
        OBJECT_MODIFICATION,
        /// <summary>Other actions on the object (ACTION, Action, MENU_COMMAND_GROUP, GROUP_STANDARD_ACTIONS, COMPARE, Compare, MENUGROUP_BASIC, MENUGROUP_CHANGE_MANAGEMENT, Review, Ignore, IGNORE_MENU, BASELINE, SCM_BASELINE, FIVE, MiddleGroup).</summary>
        ACTIONS,
        /// <summary>Administration (ADMIN, Administration, Management, MANAGE_DEBUGGING_GROUP, CONTROL, BUILD_DESIGN).</summary>
        Manage,
        /// <summary>Helpers (ADDITIONS, CommonAdditions, MENUGROUP_ADVANCED, Advanced, Star, Note).</summary>
        Utility,
        /// <summary>Beyond the object: subscribe, refresh (ACTIONS_LOW, teamContext2, postCommitActions, TEAM).</summary>
        Global,
        /// <summary>Related objects (RELATED, Relationships, ComponentChanges, CHARTS).</summary>
        LOWER_LEVEL,
        /// <summary>Last: properties (PROPERTIES, Properties, Property, LAST_GROUP, LAST_IN_GROUP, LAST_IN_GROUP_SEPARATOR).</summary>
        LOWEST_LEVEL,
    }
}
