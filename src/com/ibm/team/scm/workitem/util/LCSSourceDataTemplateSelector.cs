/*
 * Returns the "SourceWorkItemDataTemplate" resource from the container for both null and non-null
 * items. The result is null when that resource is missing or is not a HierarchicalDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.workitem.util
{
    public class LCSSourceDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                return (DataTemplate)((FrameworkElement)container).TryFindResource("SourceWorkItemDataTemplate") as HierarchicalDataTemplate;
            }
            else
            {
                return (DataTemplate)((FrameworkElement)container).TryFindResource("SourceWorkItemDataTemplate") as HierarchicalDataTemplate;
            }
        }
    }
}
