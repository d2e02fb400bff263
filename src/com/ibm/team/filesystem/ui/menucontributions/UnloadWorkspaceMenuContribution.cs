/*
 * Adds an Unload item for a single selected workspace. The item is backed by an
 * UnloadWorkspaceAndComponentHandler built with a null third argument and the pending-changes
 * unload-workspace command.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Automation;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class UnloadWorkspaceMenuContribution : MenuContribution
	{
		private readonly IScmFunctions scmFunctions;

		public UnloadWorkspaceMenuContribution(IScmFunctions scmFunctions)
		{
			this.scmFunctions = scmFunctions;
		}

		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			// Any selection other than exactly one element, including an empty one, gets no item.
			if (selection.Count != 1)
			{
				return;
			}
			WorkspaceWrapper wsh = selection.SelectedElements[0] as WorkspaceWrapper;
			// Non-workspaces are skipped. Streams are skipped unless the wrapper's view hint is
			// OPENING, while ordinary workspaces pass with any hint. For example, a stream whose
			// hint is OPENING gets the item, and a stream with any other hint does not.
			if (wsh == null || (wsh.ViewHint != WrapperViewContext.OPENING && wsh.IsStream))
			{
				return;
			}

			var handler = new UnloadWorkspaceAndComponentHandler(selection.ParentView, wsh, null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnloadWorkspaceCommand, scmFunctions);

			ContributedMenuItem item = new ContributedMenuItem();
			item.Command = handler.Command;
			item.Header = FilesystemUIResources.Unload_Menu;
			item.CommandBindings.Add(handler.Binding);
			item.MenuGroup = MenuGroup.Manage;
			item.Relevance = 7;
			item.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOAD_WS);
			item.SnapsToDevicePixels = true;

			result.Add(item);
		}
	}
}
