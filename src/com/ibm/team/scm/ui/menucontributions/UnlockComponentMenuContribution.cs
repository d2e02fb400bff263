using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Offers "Unlock Component" only for components shown as modifiable in a locked stream.
    /// </summary>
    public class UnlockComponentMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // If the highlighted item is a component wrapper
            if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                CreateContextMenu(selection, result);
            }
        }

        // Creates the Unlock Component option on the context menu
        private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Only add Unlock Component option when one component is locked in the workspace AND
            // when the component read from Stream Composition Perspective
            bool singleItem = selection.Count == 1;

            // Cast before the single-item check, so a multi-selection still reads the first
            // element's view hint. The && then rejects it.
            ComponentWrapper component = (com.ibm.team.scm.common.wrappers.ComponentWrapper)selection.SelectedElements[0];
            // Add the option to the view and define the command parameter - the item the command will act upon
            if (WrapperViewContext.ModifiableComponentInLockedStream.Equals(component.ViewHint) && singleItem)
            {
                ContributedMenuItem unlockComponentMenuItem = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.UnlockComponent,
                    CommandParameter = selection.ParentView,
                    Header = ScmUIResources.UNLOCK_MENU,
                    MenuGroup = MenuGroup.LOWER_LEVEL,
                    Relevance = 7,
                    IsEnabled = true,
                    Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_UNLOCK_RESOURCE)
                };
                // The handler is built per menu creation and bound to this item. The menu's
                // CommandParameter is the parent view, while the handler holds the component
                // itself.
                UnlockComponentCommandHandler unlockStreamComponentCommandHandler = new UnlockComponentCommandHandler(selection.ParentView, component);
                unlockComponentMenuItem.CommandBindings.Add(unlockStreamComponentCommandHandler.Binding);
                result.Add(unlockComponentMenuItem);
            }
        }
    }
}
