using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.menucontributions
{
  /// <summary>
  /// Adds Open, Duplicate and Copy URL for a single selected workspace or stream.
  /// </summary>
  public class CommonWorkspaceContextMenu : MenuContribution
  {
    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // Handle workspace or stream objects in the change view
      if(selection.AreAllOfType(typeof(WorkspaceWrapper)))
      {
        CreateContextMenu(selection, result);
      }
    }

    private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
    {
      bool selectionSizeIsOne = selection.Count == 1;
      // The cast is valid because AreAllOfType has already passed. An empty selection would make
      // this index throw.
      var firstElement = (WorkspaceWrapper)selection.SelectedElements[0];

      if ((firstElement.ViewHint != WrapperViewContext.HistoryTreeSnapShots) && selectionSizeIsOne)
      {
        // Standard Pending Changes context menu
        ContributedMenuItem openWorkspaceMenu = new ContributedMenuItem();
        openWorkspaceMenu.Command = SCMUILibraryCommands.OpenWorkspace;
        openWorkspaceMenu.CommandParameter = selection.ParentView;
        openWorkspaceMenu.Header = ScmUIResources.OPEN_WORKSPACE_MENU;
        openWorkspaceMenu.MenuGroup = MenuGroup.TOP_LEVEL;
        openWorkspaceMenu.Relevance = 9;
        openWorkspaceMenu.IsEnabled = selectionSizeIsOne;
        openWorkspaceMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenWorkspaceCommandBinding(firstElement, selection.ParentView));
        result.Add(openWorkspaceMenu);
      }

      if (selectionSizeIsOne)
      {
        ContributedMenuItem duplicateWorkspaceMenu = new ContributedMenuItem();

        // Streams and workspaces use different commands but share one binding creator.
        duplicateWorkspaceMenu.Command = firstElement.IsStream ? SCMUILibraryCommands.DuplicateStream : SCMUILibraryCommands.DuplicateWorkspace;
        duplicateWorkspaceMenu.CommandParameter = selection.ParentView;
        duplicateWorkspaceMenu.Header = ScmUIResources.DUPLICATE_MENU;
        duplicateWorkspaceMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDuplicateWorkspaceCommandBinding(firstElement, selection.ParentView));
        duplicateWorkspaceMenu.MenuGroup = MenuGroup.EDITING;
        duplicateWorkspaceMenu.IsEnabled = selectionSizeIsOne;
        duplicateWorkspaceMenu.Relevance = 90;
        result.Add(duplicateWorkspaceMenu);

        // Copy URL menu --- 
        ContributedMenuItem copyURLMenu = new ContributedMenuItem();
        // Duplicate and Copy URL appear even in snapshot history views, where Open is hidden.
        copyURLMenu.SnapsToDevicePixels = true;

        copyURLMenu.Header = ScmUIResources.CopyUrl_Menu;
        copyURLMenu.MenuGroup = MenuGroup.EDITING;  // put in the GROUP_EDIT area as it does nothing but copy stuff from the screen to the clipboard
        copyURLMenu.Relevance = 6; // immediately below Copy... all existing items are at this level (Copy, Cut and copy We need to peek under the hood to get the sCopyUtils.COPY_ID if more than 6  )

        copyURLMenu.CommandParameter = firstElement;
        copyURLMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateCopyUrlCommandBinding(firstElement, selection.ParentView));
        copyURLMenu.Command = SCMUILibraryCommands.CopyUrl;
        // Always enable the copy
        copyURLMenu.IsEnabled = true;
        result.Add(copyURLMenu);
      }
    }
  }
}
