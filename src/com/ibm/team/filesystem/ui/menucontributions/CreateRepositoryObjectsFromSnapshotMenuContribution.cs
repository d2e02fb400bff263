/*
 * Adds two New-group items for snapshot selections: one creates a stream from a snapshot, the
 * other creates a repository workspace. Both items are added whenever every selected element is a
 * snapshot. Each is wired to a command only for a single selection and shows as disabled for two
 * or more. The chosen snapshot becomes the command parameter, the commands come from the current
 * pending-changes commands provider, and the bindings come from the matching handler classes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class CreateRepositoryObjectsFromSnapshotMenuContribution : MenuContribution
	{
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (!selection.AreAllOfType(typeof(SnapshotWrapper)))
			{
				return;
			}

			ContributedMenuItem newStreamFromSnapshotMenu = new ContributedMenuItem();
			newStreamFromSnapshotMenu.Header = FilesystemUIResources.NewStreamFromSnapshot_Menu;
			newStreamFromSnapshotMenu.MenuGroup = MenuGroup.NEW;
			newStreamFromSnapshotMenu.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
			newStreamFromSnapshotMenu.Relevance = 150;

			// A disabled item gets no command or binding. Only a selection of exactly one element
			// gets a working item, because the command receives that one snapshot as its
			// parameter.
			if (selection.Count != 1)
			{
				newStreamFromSnapshotMenu.IsEnabled = false;
			}
			else
			{
				newStreamFromSnapshotMenu.CommandParameter = selection.SelectedElements[0];
				newStreamFromSnapshotMenu.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewStreamFromSnapshotCommand;
				newStreamFromSnapshotMenu.CommandBindings.Add(CreateNewStreamFromSnapshotHandler.GetCommandBinding());
			}
			result.Add(newStreamFromSnapshotMenu);

			ContributedMenuItem newRepositoryFromSnapshotMenu = new ContributedMenuItem();
			newRepositoryFromSnapshotMenu.Header = FilesystemUIResources.NewRepositoryWorksapceFromSanpshot_Menu;
			newRepositoryFromSnapshotMenu.MenuGroup = MenuGroup.NEW;
			newRepositoryFromSnapshotMenu.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
			newRepositoryFromSnapshotMenu.Relevance = 151;

			if (selection.Count != 1)
			{
				newRepositoryFromSnapshotMenu.IsEnabled = false;
			}
			else
			{
				newRepositoryFromSnapshotMenu.CommandParameter = selection.SelectedElements[0];
				newRepositoryFromSnapshotMenu.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewWorksapceFromSnapshotCommand;
				newRepositoryFromSnapshotMenu.CommandBindings.Add(CreateNewWorkspaceFromSnapshotHandler.GetCommandBinding());
			}
			result.Add(newRepositoryFromSnapshotMenu);
		}
	}
}
