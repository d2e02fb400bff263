using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Unlocks the component of the tree's selected node with its subcomponents, in its stream (asking before it removes locks of other users).
    /// </summary>
    public class UnlockComponentHierarchyCommandHandler : ComponentLockCommandHandler
    {
        public UnlockComponentHierarchyCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.UnlockComponentHierarchy, null)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION; }
        }

        protected override void Apply(ITeamRepository repository, string streamId, string componentId, string sourceWorkspaceId)
        {
            StreamLocks.Unlock(ParentControl, ActionTitle, repository, streamId, componentId, true, sourceWorkspaceId, false, null);
        }
    }
}
