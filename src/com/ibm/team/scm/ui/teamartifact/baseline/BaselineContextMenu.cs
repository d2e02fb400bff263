/*
 * Supplies context-menu behaviour for baselines shown in a tree view. ExportBaselineContextMenu is
 * a static entry point for a tree view's context-menu event. It creates and opens an empty WPF
 * ContextMenu, gathers the baseline handles of the selected tree items and lets ContextMenuHelper
 * fill the menu from a Selection built over them. CreateMenuItems is the contribution side: for a
 * selection of exactly one baseline it adds an Open item whose command binding comes from
 * SCMUILibraryCommandHandlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.util;
using System.Windows.Automation;
using System.Windows;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.teamartifact.baseline
{
    public class BaselineContextMenu : MenuContribution {

	    private com.ibm.team.foundation.ui.search.ISearchViewProvider searchViewProvider;

	    public BaselineContextMenu(ISearchViewProvider searchViewProvider) {
	        this.searchViewProvider = searchViewProvider;
	    }

	    /// <summary>
	    /// Items that are not an ScmTreeItem are skipped; for each ScmTreeItem, its Handle is cast
	    /// to BaselineWrapper and added.
	    /// </summary>
	    internal static void ExportBaselineContextMenu(System.Windows.Controls.ContextMenuEventArgs e, com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
	    {
	        System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
	        System.Windows.Automation.AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_ContextMenuID");
	        // The menu is opened before it is filled; its items come from the ContextMenuHelper
	        // call below.
	        contextMenu.IsOpen = true;
	        contextMenu.IsEnabled = true;
	        List<Object> list = selectedTreeView.GetSelectedItems();
	        List<BaselineWrapper> wrapperlist = new List<BaselineWrapper>();
	        foreach (Object tree in list)
	        {
	            ScmTreeItem treeItem = tree as ScmTreeItem;
	            if (treeItem != null)
	            {
	                BaselineWrapper bw = treeItem.Handle as BaselineWrapper;
	                wrapperlist.Add(bw);
	            }
	        }
	        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wrapperlist), contextMenu);
	        // Marking the routed event handled stops this context-menu event from routing further.
	        e.Handled = true;
	    }

	    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {

	        CustomTreeView backingView = selection.ParentView as CustomTreeView;

	        // Only baseline elements are taken here; the type check below returns quietly
	        // for a selection holding a non-baseline element.
	        List<BaselineWrapper> wrapperlist = selection.SelectedElements.OfType<BaselineWrapper>().ToList<BaselineWrapper>();
	        // An empty list means no baseline was selected, so nothing is contributed.
	        if (wrapperlist == null || wrapperlist.Count == 0)
	        {
	            return;
	        }

	        if(! selection.AreAllOfType(typeof(BaselineWrapper))) {
	            return; 
	        }   

	        ContributedMenuItem menuItemOpenItem;
	        // Two or more baselines contribute nothing; only a single baseline gets the Open item.
	        if (wrapperlist.Count == 1)
	        {
	            BaselineWrapper handle = wrapperlist[0];
	            BaselineWrapper wrapper = handle;
	            menuItemOpenItem = new ContributedMenuItem();
	            menuItemOpenItem.Command = SCMUILibraryCommands.OpenBaseline;
	            menuItemOpenItem.Header = ScmUIResources.OPEN_COMPONENT_MENU;
	            // backingView is null when the parent view is not a CustomTreeView; it is still
	            // passed both as the command parameter and to the binding.
	            menuItemOpenItem.CommandParameter = backingView;
	            menuItemOpenItem.MenuGroup = MenuGroup.OPEN;
	            menuItemOpenItem.Relevance = 100;
	            // The binding built for this one wrapper and view is attached to the item itself,
	            // so executing OpenBaseline from this item resolves to it.
	            menuItemOpenItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenBaselineCommandBinding(wrapper, backingView));
	            AutomationProperties.SetAutomationId(menuItemOpenItem, "RtcNetSCM_openBaselineMenu");
	            result.Add(menuItemOpenItem);
	        }
	    }
    }
}
