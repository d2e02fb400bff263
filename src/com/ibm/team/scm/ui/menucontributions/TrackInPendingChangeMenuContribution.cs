/*
 * Adds a single Track in Pending Changes menu item when exactly one element is selected and it is
 * a workspace wrapper not viewed in the local context. The item's command is bound to a handler
 * created for that workspace and the selection's parent view. Multiple selections, other element
 * types and locally viewed workspaces produce no item, so CreateMenuItems adds nothing.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using System.Collections.Generic;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class TrackInPendingChangeMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            ContributedMenuItem item = CreateTrackInPcMenuItem(selection);
            if (item != null)
            {
                result.Add(item);
            }
        }

        public ContributedMenuItem CreateTrackInPcMenuItem(Selection selection)
        {
            if (selection.SelectedElements.Length != 1) // this menu only to be shown for single selection
            {
                return null;
            }

            object selectedUIElement = selection.SelectedElements[0];
            ContributedMenuItem item = null;

            //with the water model, the track in pending change menu should only be enabled for repository workspaces
            if (selectedUIElement is WorkspaceWrapper)
            {
                WorkspaceWrapper workspace = selectedUIElement as WorkspaceWrapper;
                if (workspace.ViewHint == WrapperViewContext.Local) //local workspaces only support change set tracking, return null
                {
                    return null;
                }

                RoutedUICommand command = SCMUILibraryCommands.TrackInPendingChanges;

                item = new ContributedMenuItem();
                item.Header = resources.SCMUILibraryResources.TrackInPendingChanges;
                item.Icon = SCMImageCollection.GetImage(SCMImageCollection.TRACK_PENDING_CHANGES_ICON);
                item.Command = command;
                // A new handler is built each time the menu is created and holds the selected
                // workspace, so the binding acts on that workspace only.
                TrackInPendingChangeCommandHandler trackInPCHandler = new TrackInPendingChangeCommandHandler(selection.ParentView, command, workspace);
                item.CommandBindings.Add(trackInPCHandler.Binding);
                item.MenuGroup = MenuGroup.ACTIONS;
                // Placed in the ACTIONS group at relevance 50; the remove-from-ignore item in the
                // same group uses 9.
                item.Relevance = 50;
            }
            // Null for any selection that is not a workspace wrapper, and CreateMenuItems then
            // adds nothing.
            return item;
        }
    }
}
