/*
 * Adds a Copy URL item to the Utility group when exactly one change set is selected. The actual
 * copying is done by the command handler bound to the item.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Copy URL on one change set: its web link goes to the clipboard (CopyUrlCommandHandler).
    /// </summary>
    public class CopyUrlTextChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            // No selection, or more than one change set, gives no item.
            if (changeSets == null || changeSets.Count != 1)
            {
                return;
            }
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ScmUIResources.CopyUrl_Menu;
            item.MenuGroup = MenuGroup.Utility;
            item.Relevance = 10;
            item.Command = SCMUILibraryCommands.CopyUrl;
            // The handler keeps the selected change set and the parent view. Its binding connects
            // the CopyUrl command to that handler for this item only.
            item.CommandBindings.Add(new CopyUrlCommandHandler(changeSets[0], selection.ParentView).Binding);
            result.Add(item);
        }
    }
}
