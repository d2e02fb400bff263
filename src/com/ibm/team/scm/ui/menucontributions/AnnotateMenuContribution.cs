/*
 * Builds the Annotate context-menu item for a single selected file. The selected element is
 * resolved to a FileItemWrapper, either converted from a sandbox item (copying its view hint) or
 * taken directly. The wrapper's repository URL is then resolved to a repository. IsRemoteFile
 * decides from the view hint, or from whether the component is loaded, whether the file is remote
 * or local. That flag goes to an AnnotateCommandHandler, whose execute and can-execute methods
 * back the item's command binding.
 */
using com.ibm.team.filesystem.common.wrappers;
using System.Collections.Generic;
using System.Windows.Input;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;

using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.menucontributions
{
  public class AnnotateMenuContribution : MenuContribution
  {
    readonly Package package;
    
    public AnnotateMenuContribution(Package package)
    {
      this.package = package;
    }

    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      // A null, empty or multi-element selection contributes nothing; annotation works on exactly
      // one element.
      if((selection == null) || (selection.Count != 1))
        return;

      FileItemWrapper fileItemWrapper = null;
      var isFile = true;
      var firstElement = selection.SelectedElements[0];
      // Sandbox items need converting and carry their own file and symlink flags; any other
      // element is simply cast, and anything that is not a FileItemWrapper ends with no item.
      if(firstElement is SandboxItemWrapper)
      {
        // ignore selections on the folder nodes, can not use pattern match as SandBoxItemWrappers.Hanlde are sometimes null and are not Directories
        if((selection.SelectedElements[0] as SandboxItemWrapper).Handle is System.IO.DirectoryInfo)
          return;
        var sandboxItemWrapper = selection.SelectedElements[0] as SandboxItemWrapper;
        // The converter may return null, in which case the check further down skips adding the
        // item.
        fileItemWrapper = SandboxItemWrapperConverter.GetFileItemWraper(sandboxItemWrapper);
        if(fileItemWrapper != null)
        {
          // The view hint is copied so that IsRemoteFile sees the sandbox view context rather than
          // the converted wrapper's own hint.
          fileItemWrapper.ViewHint = sandboxItemWrapper.ViewHint;
        }
        // Symlinks and non-file sandbox items pass isFile as false; elements that did not come
        // from the sandbox keep the default of true.
        isFile = !sandboxItemWrapper.IsSymLink && sandboxItemWrapper.IsFile;
      }
      else
      {
        fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
      }

      if(fileItemWrapper != null)
      {
        // With no repository for the wrapper's URL, no item is added.
        ITeamRepository repository = GetRepository(fileItemWrapper);
        if(repository == null)
          return;

        // An item without a context id gets no Annotate entry at all.
        if(string.IsNullOrEmpty(fileItemWrapper.ContextId))
          return;

        //determine whether the item is part of the repository or if it's locally generated
        var isRemoteFile = IsRemoteFile(fileItemWrapper);
        AnnotateCommandHandler aCmd = new AnnotateCommandHandler(selection.ParentView, fileItemWrapper, repository, isRemoteFile, isFile);
        CommandBinding annotateCommandBinding = new CommandBinding(ScmUICommands.Annotate, aCmd.CmdExecuted, aCmd.CmdCanExecute);

        ContributedMenuItem annotateMenu = new ContributedMenuItem();
        annotateMenu.Command = ScmUICommands.Annotate;
        annotateMenu.Header = ScmUIResources.Annotate_Menu;
        annotateMenu.CommandBindings.Add(annotateCommandBinding);
        annotateMenu.MenuGroup = MenuGroup.EDITING;
        annotateMenu.Relevance = 9;

        // The item is still shown without a file item state id, but disabled.
        annotateMenu.IsEnabled = !string.IsNullOrEmpty(fileItemWrapper.FileItemStateId);

        //Add context menu contributions to the list of menus to display
        result.Add(annotateMenu);
      }
    }

    /// <summary>
    /// Pending-changes and sandbox views count as local files, as do files of loaded components.
    /// </summary>
    private static bool IsRemoteFile(FileItemWrapper wrapper)
    {
      // Order matters: the pending-changes and sandbox views are tested first and mean local.
      // Example: a SandboxExplorer hint returns false here even if the component is not loaded.
      if((wrapper.ViewHint.HasValue) && (wrapper.ViewHint.Value == WrapperViewContext.PendingChanges ||
                                         wrapper.ViewHint.Value == WrapperViewContext.SandboxExplorer))
      {
        return false;
      }

      // History, repository browser and Default hints always mean remote, with no load check.
      if((wrapper.ViewHint.HasValue) && (wrapper.ViewHint.Value == WrapperViewContext.HistoryTreeWorkspace ||
                                         wrapper.ViewHint.Value == WrapperViewContext.HistoryTreeComponentSnapshot ||
                                         wrapper.ViewHint.Value == WrapperViewContext.RepositoryFileBrowser ||
                                         wrapper.ViewHint.Value == WrapperViewContext.Default))
      {
        return true;
      }

      // With no hint, or any other hint, a workspace id triggers the load check: a loaded
      // component returns false, an unloaded one true.
      if (wrapper.WorkspaceId != null)
      {
        // A file of a component loaded in a sandbox is local.
        return !filesystem.client.SyncCache.Instance.IsLoadedComponent(wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId);
      }

      // No matching hint and no workspace id is treated as remote.
      return true;
    }
    private ITeamRepository GetRepository(FileItemWrapper wrapper)
    {
      // A null result here makes CreateMenuItems return without adding an item.
      return TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
    }
  }
}
