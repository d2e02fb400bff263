/*
 * Enables and runs an unlock command for the workspace selected in a tree view. Both the enable
 * check and the run fetch the selected workspace handle and require a deliver-stream id. The run
 * passes that id, the handle's parent and the workspace item id to StreamLocks.Unlock.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Unlocks the stream the workspace selected in the tree delivers to (asking before it removes locks of other users).
    /// </summary>
    public class UnlockStreamOfWorkspaceCommandHandler : AbstractUnlockStreamCommandHandler
    {
        /// <summary>
        /// The same tree is given to the base class, and the selection is read from it on every
        /// check and run.
        /// </summary>
        private readonly TreeView tree;

        public UnlockStreamOfWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            tree = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            WorkspaceWorkingCopy selected = StreamLocks.SelectedHandle<WorkspaceWorkingCopy>(tree);
            return selected != null && StreamLocks.DeliverStreamId(selected.DTO) != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            WorkspaceWorkingCopy selected = StreamLocks.SelectedHandle<WorkspaceWorkingCopy>(tree);
            // Repeats the enable test, so a missing selection or stream id ends the command
            // without calling Unlock.
            if (selected == null || StreamLocks.DeliverStreamId(selected.DTO) == null)
            {
                return;
            }
            StreamLocks.Unlock(tree, ActionTitle, selected.Parent, StreamLocks.DeliverStreamId(selected.DTO), null, false, selected.DTO.ItemId, false, null);
        }
    }
}
