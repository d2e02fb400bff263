/*
 * Picks the data template for each tree node by its type: the pending-children progress node,
 * checkbox nodes and every other TreeItem map to separate resource keys, looked up from the node's
 * container.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// defines templates to use for specific checkboxtreeview node types.
    /// </summary>
    public class CheckboxTreeItemTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            TreeItem itemAsTreeItem = item as TreeItem;
            if (itemAsTreeItem == null)
            {
                // Items that are not a TreeItem get no template from this selector.
                return null;
            }

            string templateResourceKey;
            if (itemAsTreeItem is PendingChildrenComputer.PendingChildrenTreeItem)
            {
                templateResourceKey = "PendingChangesNodeTemplate";
            }
            else if (itemAsTreeItem is CheckboxTreeItem)
            {
                templateResourceKey = "CheckboxTreeItemTemplate";
            }
            else
            {
                templateResourceKey = "CommonTreeItemDataTemplate";
            }

            // The container must be a FrameworkElement; the lookup searches its resource scope and
            // gives null when no DataTemplate has that key.
            return ((FrameworkElement)container).TryFindResource(templateResourceKey) as DataTemplate;

        }
    }
}
