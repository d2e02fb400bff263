/*
 * Command handler that locks the whole stream selected in the tree.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks the stream selected in the tree.
    /// </summary>
    public class LockStreamCommandHandler : AbstractLockStreamCommandHandler
    {
        private readonly TreeView tree;

        public LockStreamCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            tree = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled only when the selected tree node's handle is a stream working copy with a
            // DTO.
            StreamWorkingCopy selected = StreamLocks.SelectedHandle<StreamWorkingCopy>(tree);
            return selected != null && selected.DTO != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The selection is read again on execute, since it may have changed after the enabled
            // check.
            StreamWorkingCopy selected = StreamLocks.SelectedHandle<StreamWorkingCopy>(tree);
            if (selected == null || selected.DTO == null)
            {
                return;
            }
            // A null component id locks the stream itself, so on success the stream is refreshed
            // instead of sending a component event. There is no hierarchy and no source workspace.
            StreamLocks.Lock(tree, ActionTitle, selected.Repository, selected.DTO.ItemId, null, false, null, null);
        }
    }
}
