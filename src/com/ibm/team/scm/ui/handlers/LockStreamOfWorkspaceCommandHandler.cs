/*
 * Command handler that locks the stream a selected workspace delivers to, with that workspace as
 * the lock's source.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks the stream the workspace selected in the tree delivers to.
    /// </summary>
    public class LockStreamOfWorkspaceCommandHandler : AbstractLockStreamCommandHandler
    {
        private readonly TreeView tree;

        public LockStreamOfWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            tree = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            WorkspaceWorkingCopy selected = StreamLocks.SelectedHandle<WorkspaceWorkingCopy>(tree);
            // Enabled only for a workspace whose flows name a deliver stream.
            return selected != null && StreamLocks.DeliverStreamId(selected.DTO) != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            WorkspaceWorkingCopy selected = StreamLocks.SelectedHandle<WorkspaceWorkingCopy>(tree);
            if (selected == null || StreamLocks.DeliverStreamId(selected.DTO) == null)
            {
                return;
            }
            // The repository comes from the workspace's Parent. The deliver stream is looked up
            // again, taking the current flow first and the default one otherwise.
            StreamLocks.Lock(tree, ActionTitle, selected.Parent, StreamLocks.DeliverStreamId(selected.DTO), null, false, selected.DTO.ItemId, null);
        }
    }
}
