/*
 * Adds a Lock item for a component, but only when a single component is selected in the workspace
 * history tree view. The item carries a lock icon, and its command binding comes from a
 * LockComponentCommandHandler built for that component and the selection's parent view.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
  public class LockComponentMenuContribution : MenuContribution
  {
    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // Handle workspace or stream objects in the change view
      if (selection.AreAllOfType(typeof(ComponentWrapper)))
      {
        CreateContextMenu(selection, result);
      }
    }

    private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
    {
      bool selectionSizeIsOne = selection.Count == 1;
      // The cast relies on the AreAllOfType check in CreateMenuItems.
      var firstElement = (ComponentWrapper) selection.SelectedElements[0];

      // Unlike the other component menus, this tests for one specific view, HistoryTreeWorkspace;
      // every other view gets no Lock item.
      if ((firstElement.ViewHint == WrapperViewContext.HistoryTreeWorkspace) && selectionSizeIsOne)
      {
        // Standard Pending Changes context menu
        ContributedMenuItem contextMenu = new ContributedMenuItem
                                            {
                                              Command = SCMUILibraryCommands.LockComponent,
                                              CommandParameter = selection.ParentView,
                                              Header = ScmUIResources.LOCK_MENU, 
                                              MenuGroup = MenuGroup.OPEN,
                                              Relevance = 8,
                                              IsEnabled = true,
                                              Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE)
                                            };
        // The handler owns the command binding, so the enabled and execute logic live there, not
        // in this item.
        LockComponentCommandHandler lockComponentCommandHandler = new LockComponentCommandHandler(selection.ParentView, firstElement);
        contextMenu.CommandBindings.Add(lockComponentCommandHandler.Binding);
        result.Add(contextMenu);
      }
    }
  }
}
