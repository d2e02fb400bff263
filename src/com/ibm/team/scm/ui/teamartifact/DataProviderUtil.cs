using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.client;

using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.teamartifact
{
    class DataProviderUtil
    {
        private const string COMPONENT_ICON_NAME = "compont_obj.gif";

        ///
        /// Syncs new list of components and subcomponents with existing list of components and subcomponents. Persisted attributes
        /// are updated, overlays are set, existing unmodifed nodes are re-used if possible and new nodes are added to the tree.
        ///
        public static void SyncExistingComponentTreeWithNewTree(TreeItem existingSubtree, TreeItem newSubtree, bool isStreamContext)
        {
            List<TreeItem> added;
            List<TreeItem> removed;
            List<TreeItem> unchanged;
            IList<TreeItem> existingSubTreeList = existingSubtree;
            IList<TreeItem> newSubTreeList = newSubtree;

            // Both lists being empty is the end case for the recursion into child nodes.
            if (existingSubTreeList.Count == 0 && newSubTreeList.Count == 0)
            {
                //There is nothing to sync, both new and existing lists are empty.
                return;
            }

            // Compare existing and new trees
            CompareList(existingSubTreeList, newSubTreeList, out added, out removed, out unchanged);

            // Remove old nodes from existing sub tree
            foreach (TreeItem item in removed)
            {
                // Removal runs before insertion so that InsertBySortAttribute positions new nodes
                // among the surviving siblings only.
                existingSubTreeList.Remove(item);
            }

            // Add new nodes to existing sub tree
            foreach (TreeItem item in added)
            {
                existingSubtree.InsertBySortAttribute(item);
            }

            // Process unchanged existing nodes
            SyncCache syncCache = SyncCache.Instance;
            foreach (TreeItem existingComponent in unchanged)
            {
                // Unchanged holds nodes from the existing tree; the matching node comes from the
                // new tree and supplies the refreshed values and children.
                TreeItem matchingComponent;
                if (ContainsComponent(newSubTreeList, existingComponent, out matchingComponent))
                {
                    // Copy all persisted attributes
                    // In-memory attributes like childrenRead, hasSubItems are not copied.
                    existingComponent.Handle = matchingComponent.Handle;
                    existingComponent.Icon = matchingComponent.Icon;
                    // Become reports whether the node's state changed; only then is the visible
                    // item redrawn at its current position.
                    if(existingComponent.Become(matchingComponent))
                    {
                        TreeItem parent = existingComponent.Parent;
                        // The index is looked up by ItemId because the handle was just replaced
                        // and no longer matches by reference.
                        int index = getItemIndex(parent, existingComponent);
                        parent.RefreshTreeItem(existingComponent, index);
                    }

                    // Do not set component overlay & icon inside stream context, yet.
                    // 1. In workspace context, these overlays are dependent on workspace context UUIDs.
                    // 2. In-memory attributes, like synccache, will not have the correct values until they are populated.
                    if (!isStreamContext)
                    {
                        SetComponentIconBasedOnSyncInfo(existingComponent, syncCache);
                    }

                    // Go deeper in processing
                    SyncExistingComponentTreeWithNewTree(existingComponent, matchingComponent, isStreamContext);
                }
            }
        }

        /// <summary>
        /// Gets the index of the child in the specified parent's subitem's collection.
        /// </summary>
        public static int getItemIndex(TreeItem parent, TreeItem child)
        {
            // Returns the position of the child matched by component ItemId. If nothing matches,
            // or the child has no ComponentWorkingCopy handle, it returns the count scanned, which
            // is 0 for a non-component child.
            IList<TreeItem> children = parent.SubItems;
            int i = 0;
            if(child.Handle is ComponentWorkingCopy)
            {
                foreach (ScmTreeItem item in children)
                {
                    // Every sibling is assumed to hold a ComponentWorkingCopy handle; any other
                    // handle makes this cast throw.
                    ComponentWorkingCopy wc = (ComponentWorkingCopy)item.Handle;
                    if(((ComponentWorkingCopy)child.Handle).ItemId == wc.ItemId)
                    {
                        return i;
                    }
                    i++;
                }
            }
            return i;
        }

        ///
        /// Creates component tree, recursively
        /// <param name="isStreamContext">If true, component icons are not set in this method because we want to map the sync info to the real workspace context.
        /// This is so that we show the same sync info, regardless if we switch between stream components or not.</param>
        ///
        public static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent, bool isStreamContext)
        {
            // The returned list holds only the top-level nodes, in input order. The nodes are also
            // inserted sorted under parent, so the tree itself does not depend on this order.
            List<ScmTreeItem> componentNodesList = new List<ScmTreeItem>(componentWorkingCopies.Count);

            foreach (IHierarchicalComponentWorkingCopy component in componentWorkingCopies)
            {
                ScmTreeItem componentNode = RecursivelyCreateComponentTree(component, parent, isStreamContext);
                componentNodesList.Add(componentNode);
            }

            return componentNodesList;
        }

        ///
        /// <param name="isStreamContext">If true, component icons are not set in this method because we want to map the sync info to the real workspace context.
        /// This is so that we show the same sync info, regardless if we switch between stream components or not.</param>
        ///
        private static ScmTreeItem RecursivelyCreateComponentTree(IHierarchicalComponentWorkingCopy component, TreeItem parent, bool isStreamContext)
        {
            // Component label
            string treeItemName = GetTreeItemNameWithDecorator(component, isStreamContext);
            // The node keeps the working copy as its Handle; syncing and index lookup later match
            // nodes by that handle's ItemId.
            ScmTreeItem componentNode = new ScmTreeItem(treeItemName, ScmTreeItemType.COMPONENT, parent, component);
            
            // If inside stream context, getting the sync info is expensive because we need to find the actual workspace/component mapping.
            // We don't need to show the sync info in stream context, so we do it lazily in a future deferred task.
            if (!isStreamContext && SyncCache.Instance.IsLoadedComponent(component.Repository.ConnectionInfo.RepositoryURI, component.Parent.ItemId, component.ItemId))
            {
                componentNode.Icon = ScmTreeItemUtil.GetIconUri(COMPONENT_ICON_NAME);
            }

            AddIconDecorator(component, componentNode);

            // Set gray color for missing component node
            if (component is MissingComponentWorkingCopy)
            {
                componentNode.DisplayNameColor = ScmTreeItem.GrayOutColor;
            }

            // The node is attached before its children are built so that each subcomponent is
            // inserted under an already parented node.
            parent.InsertBySortAttribute(componentNode);

            // Recursively add sub components
            if (component.HasSubItems)
            {
                foreach (IHierarchicalWorkingCopy subcomponent in component.SubItems)
                {
                    // A subitem that is not an IHierarchicalComponentWorkingCopy becomes null
                    // here, and the recursive call then fails when it reads the label.
                    RecursivelyCreateComponentTree(subcomponent as IHierarchicalComponentWorkingCopy, componentNode, isStreamContext);
                }
            }

            return componentNode;
        }

        /// <summary>
        /// Splits list1 (existing) and list2 (new) by component ItemId: unchanged and removed hold
        /// list1 nodes, while added holds list2 nodes that are reparented into the existing tree.
        /// Items without a ComponentWorkingCopy handle never match, so they land in removed or
        /// added.
        /// </summary>
        private static void CompareList(IList<TreeItem> list1, IList<TreeItem> list2, out List<TreeItem> added, out List<TreeItem> removed, out List<TreeItem> unchanged)
        {
            added = new List<TreeItem>();
            removed = new List<TreeItem>();
            unchanged = new List<TreeItem>();

            // Simple cases where no need to compare lists
            if (list1 == null || list1.Count == 0)
            {
                added.AddRange(list2);
                return;
            }
            if (list2 == null || list2.Count == 0)
            {
                removed.AddRange(list1);
                return;
            }

            foreach (TreeItem item in list1)
            {
                if (ContainsComponent(list2, item))
                {
                    unchanged.Add(item);
                }
                else
                {
                    removed.Add(item);
                }
            }

            foreach (TreeItem item in list2)
            {
                if (!ContainsComponent(list1, item))
                {
                    added.Add(item);
                }
            }
        }

        private static bool ContainsComponent(IList<TreeItem> compList, TreeItem compToMatch)
        {
            // The overload without a match output discards the matched node and answers only
            // whether the ItemId is present.
            TreeItem dummy;
            return ContainsComponent(compList, compToMatch, out dummy);
        }

        private static bool ContainsComponent(IList<TreeItem> compList, TreeItem compToMatch, out TreeItem matchingComp)
        {
            matchingComp = null;

            // Don't bother searching since we don't have any node or collection to search through
            if (compList == null || compList.Count == 0 || compToMatch == null)
            {
                return false;
            }

            // Only ScmTreeItem nodes carrying a ComponentWorkingCopy can be matched; any other
            // node is treated as absent.
            if (compToMatch is ScmTreeItem)
            {
                object handle = (compToMatch as ScmTreeItem).Handle;
                if (handle is ComponentWorkingCopy)
                {
                    string compToMatchItemId = (handle as ComponentWorkingCopy).ItemId;
                    return FindComponentByIdInCollection(compList, compToMatchItemId, out matchingComp);
                }
            }

            return false;
        }

        private static void SetComponentIconBasedOnSyncInfo(TreeItem node, SyncCache syncCache)
        {
            // Only sets the loaded icon and never clears it. A node that was loaded keeps its icon
            // until Icon is copied from the new tree during sync.
            if (syncCache != null && node is ScmTreeItem && node.Handle is ComponentWorkingCopy)
            {
                ComponentWorkingCopy compWc = (node as ScmTreeItem).Handle as ComponentWorkingCopy;

                if (syncCache.IsLoadedComponent(compWc.Repository.ConnectionInfo.RepositoryURI, compWc.Parent.ItemId, compWc.ItemId))
                {
                    node.Icon = ScmTreeItemUtil.GetIconUri(COMPONENT_ICON_NAME);
                }
            }
        }

        private static bool FindComponentByIdInCollection(IEnumerable<TreeItem> collection, string itemId, out TreeItem match)
        {
            IEnumerator<TreeItem> enumerator = collection.GetEnumerator();
            // Enumeration restarts from the first item; the first node with an equal ItemId wins,
            // so duplicate ids resolve to the earliest one.
            enumerator.Reset();
            match = null;
            while (enumerator.MoveNext())
            {
                ScmTreeItem sti = enumerator.Current as ScmTreeItem;
                if (sti != null && sti.Handle is ComponentWorkingCopy)
                {
                    ComponentWorkingCopy wc = sti.Handle as ComponentWorkingCopy;

                    if (wc.ItemId.Equals(itemId))
                    {
                        match = sti;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only one overlay slot is used, so the first matching case wins: missing, then a cycle
        /// below a node outside the cycle, then the node's position within the cycle.
        /// </summary>
        private static void AddIconDecorator(IHierarchicalComponentWorkingCopy component, ScmTreeItem componentNode)
        {
            if (component is MissingComponentWorkingCopy)
            {
                componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("presence_offline_ovr.gif");
            }
            else if (component.BranchContainsCycles && !component.InCycle)
            {
                componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("branch-has-cycle_ovr.gif");
            }
            else if (component.InCycle)
            {
                // The component's own id appearing in its ancestor path means the cycle closes
                // above this node.
                if (component.AncestorPath != null && component.AncestorPath.Contains(component.ItemId))
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle-above_ovr.gif");
                }
                else if (component.ParentItem != null && component.ParentItem.InCycle)
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle_ovr.gif");
                }
                else
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle-below_ovr.gif");
                }
            }
        }

        /// <summary>
        /// Returns the text to display in the tree for a component with the appropriate decorator, e.g. if the component is missing, a cycle and/or is inaccessible.
        /// </summary>
        private static string GetTreeItemNameWithDecorator(IHierarchicalComponentWorkingCopy component, bool isStreamContext)
        {
            string cycleDecorator = ComponentLabelsUtil.GetSubcomponentCycleText(component);
            string missingDecorator = ComponentLabelsUtil.GetMissingComponentText(component, isStreamContext);
            string inaccessibleDecorator = ComponentLabelsUtil.GetInaccessibleComponentText(component);

            // Falls back to a label built from the ItemId when no display name is available.
            string treeItemName = component.DisplayName ?? string.Format(SCMUILibraryResources.ComponentUUID, component.ItemId);

            // Example: name "C", cycle text "X", missing text "M" gives "C X M". The inaccessible
            // text is used only when the missing text is null, and it is placed before the name.
            if (cycleDecorator != null)
                treeItemName = treeItemName + " " + cycleDecorator;

            if (missingDecorator != null)
                treeItemName = treeItemName + " " + missingDecorator;
            else if(inaccessibleDecorator != null)
                treeItemName = inaccessibleDecorator + " " + treeItemName;

            return treeItemName;
        }
    }
}
