using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using System.Windows.Input;
using System.Windows.Automation;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.rest.client.sync;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.ui.menucontributions
{
	//UnIgnore the selected files
	public class UnIgnoreMenuContribution : MenuContribution
	{
		public UnIgnoreMenuContribution()
			: base()
		{
		}

		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (selection.SelectedElements.Length == 0)
				return;

			if (!selection.AreAllOfType(typeof(ResourceWrapper)))
				return;

			List<ResourceWrapper> resources = new List<ResourceWrapper>(selection.SelectedElements.Length);
			bool syncRequestNeeded = false;
			bool startedInInvalidState = false;
            // Assumes the selection is not empty and all items are ResourceWrapper, both checked
            // above.
            ResourceWrapper para = selection.SelectedElements[0] as ResourceWrapper;
            // ReSharper disable once PossibleNullReferenceException
			string currentWorkspaceId = para.WorkspaceId;
			foreach (ResourceWrapper wrapper in selection.SelectedElements)
			{	
				//Remove from ignore will only run when viewing the local workspace
				if (!WrapperViewContext.Local.Equals(wrapper.ViewHint))
					return;

				//Check if one of the selections is not within the local context or out of sync
				if (!WrapperContext.Local.Equals(wrapper.ContextHint) && !WrapperContext.Modified.Equals(wrapper.ContextHint))
					return;

				string tempPath = ResilientPath.GetDirectoryName(wrapper.RelativePath);
				// Items with no parent directory, such as those at the root, are not offered.
				if (string.IsNullOrEmpty(tempPath))
					return;
				tempPath = ResilientPath.GetResilientPath(tempPath);
				if (string.IsNullOrEmpty(tempPath))
					return;

				//Check that userPath is present within IgnoreList
				if (!SyncCache.Instance.IsIgnored(wrapper.RelativePath))
					return;
										
				//Check if the enclosing component is loaded
				if (wrapper.ComponentWrapper != null && wrapper.ComponentWrapper.DescribingDTO is ComponentSyncDTO)
					if (!(wrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO).Loaded)
						syncRequestNeeded = true;    //Component is not loaded, need to sync new files
				
				//Check if components belon to multiple workspaces
				if( !(currentWorkspaceId.Equals(wrapper.WorkspaceId) ) )
					startedInInvalidState = true;

				resources.Add(wrapper);
			}

			//If no resources are on the IgnoreList and acutally need to be removed, then exit
			if (resources.Count == 0)
				return;

			ContributedMenuItem menuItem = new ContributedMenuItem();
			menuItem.Header = SCMUILibraryResources.RemoveFromIgnore_Menu;

			menuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.REMOVE_IGNORELIST_OVR);
			menuItem.MenuGroup = MenuGroup.ACTIONS;
			// Lower relevance than Track in Pending Changes (50) within the same menu group.
			menuItem.Relevance = 9;

			if (startedInInvalidState || syncRequestNeeded)
			{
				//If there was a selection containing non-imported files, or we dont have a componentSyncDto 
				//then we disable this menu option
				menuItem.IsEnabled = false;
			}
			else
			{
				
				// The handler gets the same list that was checked above.
				UnIgnoreHandler cmn = new UnIgnoreHandler(selection.ParentView, resources);
				CommandBinding cmdBindings = new CommandBinding(SCMUILibraryCommands.RemoveFromIgnore, cmn.CmdExecuted, cmn.CmdCanExecute);

				menuItem.Command = SCMUILibraryCommands.RemoveFromIgnore;
				menuItem.CommandBindings.Add(cmdBindings);

			}

			// Fixed automation id used to find the menu item in UI automation.
			AutomationProperties.SetAutomationId(menuItem, "RtcNetSCM_UnIgnoreMenu");

			result.Add(menuItem);
		}
	}
}
