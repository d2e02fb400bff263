/*
 * Offers an Accept item only when the selection consists of incoming change sets, none of which is
 * being suspended. If a single change set fails either test, the whole selection gets no item; the
 * failing change set is not simply left out. The collected list goes to a ContentAcceptHandler,
 * whose command and binding drive the item.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Automation;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class ContentAcceptMenuContribution : MenuContribution
	{
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
			{
				return;
			}

			List<ChangeSetWrapper> acceptables = new List<ChangeSetWrapper>(selection.SelectedElements.Length);

			foreach (ChangeSetWrapper wrapper in selection.SelectedElements)
			{
				if (wrapper.ViewHint == WrapperViewContext.SUSPENDING)
				{
					return;
				}
				if (wrapper.ContextHint != WrapperContext.INCOMING)
				{
					return;
				}
				acceptables.Add(wrapper);
			}
			// Reached with nothing collected only when the selection has no elements, and no item
			// is offered in that case.
			if (acceptables.Count == 0)
			{
				return;
			}

			ContributedMenuItem menuItem = new ContributedMenuItem();
			menuItem.Header = FilesystemUIResources.Accept_Menu;
			menuItem.MenuGroup = MenuGroup.EDITING;
			menuItem.Icon = FilesystemImageCollection.GetImage("images\\accept_action.gif");
			menuItem.Relevance = 5;

			var acceptHandler = new ContentAcceptHandler(selection.ParentView, acceptables);
			menuItem.Command = acceptHandler.Command;
			menuItem.CommandBindings.Add(acceptHandler.Binding);

			AutomationProperties.SetAutomationId(menuItem, "RtcNetFS_ContentAcceptMenu");
			result.Add(menuItem);
		}
	}
}
