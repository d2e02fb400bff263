/*
 * Adds multi-selection to the WPF TreeView. OnSelectedItemChanged reads the container the base
 * control just selected and updates the selected list according to the modifier keys: a Shift
 * range from the anchor, a Ctrl toggle, a programmatic add or a plain replace. It then marks every
 * listed container selected. Range selection goes through GetPath, GetAncestor, Items_IndexOf and
 * the recursive GetElements, which visit only realized, expanded containers. The static helpers
 * find containers and items through nested generators, and CustomSelection filters lists down to
 * visible containers, which is what the public getters return.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Reflection;
using System.Collections.Generic;

using System.Windows.Media;

namespace com.ibm.team.foundation.ui
{
    public class CustomTreeView : TreeView
    {
        /// <summary>
        /// When true, a selection change made without Shift or Ctrl adds the item to the current
        /// selection instead of replacing it.
        /// </summary>
        public bool IsMultiselectProgramatically { get; set; }
        /// <summary>
        /// When true, the multi-select logic is skipped and only the base TreeView's single
        /// SelectedItem is used.
        /// </summary>
        public bool IsSingleSelectMode { get; set; }

        /// <summary>
        /// Containers in the current multi-selection. It may hold containers that are no longer
        /// visible, which the getters filter out.
        /// </summary>
        private readonly List<TreeViewItem> selected = new List<TreeViewItem>();
        /// <summary>
        /// Handle to TreeView's non-public IsSelectionChangeActive property, set around the loop
        /// that marks containers selected.
        /// </summary>
        private readonly PropertyInfo IsSelectionChangeActive; 
        /// <summary>
        /// Start point for a Shift range selection. It is set only by a plain click and stays null
        /// until the first one.
        /// </summary>
        private TreeViewItem anchor;

        public CustomTreeView()
        {
            IsSelectionChangeActive = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// In single mode this returns a one-element list holding SelectedItem, even when that is
        /// null. Otherwise it returns the Header of each visible selected container and skips null
        /// headers.
        /// </summary>
        public List<object> GetSelectedItems()
        {
            List<object> selectedItems = new List<object>();
            if (IsSingleSelectMode)
            {
                selectedItems.Add(SelectedItem);
            }
            else
            {
                foreach (TreeViewItem item in selected)
                {
                    if (item.Header != null)
                    {
                        selectedItems.AddVisible(item, item.Header);
                    }
                }
            }
            return selectedItems;
        }

        public List<TreeViewItem> GetSelectedTreeViewItems()
        {
            return selected.GetVisible();
        }
        
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (IsSingleSelectMode)
            {
                 base.OnSelectedItemChanged(e);
                 return;
            }
            // Reads the base control's private selected-container field, because the event
            // arguments carry the item rather than its container.
            TreeViewItem tvi = (TreeViewItem)typeof(TreeView).GetField("_selectedContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            if (tvi == null)
            {
                return;
            }
            // The flag stays set while every container in selected gets IsSelected = true below,
            // and it is cleared before the base handler runs.
            IsSelectionChangeActive.SetValue(this, true, null);
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // Without an anchor, a Shift click leaves the list unchanged. Otherwise the old
                // containers are deselected and the list is replaced by the visible containers
                // between the anchor and the clicked one.
                if (anchor != null)
                {
                    List<TreeViewItem> toAdd = GetElements(anchor, tvi);
                    foreach (TreeViewItem item in selected)
                    {
                        item.IsSelected = false;
                    }
                    selected.Clear();
                    selected.AddVisibleRange(toAdd);
                }
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Ctrl toggles: a container already listed is removed and deselected, and any
                // other is added.
                if (selected.Contains(tvi))
                {
                    selected.Remove(tvi);
                    tvi.IsSelected = false;
                }
                else
                {
                    selected.Add(tvi);
                }
            }
            else if(IsMultiselectProgramatically)
            {
                if (!selected.Contains(tvi))
                {
                    selected.Add(tvi);
                }
            }
            else
            {
                // Plain click: deselect and clear everything, then make the clicked container the
                // new anchor and the only selection.
                foreach (TreeViewItem item in selected)
                {
                    item.IsSelected = false;
                }
                selected.Clear();
                anchor = tvi;
                selected.Add(tvi);
            }
            // Sets IsSelected on every listed container, so all of them show as selected and not
            // only the one the base control picked.
            foreach (TreeViewItem item in selected)
            {
                item.IsSelected = true;
            }
            IsSelectionChangeActive.SetValue(this, false, null);
            base.OnSelectedItemChanged(e);
            // Raised with empty arguments only when the multi-select path gets this far. Listeners
            // call GetSelectedItems to read the result.
            if (SelectedItemsEvent != null)
            {
                SelectedItemsEvent(this, new SelectedItemsEventArgs());
            }
        }

        public event SelectedItemsHandler SelectedItemsEvent;

        public class SelectedItemsEventArgs : EventArgs
        {
        }

        public delegate void SelectedItemsHandler(object o, SelectedItemsEventArgs e);

        /// <summary>
        /// Collects containers from tvi1 to tvi2 in display order. Each path runs from the item up
        /// to the TreeView. ic1 and ic2 are the children of the nearest common ancestor that lie on
        /// those paths, or the ancestor itself when an item is the ancestor. Their indexes decide
        /// which end comes first, and all paired values are swapped if needed. Example: siblings A,
        /// B, C at the top, anchor C, click A. Then start is 2 and end is 0, so the ends swap and
        /// the walk from A stops at C, giving A, B, C plus any expanded children of A and B.
        /// </summary>
        private List<TreeViewItem> GetElements(ItemsControl tvi1, ItemsControl tvi2)
        {
            List<TreeViewItem> result = new List<TreeViewItem>();
            List<ItemsControl> parents1 = GetPath(tvi1);
            List<ItemsControl> parents2 = GetPath(tvi2);
            // Find the ancestor
            ItemsControl ancestor = GetAncestor(parents1, parents2);
            if (ancestor == null)
            {
                return result;
            }
            // Make sure that tvi1 is before tvi2
            ItemsControl ic1 = ((ancestor != tvi1) ? (parents1[parents1.IndexOf(ancestor) - 1]) : ancestor);
            ItemsControl ic2 = ((ancestor != tvi2) ? (parents2[parents2.IndexOf(ancestor) - 1]) : ancestor);
            int start = Items_IndexOf(ancestor, (TreeViewItem)ic1);
            int end = Items_IndexOf(ancestor, (TreeViewItem)ic2);
            if (end < start)
            {
                int tmp = end;
                end = start;
                start = tmp;
                ItemsControl ict = tvi2;
                tvi2 = tvi1;
                tvi1 = ict;
                List<ItemsControl> p = parents2;
                parents2 = parents1;
                parents1 = p;
                ItemsControl ic = ic2;
                ic2 = ic1;
                ic1 = ic;
            }
            // First walks from tvi1 to the end of its own parent's items. If tvi2 is not reached
            // there, the walk continues in the ancestor from the item after ic1. Example: tvi1 is
            // the second child of top item A and tvi2 is top item C. The first walk covers the
            // rest of A's children, and the second covers B and then stops at C.
            int i = Items_IndexOf(parents1[1], (TreeViewItem)tvi1);
            if (i != -1 && !GetElements(parents1[1], i, tvi2, result))     // Find between tvi1 and tvi2
            {
                GetElements(ancestor, start + 1, tvi2, result);   // Find fron tv1 to end of list
            }
            return result;
        }

        /// <summary>
        /// returns index of <param name="tvi"></param> in the collection of items in the control
        /// if items are not TreeViewItems
        /// </summary>
        private static int Items_IndexOf(ItemsControl control, TreeViewItem tvi)
        {
            // Returns -1 for an empty control. The first item's type decides the lookup: when the
            // items are containers, the container itself is searched for; otherwise its Header is,
            // taken to be the data item it shows.
            if (control.Items.Count == 0)
            {
                return -1;
            }
            object item = control.Items[0] is TreeViewItem ? tvi : tvi.Header;
            return control.Items.IndexOf(item);
        }

        /// <summary>
        /// Depth-first walk from indexStart that appends every container it meets, including last,
        /// and enters only expanded items. It returns true as soon as last is added, so callers can
        /// stop, and false after the end of parent's items.
        /// </summary>
        private bool GetElements(ItemsControl parent, int indexStart, ItemsControl last, List<TreeViewItem> result)
        {
            for (int i = indexStart; i < parent.Items.Count; i++)
            {
                TreeViewItem tvi = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromIndex(i);
                result.Add(tvi);
                if (tvi == last)
                {
                    return true;
                }
                if (tvi.IsExpanded)
                {
                    if (GetElements(tvi, 0, last, result))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        // Get the path from tvi to the root TreeViewItem
        private List<ItemsControl> GetPath(ItemsControl tvi)
        {
            // The list starts with the item itself and ends with the outermost ItemsControl,
            // normally the TreeView.
            List<ItemsControl> parents = new List<ItemsControl>();
            parents.Add(tvi);
            ItemsControl parent = tvi;
            while (parent != null)
            {
                parent = ItemsControl.ItemsControlFromItemContainer(parent);
                if (parent != null)
                {
                    parents.Add(parent);
                }
            }
            return parents;
        }
        
        // Return the closes common ancestor
        private ItemsControl GetAncestor(List<ItemsControl> parents1, List<ItemsControl> parents2)
        {
            // Walks tvi2's path upward, so the first entry that is also on tvi1's path is the
            // nearest common ancestor. Returns null if the paths share nothing.
            foreach (ItemsControl parent in parents2)
            {
                if (parents1.Contains(parent))
                {
                    return parent;
                }
            }
            return null;
        }

        public static TreeViewItem FindParentTreeViewItem(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            // A Run is a content element rather than a Visual, so it is rejected here before
            // VisualTreeHelper.GetParent is called.
            if (child is Run)
            {
                return null;
            }

            if (child is TreeViewItem)
            {
                return child as TreeViewItem;
            }

            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // Climbs the visual tree until it reaches a TreeViewItem or the root. The result is
            // null when no TreeViewItem encloses child.
            while (parentObject != null && !(parentObject is TreeViewItem))
            {
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }

            if (parentObject != null && parentObject is TreeViewItem)
            {
                return parentObject as TreeViewItem;
            }

            return null;
        }

        /// <summary>
        /// Get container with recurse
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static TreeViewItem ContainerFromItem(TreeView treeView, object item)
        {
            // Fast path for an item at the top level of the tree.
            TreeViewItem container = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (container != null)
            {
                return container;
            }
            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        /// <summary>
        /// Depth-first search through containers that already exist. Subtrees whose containers were
        /// never generated are not searched, so the result for their items is null.
        /// </summary>
        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            foreach (object child in itemCollection)
            {
                TreeViewItem parent = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(child);
                if (parent != null)
                {
                    TreeViewItem child2 = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromItem(item);
                    if (child2 != null)
                    {
                        return child2;
                    }
                    TreeViewItem recursivechild = ContainerFromItem(parent.ItemContainerGenerator, parent.Items, item);
                    if (recursivechild != null)
                    {
                        return recursivechild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the generator's result only when it is itself a TreeViewItem, that is, when the
        /// tree's items are containers. Otherwise the nested generators are searched the same way
        /// as in ContainerFromItem.
        /// </summary>
        public static object ItemFromContainer(TreeView treeView, TreeViewItem container)
        {
            TreeViewItem parent = treeView.ItemContainerGenerator.ItemFromContainer(container) as TreeViewItem;
            if (parent != null)
            {
                return parent;
            }
            return ItemFromContainer(treeView.ItemContainerGenerator, treeView.Items, container);
        }

        private static object ItemFromContainer(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, TreeViewItem container)
        {
            foreach (object child in itemCollection)
            {
                TreeViewItem parent = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(child);
                if (parent != null)
                {
                    TreeViewItem child2 = parent.ItemContainerGenerator.ItemFromContainer(container) as TreeViewItem;
                    if (child2 != null)
                    {
                        return child2;
                    }
                    TreeViewItem recursivechild = ItemFromContainer(parent.ItemContainerGenerator, parent.Items, container) as TreeViewItem;
                    if (recursivechild != null)
                    {
                        return recursivechild;
                    }
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Extension helpers that keep only containers whose IsVisible is true. GetVisible returns a
    /// new filtered list and leaves the source list unchanged.
    /// </summary>
    public static class CustomSelection
    {
        public static void AddVisible(this List<TreeViewItem> list, TreeViewItem item)
        {
            if (item.IsVisible)
            {
                list.Add(item);
            }
        }

        public static void AddVisible(this List<object> list, TreeViewItem item, object obj)
        {
            if (item.IsVisible)
            {
                list.Add(obj);
            }
        }

        public static void AddVisibleRange(this List<TreeViewItem> list, List<TreeViewItem> items)
        {
            foreach (TreeViewItem item in items)
            {
                AddVisible(list, item);
            }
        }

        public static List<TreeViewItem> GetVisible(this List<TreeViewItem> list)
        {
            List<TreeViewItem> res = new List<TreeViewItem>();
            res.AddVisibleRange(list);
            return res;
        }
    }
}
