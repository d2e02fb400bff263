/*
 * Each public method turns a link's ids into a predicate and passes it to Highlight, which selects
 * the first matching node, expands its ancestors and scrolls it into view. A match always needs
 * the node's own handle or wrapper to carry the id. For change sets and files, a component handle
 * found from the node must also carry the component id. The bool methods report whether any node
 * matched, and HighlightFile returns the matched node's file wrapper instead.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Highlighting of what a link names: a change set, workspace, component or file of the tree.
    /// </summary>
    public partial class PendingChangesControl
    {
        /// <summary>Selects the first node of one of the change sets (comma-separated uuids) in the component.</summary>
        public bool HighlightChangeSet(string uuids, string componentId)
        {
            // Spaces around each id are trimmed, so "a, b" matches the ids "a" and "b"; an id list
            // with no commas is a single id.
            string[] ids = uuids.Split(',').Select(id => id.Trim()).ToArray();
            return Highlight(node =>
            {
                ChangeSetSyncDTO changeSet = node.Handle as ChangeSetSyncDTO;
                ComponentSyncDTO component = node.FindHandleOfType<ComponentSyncDTO>();
                // The component check keeps a change set with the same id in another component
                // from matching; a node with no ComponentSyncDTO handle found never matches.
                return changeSet != null && ids.Contains(changeSet.ChangeSetItemId) && component != null && component.ComponentItemId == componentId;
            }) != null;
        }

        public bool HighlightWorkspace(string workspaceId)
        {
            return Highlight(node => node.Handle is WorkspaceSyncDTO && ((WorkspaceSyncDTO)node.Handle).WorkspaceItemId == workspaceId) != null;
        }

        public bool HighlightComponent(string componentId)
        {
            return Highlight(node => node.Handle is ComponentSyncDTO && ((ComponentSyncDTO)node.Handle).ComponentItemId == componentId) != null;
        }

        /// <summary>Selects the file's change node in the component and hands back its file wrapper.</summary>
        public FileItemWrapper HighlightFile(string uuid, string componentId)
        {
            // The predicate accepts only nodes whose Wrapper is a FileItemWrapper, so the cast on
            // the return line cannot fail.
            PCTreeItem node = Highlight(item =>
            {
                FileItemWrapper file = item.Wrapper as FileItemWrapper;
                ComponentSyncDTO component = item.FindHandleOfType<ComponentSyncDTO>();
                return file != null && file.FileItemId == uuid && component != null && component.ComponentItemId == componentId;
            });
            return node == null ? null : (FileItemWrapper)node.Wrapper;
        }

        /// <summary>
        /// Returns the first node Find reports for the predicate over treeItemRoots, or null, and
        /// selects nothing when there is no match.
        /// </summary>
        private PCTreeItem Highlight(Func<PCTreeItem, bool> match)
        {
            PCTreeItem node = Find(treeItemRoots, match);
            if (node != null)
            {
                node.Selected = true;
                // Expanding the ancestors comes before the container lookup, so the selected node
                // is shown in an open branch.
                ExpandUpToNode(node);
                TreeViewItem item = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, node);
                // The container can be null, and then the node stays selected and expanded but is
                // not scrolled into view.
                if (item != null)
                {
                    item.BringIntoView();
                }
            }
            return node;
        }
    }
}
