using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The menu groups the change summary's menus place their items in, as values of the
    /// registry's MenuGroup (callers cast): compare items with the object actions, items that
    /// open another view with the open group, tree expand/collapse with the view-wide actions.
    /// </summary>
    public enum MenuGroupsForMenu
    {
        COMPARE_ITEMS = MenuGroup.ACTIONS,
        EXT_VIEWS = MenuGroup.OPEN,
        TREE_ACTIONS = MenuGroup.Global
    }
}
