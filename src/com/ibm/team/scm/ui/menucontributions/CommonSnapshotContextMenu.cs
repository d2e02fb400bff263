using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
  /// <summary>
  /// Adds Open and Copy URL for a single selected snapshot.
  /// </summary>
  public class CommonSnapshotContextMenu : MenuContribution
  {
    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // Handle workspace or stream objects in the change view
      if(selection.AreAllOfType(typeof(SnapshotWrapper)))
      {
        CreateContextMenu(selection, result);
      }
    }

    private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
    {
      bool selectionSizeIsOne = selection.Count == 1;
      // The cast is valid because AreAllOfType has already passed. An empty selection would make
      // this index throw.
      var firstElement = (SnapshotWrapper)selection.SelectedElements[0];

      if ((firstElement.ViewHint != WrapperViewContext.HistoryTreeSnapShots) && selectionSizeIsOne)
      {
        // Standard Pending Changes context menu
        ContributedMenuItem openSnapshotMenu = new ContributedMenuItem();
        openSnapshotMenu.Command = SCMUILibraryCommands.OpenSnapshot;
        openSnapshotMenu.CommandParameter = selection.ParentView;
        openSnapshotMenu.Header = ScmUIResources.OPEN_SNAPSHOT_MENU;
        openSnapshotMenu.MenuGroup = MenuGroup.TOP_LEVEL;
        // Relevance 8 here, against 9 for Open on workspaces and components.
        openSnapshotMenu.Relevance = 8;
        openSnapshotMenu.IsEnabled = selectionSizeIsOne;
        openSnapshotMenu.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenSnapshotCommandBinding(firstElement, selection.ParentView));
        result.Add(openSnapshotMenu);
      }

      if (selectionSizeIsOne)
      {
        // Copy URL menu --- 
        ContributedMenuItem copyURLMenu = new ContributedMenuItem();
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
