using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Replace in Flow Target on workspaces or on components of a workspace (one instance is
    /// registered for each): the outgoing flow target takes the workspace's (or component's)
    /// configuration.
    /// </summary>
    public class ReplaceInFlowTargetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<WorkspaceWrapper> workspaces = OperationMenuCommandHandler.SelectedAll<WorkspaceWrapper>(selection);
            List<ComponentWrapper> components = OperationMenuCommandHandler.SelectedAll<ComponentWrapper>(selection);
            if (workspaces == null && components == null)
            {
                return;
            }
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.REPLACE_IN_FLOW_TARGET_MENU, MenuGroup.OBJECT_MODIFICATION, 50,
                () => new WorkspaceUpdateByReplaceInFlowTargetOperation(workspaces, components)));
        }
    }
}
