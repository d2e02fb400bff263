/*
 * Picks the WPF template for a tree node. A NewRepoWSTreeItem gets the stream, project-area or
 * component template according to its Type, and every other item falls back to the shared
 * CommonDataTemplate. Templates are looked up by resource key through the container element, so
 * the keys must be reachable from that element's resources.
 */
using com.ibm.team.foundation.ui;
using System.Windows;
using System.Windows.Controls;
	
namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
	/// <summary>
	/// DataTemplate Selector for NewRepoWSTreeItem instances.
	/// </summary>
	public class NewRepositoryWorkspaceTemplateSelector : DataTemplateSelector
	{
		/// <inherit-doc />
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Null items, non-TreeItem objects and TreeItems that are not NewRepoWSTreeItem all
			// skip this block and get the common template below.
			if (item != null && item is TreeItem)
			{
				NewRepoWSTreeItem repoItem = item as NewRepoWSTreeItem;
				if (repoItem != null)
				{
					DataTemplate template;
					switch (repoItem.Type)
					{
						case NewRepoWSTreeItemType.STREAM:
							template = ((FrameworkElement)container).TryFindResource("NewWSStreamDataTemplate") as HierarchicalDataTemplate;
							break;						
						case NewRepoWSTreeItemType.PROJECTAREA:
							template = ((FrameworkElement)container).TryFindResource("NewWSProjectAreaDataTemplate") as HierarchicalDataTemplate;
							break;
						case NewRepoWSTreeItemType.COMPONENT:
							template = ((FrameworkElement)container).TryFindResource("NewWSComponentDataTemplate") as HierarchicalDataTemplate;
							break;						
						// Any Type value other than the three listed uses the same common template
						// as non-matching items.
						default:
							template = ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
							break;
					}
					return template;					
				}							
			}						
			// TryFindResource gives null when the key is not found, and the cast gives null when
			// the resource is not a HierarchicalDataTemplate; either way no template is returned.
			DataTemplate commonTemplate = ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
			return commonTemplate;					
		}
	}
}
