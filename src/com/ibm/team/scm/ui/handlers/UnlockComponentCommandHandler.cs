using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Unlocks a component in its stream (asking before it removes locks of other users): the component of the tree's selected node, or the one given.
    /// </summary>
    public class UnlockComponentCommandHandler : ComponentLockCommandHandler
    {
        public UnlockComponentCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.UnlockComponent, null)
        {
        }

        /// <summary>
        /// For one component of a workspace or stream shown elsewhere (e.g. a history tree).
        /// </summary>
        public UnlockComponentCommandHandler(DependencyObject parentView, ComponentWrapper component)
            : base(parentView, SCMUILibraryCommands.UnlockComponent, component)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.UNLOCK_COMPONENT_ACTION; }
        }

        protected override void Apply(ITeamRepository repository, string streamId, string componentId, string sourceWorkspaceId)
        {
            StreamLocks.Unlock(ParentControl, ActionTitle, repository, streamId, componentId, false, sourceWorkspaceId, false, null);
        }
    }
}
