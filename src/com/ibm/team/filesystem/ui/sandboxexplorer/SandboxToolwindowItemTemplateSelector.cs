/*
 * Chooses the WPF data template for sandbox tree nodes: sandbox roots get one template and every
 * other item gets another.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.menucontributions;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public class SandboxToolwindowItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            if (item != null && item is SandboxTreeItem)
            {
                // Both keys are resolved through the container's resource lookup; a missing key
                // returns null, and a resource that is not a DataTemplate fails the cast.
                if (((SandboxTreeItem)item).Type.Equals(SandboxTreeItemType.SANDBOX))
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("SandboxDataTemplate") as HierarchicalDataTemplate;
            }
            return (DataTemplate)((FrameworkElement)container).TryFindResource("FileOrFolderDataTemplate") as HierarchicalDataTemplate;
        }
    }
}
