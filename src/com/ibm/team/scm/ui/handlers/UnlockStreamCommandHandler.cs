/*
 * Command handler that unlocks the whole stream selected in the tree.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Unlocks the stream selected in the tree (asking before it removes locks of other users).
    /// </summary>
    public class UnlockStreamCommandHandler : AbstractUnlockStreamCommandHandler
    {
        private readonly TreeView tree;

        public UnlockStreamCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            tree = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled only for a selected stream working copy with a DTO, the same check the lock
            // handler uses.
            StreamWorkingCopy selected = StreamLocks.SelectedHandle<StreamWorkingCopy>(tree);
            return selected != null && selected.DTO != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            StreamWorkingCopy selected = StreamLocks.SelectedHandle<StreamWorkingCopy>(tree);
            if (selected == null || selected.DTO == null)
            {
                return;
            }
            // Starts with unlockLocksOfOthers false, so StreamLocks asks before removing locks
            // held by others. A null component id means the stream is refreshed afterwards.
            StreamLocks.Unlock(tree, ActionTitle, selected.Repository, selected.DTO.ItemId, null, false, null, false, null);
        }
    }
}
