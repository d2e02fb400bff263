/*
 * Command handler that locks the component handed to Apply together with its subcomponents, in the
 * given stream, under this handler's title.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks the component of the tree's selected node with its subcomponents, in its stream.
    /// </summary>
    public class LockComponentHierarchyCommandHandler : ComponentLockCommandHandler
    {
        public LockComponentHierarchyCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.LockComponentHierarchy, null)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION; }
        }

        protected override void Apply(ITeamRepository repository, string streamId, string componentId, string sourceWorkspaceId)
        {
            // hierarchy is true, so subcomponents are locked too. On success a component lock
            // event is announced, with no follow-up action.
            StreamLocks.Lock(ParentControl, ActionTitle, repository, streamId, componentId, true, sourceWorkspaceId, null);
        }
    }
}
