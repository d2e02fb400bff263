/*
 * Supplies context-menu behaviour for change sets in a tree view. ExportChangesetContextMenu
 * mirrors the baseline version: it opens a new WPF ContextMenu, collects the ChangeSetWrapper
 * handles of the selected tree items and hands them as a Selection to ContextMenuHelper.
 * CreateMenuItems builds a folder submenu for selections made up only of change sets. Add To is
 * offered whenever that submenu appears. Move To and Remove From are added only when the selection
 * sits in a tree view and the first selected tree item's parent is the streams node, a repository
 * or a container. Selections whose first change set carries the LINKED view hint get no items at
 * all.
 */
using System;
using System.Collections.Generic;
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
using System.IO;
using System.Linq;

namespace com.ibm.team.scm.ui.teamartifact.changeset
{
    public class ChangesetContextMenu : MenuContribution {

	    private com.ibm.team.foundation.ui.search.ISearchViewProvider searchViewProvider;

	    public ChangesetContextMenu(ISearchViewProvider searchViewProvider) {
	        this.searchViewProvider = searchViewProvider;
	    }

	    /// <summary>
	    /// Entries that are not an ScmTreeItem are skipped; each tree item's Handle is cast to
	    /// ChangeSetWrapper before it is added.
	    /// </summary>
	    internal static void ExportChangesetContextMenu(System.Windows.Controls.ContextMenuEventArgs e, com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
	    {
	        System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
	        System.Windows.Automation.AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_ContextMenuID");
	        contextMenu.IsOpen = true;
	        contextMenu.IsEnabled = true;
	        List<Object> list = selectedTreeView.GetSelectedItems();
	        List<ChangeSetWrapper> wrapperlist = new List<ChangeSetWrapper>();
	        foreach (Object tree in list)
	        {
	            ScmTreeItem treeItem = tree as ScmTreeItem;
	            if (treeItem != null)
	            {
	                ChangeSetWrapper csw = treeItem.Handle as ChangeSetWrapper;
	                wrapperlist.Add(csw);
	            }
	        }
	        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wrapperlist), contextMenu);
	        // Stops the routed context-menu event from routing further once the menu has been
	        // filled.
	        e.Handled = true;
	    } 

	    /// <summary>
	    /// Items are added only after the type and view-hint checks pass; from then on, result gets
	    /// exactly one top-level folder item and every other entry goes into its submenu.
	    /// </summary>
	    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {

	        CustomTreeView backingView = selection.ParentView as CustomTreeView;

            //if the wrapper type selected is not of ChangesetWrapper type, don't enable folder menues.
	        if(! selection.AreAllOfType(typeof(ChangeSetWrapper))) {
	            //it'll catch an instance when a stream is copied and pasted
	            //in a tree, and tries to conrtibute an item not of our kind
	            return; 
	        }

	        // The typed foreach below casts each element, which holds only because AreAllOfType
	        // has already passed; run before that check, a mixed selection would throw
	        // InvalidCastException.
	        List<ChangeSetWrapper> wrapperlist = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
	        foreach (ChangeSetWrapper selected in selection.SelectedElements)
	        {
	            wrapperlist.Add(selected);
	        }
            if (wrapperlist == null || wrapperlist.Count == 0)
	            return; 

	        // Only the first change set's view hint is read, so it stands for the whole selection;
	        // a null hint lets the menu through.
	        WrapperViewContext? viewHint = wrapperlist[0].ViewHint;
	        if ( viewHint != null && viewHint == WrapperViewContext.LINKED)   //don't embed into linked view adapter.
	            return;

	        int count = wrapperlist.Count;

	        // Header-only shell with no command; it is added to result first, and the actual
	        // actions are placed in its Items.
	        ContributedMenuItem folderShellItem = new ContributedMenuItem { 

                    Header = ScmUIResources.FOLDER_MENU_ITEM,
                    MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                    Relevance = 85,
                    IsEnabled = true,
	            };

	        result.Add(folderShellItem);
            
	        ContributedMenuItem menuItemAddToFolder = new ContributedMenuItem();
	        menuItemAddToFolder.Command = SCMUILibraryCommands.AddToContainer;
	        menuItemAddToFolder.Header = ScmUIResources.ADD_TO_CONTAINER;
	        menuItemAddToFolder.CommandParameter = backingView;
	        menuItemAddToFolder.Icon = SCMImageCollection.GetImage("Folder_add_to_folder.gif");
	        // Add To receives the parent view and a new list of the selected elements as objects,
	        // so it does not depend on backingView being a CustomTreeView.
	        menuItemAddToFolder.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddToContainerCommandBinding(selection.ParentView, selection.SelectedElements.ToList<object>()));
	        AutomationProperties.SetAutomationId(menuItemAddToFolder, "RtcNetSCM_addToFolderMenu");
	        folderShellItem.Items.Add(menuItemAddToFolder);
            
	        // Outside a CustomTreeView, the submenu ends with just Add To.
	        if (backingView == null)
	            return;

	        // The parent of the first selected tree item decides for the whole selection.
	        List<Object> list = backingView.GetSelectedItems();
            ScmTreeItem t = list[0] as ScmTreeItem;
            if (t == null)
                return;
            Object handle = (list[0] as ScmTreeItem).Parent.Handle;

            // Example: a change set listed directly under a repository node has a parent handle
            // that is an ITeamRepository, so Move To and Remove From are added; one under any
            // other kind of parent returns here with only Add To.
            if (!(handle == ScmTreeItem.StreamsDummyHandle || handle is ITeamRepository || handle is ContainerWrapper))
                return;

	        ContributedMenuItem menuItemMoveToFolder = new ContributedMenuItem();
	        menuItemMoveToFolder.Command = SCMUILibraryCommands.MoveToContainer;
	        menuItemMoveToFolder.Header = ScmUIResources.MOVE_TO_CONTAINER;
	        menuItemMoveToFolder.CommandParameter = backingView;
	        menuItemMoveToFolder.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");
	        menuItemMoveToFolder.MenuGroup = MenuGroup.ACTIONS;
	        // Unlike Add To, the move and remove bindings take no arguments from this method, and
	        // both items set MenuGroup ACTIONS, which Add To leaves unset.
	        menuItemMoveToFolder.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());
	        AutomationProperties.SetAutomationId(menuItemMoveToFolder, "RtcNetSCM_moveToFolderMenu");
	        folderShellItem.Items.Add(menuItemMoveToFolder);

	        ContributedMenuItem menuItemRemoveFromFolder = new ContributedMenuItem();
	        menuItemRemoveFromFolder.Command = SCMUILibraryCommands.RemoveFromContainer;
	        menuItemRemoveFromFolder.Header = ScmUIResources.REMOVE_FROM_CONTAINER;
	        menuItemRemoveFromFolder.CommandParameter = backingView;
	        menuItemRemoveFromFolder.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
	        menuItemRemoveFromFolder.MenuGroup = MenuGroup.ACTIONS;
	        menuItemRemoveFromFolder.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());
	        AutomationProperties.SetAutomationId(menuItemRemoveFromFolder, "RtcNetSCM_removeFromFolderMenu");
	        folderShellItem.Items.Add(menuItemRemoveFromFolder);
	    }
    }
}
