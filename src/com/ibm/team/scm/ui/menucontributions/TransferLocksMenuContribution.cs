/*
 * Offers Transfer when all selected locks come from one repository. On click, a user picker is
 * opened for that repository. If a user is chosen, one operation moves every selected lock to that
 * user, using the dispatcher captured when the menu was built.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Transfer on locks of one repository: asks for the user who gets them, then moves the locks
    /// to that user. Cancelling the user dialog does nothing.
    /// </summary>
    public class TransferLocksMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<LockWrapper> locks = OperationMenuCommandHandler.SelectedAll<LockWrapper>(selection);
            if (locks == null)
            {
                return;
            }
            // Locks from more than one repository remove the item, because the picker and the
            // operation work on one repository.
            foreach (LockWrapper l in locks)
            {
                if (l.RepositoryURL != locks[0].RepositoryURL)
                {
                    return;
                }
            }
            // The dispatcher is captured at menu-build time. Without a parent view it falls back
            // to the dispatcher of the thread building the menu.
            Dispatcher dispatcher = selection.ParentView != null ? selection.ParentView.Dispatcher : Dispatcher.CurrentDispatcher;
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.TRANSFER_LOCKS_MENU, MenuGroup.OBJECT_MODIFICATION, 28,
                delegate
                {
                    // The repository is looked up from the first lock's URL, which matches all of
                    // them after the check above.
                    ContributorSelectionDialog dialog = new ContributorSelectionDialog(selection.ParentView,
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(locks[0].RepositoryURL), false,
                        FilesystemUIResources.SelectUser_Title, FilesystemUIResources.SelectUserForSearch, FilesystemUIResources.SpecifyUserName_Title);
                    WPFUtil.ShowModalDialog(dialog);
                    ContributorWorkingCopy target = dialog.GetSingleSelectedContributor();
                    // A null from GetSingleSelectedContributor, for example after cancelling,
                    // returns null, so nothing runs.
                    return target == null ? null : new TransferLocksOperation(dispatcher, locks, target);
                }));
        }
    }
}
