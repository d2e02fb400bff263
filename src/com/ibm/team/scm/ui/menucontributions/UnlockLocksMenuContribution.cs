/*
 * Offers Unlock for any selection of locks. All of them go to one operation, together with the
 * dispatcher of the parent view.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Unlock on locks (e.g. of a lock search): the locks are released.
    /// </summary>
    public class UnlockLocksMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<LockWrapper> locks = OperationMenuCommandHandler.SelectedAll<LockWrapper>(selection);
            if (locks == null)
            {
                return;
            }
            // The dispatcher is captured when the menu is built. It is the parent view's if there
            // is one, otherwise the current thread's.
            Dispatcher dispatcher = selection.ParentView != null ? selection.ParentView.Dispatcher : Dispatcher.CurrentDispatcher;
            // Unlike Transfer, the locks are not checked for a shared repository. Relevance 29 is
            // the same as the file Unlock item.
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.UNLOCK_MENU, MenuGroup.OBJECT_MODIFICATION, 29,
                () => new UnlockLocksOperation(dispatcher, locks)));
        }
    }
}
