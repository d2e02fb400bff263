/*
 * Event arguments for moving a tree item, raised through
 * BuildsEventMediator.RaiseMoveBuildDefinitionEvent. They carry the target folder, the target's
 * item type and the item being moved, all fixed at construction.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using System;

namespace com.ibm.team.build.events
{
    /// <summary>
    /// Tree item is moved
    /// </summary>
    public sealed class BuildArtifactTreeItemMoveArgs : EventArgs
    {
        public readonly BuildFolderPathWrapper Target;
        public readonly BuildTreeItemType TargetItemType;
        public readonly BuildTreeViewItem BuildArtifactTreeViewItem;

        public BuildArtifactTreeItemMoveArgs(BuildFolderPathWrapper target,
                                            BuildTreeItemType targetItemType,
                                            BuildTreeViewItem buildArtifactTreeViewItem
            )
        {
            Target = target;
            TargetItemType = targetItemType;
            BuildArtifactTreeViewItem = buildArtifactTreeViewItem;
        }
    }
}
