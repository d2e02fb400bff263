using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Keeps the occurrences of one item in the Pending Changes tree in step: a change set shown
    /// more than once (e.g. once per flow target) is expanded or collapsed everywhere when one of
    /// its nodes is.
    /// </summary>
    public class SyncViewSameOccurrences
    {
        private readonly Dispatcher dispatcher;
        private readonly PCTreeItem root;

        public SyncViewSameOccurrences(TreeView treeView, Dispatcher dispatcher, PCTreeItem root)
        {
            this.dispatcher = dispatcher;
            this.root = root;
            treeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnExpandedOrCollapsed));
            treeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnExpandedOrCollapsed));
        }

        private void OnExpandedOrCollapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = e.OriginalSource as TreeViewItem;
            PCTreeItem item = treeViewItem == null ? null : treeViewItem.DataContext as PCTreeItem;
            if (item == null)
            {
                return;
            }
            bool expanded = treeViewItem.IsExpanded;
            List<PCTreeItem> others = GetOccurrences(root, item);
            if (others.Count > 0)
            {
                dispatcher.BeginInvoke(new System.Action(() => others.ForEach(other => other.Expanded = expanded)));
            }
        }

        /// <summary>The other nodes under the root showing the same change set as the item (none for other nodes).</summary>
        public static List<PCTreeItem> GetOccurrences(PCTreeItem root, PCTreeItem item)
        {
            List<PCTreeItem> result = new List<PCTreeItem>();
            ChangeSetSyncDTO changeSet = item.Handle as ChangeSetSyncDTO;
            if (changeSet != null && !string.IsNullOrEmpty(changeSet.ChangeSetItemId))
            {
                Collect(root, item, changeSet.ChangeSetItemId, result);
            }
            return result;
        }

        private static void Collect(PCTreeItem node, PCTreeItem item, string changeSetItemId, List<PCTreeItem> result)
        {
            foreach (TreeItem child in node)
            {
                PCTreeItem pcChild = child as PCTreeItem;
                if (pcChild == null)
                {
                    continue;
                }
                ChangeSetSyncDTO other = pcChild.Handle as ChangeSetSyncDTO;
                if (pcChild != item && other != null && other.ChangeSetItemId == changeSetItemId)
                {
                    result.Add(pcChild);
                }
                Collect(pcChild, item, changeSetItemId, result);
            }
        }
    }
}
