/*
 * Builds the context menu entries for the Change Explorer tree from the set of item types in the
 * current selection. Both handlers are created once per view, and their bindings and menu items
 * are reused on every request. Expand Children comes first when offered, then the access control
 * entry.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.changeset.ui.menu
{
    /// <summary>
    /// The Change Explorer tree's context menu: expanding the children of folders, change sets and
    /// components, and changing the access control of changes and folders.
    /// </summary>
    public class ChangeExplorerMenuItemManager
    {
        /// <summary>
        /// Built in the constructor and never replaced, so every menu built for this view shares
        /// the same handlers.
        /// </summary>
        private readonly ExpandChildrenHandler expandChildrenHandler;
        private readonly ChangeAccessControlHandler changeAccessControlHandler;

        public ChangeExplorerMenuItemManager(ChangeSetChangeView view)
        {
            expandChildrenHandler = new ExpandChildrenHandler(view);
            changeAccessControlHandler = new ChangeAccessControlHandler(view);
        }

        public List<ContributedMenuItem> GetMenuItems(HashSet<ChangesetTreeItemType> types)
        {
            List<ContributedMenuItem> items = new List<ContributedMenuItem>();
            // Null or empty selection yields an empty list rather than null.
            if (types == null || types.Count == 0)
            {
                return items;
            }
            // Expand is offered unless the selection holds a Change or FolderChange; for example
            // {Folder, ChangeSet} gets it, while {Folder, Change} does not.
            if (!types.Contains(ChangesetTreeItemType.Change) && !types.Contains(ChangesetTreeItemType.FolderChange))
            {
                ContributedMenuItem expand = new ContributedMenuItem();
                expand.Command = ChangeSetExplorerCommands.ExpandChildren;
                expand.Header = ChangeSetExplorerResources.ExpandChildrenMenu;
                expand.CommandBindings.Add(expandChildrenHandler.Binding);
                items.Add(expand);
            }
            // Access control needs every selected type to be Change or Folder; {Change, Folder}
            // qualifies, but adding FolderChange or ChangeSet turns it off.
            bool accessControl = true;
            foreach (ChangesetTreeItemType type in types)
            {
                if (type != ChangesetTreeItemType.Change && type != ChangesetTreeItemType.Folder)
                {
                    accessControl = false;
                }
            }
            if (accessControl)
            {
                items.Add(changeAccessControlHandler.GetContributedMenuItem());
            }
            return items;
        }
    }
}
