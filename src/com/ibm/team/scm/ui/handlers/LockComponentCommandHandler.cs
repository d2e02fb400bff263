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
    /// Locks a component in its stream: the component of the tree's selected node, or the one given.
    /// </summary>
    public class LockComponentCommandHandler : ComponentLockCommandHandler
    {
        public LockComponentCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.LockComponent, null)
        {
        }

        /// <summary>
        /// For one component of a workspace or stream shown elsewhere (e.g. a history tree).
        /// </summary>
        public LockComponentCommandHandler(DependencyObject parentView, ComponentWrapper component)
            : base(parentView, SCMUILibraryCommands.LockComponent, component)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.LOCK_COMPONENT_ACTION; }
        }

        protected override void Apply(ITeamRepository repository, string streamId, string componentId, string sourceWorkspaceId)
        {
            StreamLocks.Lock(ParentControl, ActionTitle, repository, streamId, componentId, false, sourceWorkspaceId, null);
        }
    }
}
