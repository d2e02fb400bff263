using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.resources;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public class ProcessAreaTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Returns the template for the treeview items by checking the datatype of the item.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>The template to use for the item.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Falls back to the common template, which shows no checkbox, for placeholders and
            // other item types.
            if (item!=null && item is TreeItem)
            {
                ProcessAreaTreeItem paTreeItem = item as ProcessAreaTreeItem;
                if (paTreeItem != null)
                {
                    // Team areas and project areas use separate template keys, so each can be
                    // styled on its own, although both currently show a checkbox and a name.
                    if (paTreeItem.Type.Equals(ProcessAreaTreeItemType.TEAMAREA))
                    {
                        return (DataTemplate)(container as FrameworkElement).TryFindResource("PAPickerTeamAreaDataTemplate") as HierarchicalDataTemplate;
                    } else if (paTreeItem.Type.Equals(ProcessAreaTreeItemType.PROJECTAREA))
                    {
                        return (DataTemplate)(container as FrameworkElement).TryFindResource("PAPickerProjectAreaDataTemplate") as HierarchicalDataTemplate;
                    }
                }
            }
            return (DataTemplate)(container as FrameworkElement).TryFindResource("PACommonDataTemplate") as HierarchicalDataTemplate;
        }
    }
}
