/*
 * Picks the data template for each picker tree node according to the node's item type, falling
 * back to a common template.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    public class UserTeamAreaTemplateSelector : DataTemplateSelector
    {
        private const string USER_TEAMAREA_TEMPLATE = "UTAPickerTeamAreaDataTemplate";
        private const string USER_PROJECTAREA_TEMPLATE = "UTAPickerProjectAreaDataTemplate";
        private const string USER_TEMPLATE = "UTAPickerUserDataTemplate";
        private const string COMMON_TEMPLATE = "CommonDataTemplate";

        /// <summary>
        /// Templates are found by key through the container, which must be a FrameworkElement.
        /// Anything that is not a UserTeamAreaTreeItem of a known type gets COMMON_TEMPLATE. The
        /// as-cast gives null if the resource is missing or is not a HierarchicalDataTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if ((item != null) && (item is TreeItem))
            {
                UserTeamAreaTreeItem teamitem = item as UserTeamAreaTreeItem;
                if (teamitem != null)
                {
                    if (teamitem.Type.Equals(UserTeamAreaTreeItemType.TEAMAREA))
                    {
                        return ((FrameworkElement)container).TryFindResource(USER_TEAMAREA_TEMPLATE) as HierarchicalDataTemplate;
                    }
                    if (teamitem.Type.Equals(UserTeamAreaTreeItemType.PROJECTAREA))
                    {
                        return ((FrameworkElement)container).TryFindResource(USER_PROJECTAREA_TEMPLATE) as HierarchicalDataTemplate;
                    }
                    if (teamitem.Type.Equals(UserTeamAreaTreeItemType.USER)) 
                    {
                        return ((FrameworkElement)container).TryFindResource(USER_TEMPLATE) as HierarchicalDataTemplate;
                    }
                }
            }
            return ((FrameworkElement)container).TryFindResource(COMMON_TEMPLATE) as HierarchicalDataTemplate;
        }
    }
}
