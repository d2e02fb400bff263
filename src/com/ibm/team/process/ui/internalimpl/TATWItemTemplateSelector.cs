/*
 * Chooses a tree node's data template by looking up a named resource from the container. A
 * TATreeItem is matched on its Type, and any type without its own template gets
 * CommonDataTemplate. SCM, feed and work item history items each have their own template. Anything
 * else, including null, falls back to CommonDataTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.feeds;

namespace com.ibm.team.process.ui.internalimpl
{
    public class TATWItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Precondition: container must be a FrameworkElement, because every branch casts it
        /// directly and the cast throws InvalidCastException for any other type.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TATreeItem is checked before the interfaces, so a TATreeItem that also implements
            // IScmTreeItem or IFeedTreeItem still gets its template from its Type.
            if (item != null && item is TATreeItem)
            {
                TATreeItem taItem = item as TATreeItem;
                if (taItem.Type.Equals(TATreeItemType.REPOSITORY_CONNECTIONS_ROOT))
                {
                    // TryFindResource returns null when the key is missing, and the as
                    // HierarchicalDataTemplate conversion also gives null for a template of
                    // another kind. A null result means no template is selected.
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("ConnectionDataTemplate") as HierarchicalDataTemplate;
                }

                if (taItem.Type.Equals(TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("ConnectionObjectDataTemplate") as HierarchicalDataTemplate;
                }

                if (taItem.Type.Equals(TATreeItemType.PROJECT_AREA))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("ProjectAreaDataTemplate") as HierarchicalDataTemplate;
                }

                if (taItem.Type.Equals(TATreeItemType.MY_TEAM_AREA_ROOT))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("TeamAreaDataTemplate") as HierarchicalDataTemplate;
                }

                if (taItem.Type.Equals(TATreeItemType.FAVOURITES_ROOT))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("FavouritesDataTemplate") as HierarchicalDataTemplate;
                }

                if (taItem.Type.Equals(TATreeItemType.FEEDS_ROOT))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("FeedsDataTemplate") as HierarchicalDataTemplate;
                }

                // FEEDS_OBJECT tree items share FeedsObjectDataTemplate with IFeedTreeItem items
                // further down.
                if (taItem.Type.Equals(TATreeItemType.FEEDS_OBJECT))
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("FeedsObjectDataTemplate") as HierarchicalDataTemplate;
                }

                return (DataTemplate)((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IScmTreeItem)
            {
                return (DataTemplate)((FrameworkElement)container).TryFindResource("ScmNodeDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IFeedTreeItem)
            {
                return (DataTemplate)((FrameworkElement)container).TryFindResource("FeedsObjectDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IWorkItemHistoryTreeItem)
            {
                return (DataTemplate)((FrameworkElement)container).TryFindResource("WorkItemHistoryObjectDataTemplate") as HierarchicalDataTemplate;
            }

            // Reached for null and for any item type that is not tested above.
            return (DataTemplate)((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
        }
    }
}
