/*
 * Adds an "open component" item when the selection holds only components. The item appears only
 * for a single accessible component outside the snapshot history view. Its command binding opens
 * the component editor for that component in the selection's parent view.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
  public class CommonComponentContextMenu : MenuContribution
  {
    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // Handle workspace or stream objects in the change view
      if(selection.AreAllOfType(typeof(ComponentWrapper)))
      {
        CreateContextMenu(selection, result);
      }
    }

    private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // Any element that is inaccessible or is not a ComponentWrapper stops the whole
      // contribution, so one inaccessible component in a multi-selection suppresses the menu.
      for (int i = 0; i < selection.SelectedElements.Length; i++)
      {
        ComponentWrapper componentWrapper = selection.SelectedElements[i] as ComponentWrapper;
        if (componentWrapper != null)
        {
          if (componentWrapper.IsInaccessible)
          {
            //Inaccessible state, don't add context menu items.
            return;
          }
        }
        else
        {
          //No context menus on this selection.
          return;
        }
      }

      bool selectionSizeIsOne = selection.Count == 1;
      // The cast cannot fail here because the loop above returned on any element that is not a
      // ComponentWrapper.
      var firstElement = (ComponentWrapper)selection.SelectedElements[0];

      // Inside this branch the selection always has one element, so IsEnabled below is always
      // true.
      if ((firstElement.ViewHint != WrapperViewContext.HistoryTreeSnapShots) && selectionSizeIsOne)
      {
        // Standard Pending Changes context menu
        ContributedMenuItem openComponentMenu = new ContributedMenuItem() 
        {
          Command = SCMUILibraryCommands.OpenComponent,
          CommandParameter = selection.ParentView,
          Header = ScmUIResources.OPEN_COMPONENT_MENU,
          MenuGroup = MenuGroup.TOP_LEVEL,
          Relevance = 9,
          IsEnabled = selectionSizeIsOne
        };
        openComponentMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenComponentEditorCommandBinding(firstElement, selection.ParentView));
        result.Add(openComponentMenu);
      }
    }
  }
}
