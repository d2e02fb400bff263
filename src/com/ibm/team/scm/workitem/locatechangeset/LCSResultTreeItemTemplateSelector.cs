/*
 * Chooses the display template for each node of a result tree from its node type. WPF calls
 * SelectTemplate for every generated item, which maps the node's type to a fixed resource key and
 * looks that key up from the item's container.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// Maps each result node type to a resource key; unknown types or non-element containers get
    /// null, which means the default template.
    /// </summary>
    public class LCSResultTreeItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// node is the bound data item, and container is the generated element that will show it.
        /// </summary>
        public override DataTemplate SelectTemplate(object node, DependencyObject container)
        {
            // TryFindResource exists only on FrameworkElement, so the container is converted
            // first; as yields null instead of throwing for other element kinds.
            FrameworkElement containerElement =
                container as FrameworkElement;

            // Each branch returns null if the resource is missing or is not a
            // HierarchicalDataTemplate.
            if ((null != containerElement) && node is ResultViewTreeItem)
            {
                ResultViewTreeItem resultNode = (ResultViewTreeItem)node;
                // Types are checked in a fixed chain; for example, a CHANGESET node fails the
                // first four comparisons and matches the fifth.
                if (resultNode.Type == ResultTreeItemType.STREAM)
                {
                    // TryFindResource searches this container, its ancestors and then application
                    // resources, and returns null rather than throwing when the key is absent.
                    return
                        containerElement.TryFindResource("StreamDataTemplate")
                            as HierarchicalDataTemplate;
                }
                else if(resultNode.Type == ResultTreeItemType.WORKSPACE)
                {
                    return
                        containerElement.TryFindResource("WorkspaceDataTemplate")
                            as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.BASELINE_SET)
                {
                    // The key's spelling, with a capital L in BaseLine, has to match the resource
                    // key exactly for the lookup to succeed.
                    return
                        containerElement.TryFindResource("BaseLineSetDataTemplate")
                             as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.BASELINE)
                {
                    return
                        containerElement.TryFindResource("BaseLineDataTemplate")
                             as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.CHANGESET)
                {
                    return
                        containerElement.TryFindResource("ChangeSetDataTemplate")
                             as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.EXCLUDED_FOLDER)
                {
                    return
                        containerElement.TryFindResource("ExcludedFolderDataTemplate")
                             as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.INCLUDED_FOLDER)
                {
                    return
                        containerElement.TryFindResource("IncludedFolderDataTemplate")
                             as HierarchicalDataTemplate;
                }
                else if (resultNode.Type == ResultTreeItemType.WORKITEM)
                {
                    // WORKITEM is the last type checked; a tree item of any other type skips every
                    // branch and reaches the null return.
                    return
                        containerElement.TryFindResource("WorkItemDataTemplate")
                             as HierarchicalDataTemplate;
                }
                
            }
            return null;
        }
    }
}
