/*
 * Builds the context menu for PcWorkItemWrapper nodes. CreateMenuItems turns the selected wrappers
 * into WorkItemDisplayWrapper objects and asks the shared MenuContributionRegistry for the items a
 * selection of those objects would get. It copies those items into the result and then appends a
 * remove item built over the original wrappers. The remove, open and resolve builders give their
 * item a header, group, relevance and automation id. They attach a command and a handler binding
 * only when ShouldEnableMenu finds every wrapper in one repository; otherwise the item is disabled
 * and has no command. The quick edit builder uses ShouldEnableQuickEdit instead, which also
 * requires connected project areas in that repository.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Automation;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.projectareaselection;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// RTC WorkItem context menu items when right clicking over a PC WorkItem Node
    /// </summary>
    public class PcWorkItemMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// The base constructor registers this contribution for PcWorkItemWrapper elements.
        /// </summary>
        public PcWorkItemMenuContribution()
            : base(typeof(PcWorkItemWrapper))
        {
        }

        /// <summary>
        /// Build the collection of menu items contributed by this extension.
        /// </summary>
        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(PcWorkItemWrapper)))
            {
                // Capacity is the selection size, but skipped wrappers or an early stop can leave
                // the list shorter.
                List<WorkItemDisplayWrapper> wrapperList = new List<WorkItemDisplayWrapper>(selection.Count);
                foreach (PcWorkItemWrapper wrapper in selection.SelectedElements)
                {
                    // The loop stops at the first wrapper in the active change history view.
                    // Wrappers before it stay in the list, and later ones are never looked at.
                    if (wrapper.ViewHint == WrapperViewContext.ACTIVE_CHANGE_HISTORY)
                    {
                        break;
                    }

                    // Wrappers without sync data are skipped, because the display wrapper is built
                    // from that data's item id and label.
                    if (wrapper.WorkItemSyncDTO != null)
                        wrapperList.Add(new WorkItemDisplayWrapper(wrapper.RepositoryURL, wrapper.WorkItemSyncDTO.WorkItemItemId,
                            wrapper.WorkItemSyncDTO.Label, -99999));
                }

               

                try
                {
                    // When nothing was converted, the registry is not queried and only the remove
                    // item is contributed.
                    if (wrapperList.Count > 0)
                    {
                        List<ContributedMenuItem> menuList = new List<ContributedMenuItem>();
                        // Querying the registry with a new selection of display wrappers under the
                        // same parent view collects the items registered for that wrapper type.
                        MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(
                            Selection.Create(selection.ParentView, wrapperList), menuList);
                        foreach (ContributedMenuItem menuItem in menuList)
                        {
                           
                            result.Add(menuItem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure here is only traced, so the remove item below is still added.
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, ex.Message);
                }



                // This list is rebuilt from every selected element, including those skipped or
                // never reached above, so the remove item covers the whole selection.
                List<PcWorkItemWrapper> wrappers = new List<PcWorkItemWrapper>(selection.SelectedElements.Length);
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    wrappers.Add(selection.SelectedElements[i] as PcWorkItemWrapper);
                }
                result.Add(CreateRemoveWorkItem(wrappers));
            }
        }

        /// <summary>
        /// Create the context menu item for removing a work item
        /// </summary>
        /// <param name="wrapperList"></param>
        /// <returns></returns>
        private ContributedMenuItem CreateRemoveWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
            ContributedMenuItem removeWorkItem = new ContributedMenuItem();
            removeWorkItem.Header = FilesystemUIResourceUtil.RemoveOnWorkItemCommand_Menu;
            removeWorkItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            removeWorkItem.Relevance = 9;
            // A disabled item still appears in the menu, but without a command or binding.
            removeWorkItem.IsEnabled = ShouldEnableMenu(wrapperList);
            if (removeWorkItem.IsEnabled)
            {
                removeWorkItem.Command = ScmWorkItemCommands.RemoveWorkItem;
                List<ChangeSetData> changeSetDataList = ScmWorkItemUtil.GetChangeSetDataList(wrapperList);
                // The handler gets no parent view, the change set data derived from the wrappers,
                // and the workspace change history context.
                WorkItemChangeSetOperationHandler handler =
                    new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.RemoveWorkItem, WrapperViewContext.WORKSPACE_CHANGE_HISTORY);
                removeWorkItem.CommandBindings.Add(handler.Binding);
            }
            // The automation id gives UI automation a fixed name to find this item by.
            AutomationProperties.SetAutomationId(removeWorkItem, "RtcNetFSWI_RemoveWorkItemMenuItem");
            return removeWorkItem;
        }

        /// <summary>
        /// Unlike the remove item, this handler gets the selection's parent view and work item data
        /// rather than change set data.
        /// </summary>
        private ContributedMenuItem CreateOpenWorkItem(List<PcWorkItemWrapper> wrapperList, Selection selection)
        {
            ContributedMenuItem openWorkItem = new ContributedMenuItem();
            openWorkItem.Header = WorkItemUIResourceUtil.OpenWorkItem_Menu;
            openWorkItem.MenuGroup = MenuGroup.OPEN;
            openWorkItem.Relevance = 8;

            openWorkItem.IsEnabled = ShouldEnableMenu(wrapperList);
            if (openWorkItem.IsEnabled)
            {
                openWorkItem.Command = ScmWorkItemCommands.OpenWorkItem;
                List<WorkItemData> workItemDataList = ScmWorkItemUtil.GetWorkItemDataList(wrapperList);
                WorkItemChangeSetOperationHandler handler = new WorkItemChangeSetOperationHandler(
                    selection.ParentView, workItemDataList, ScmWorkItemCommands.OpenWorkItem, WrapperViewContext.WORKSPACE_CHANGE_HISTORY);
                openWorkItem.CommandBindings.Add(handler.Binding);
            }
            AutomationProperties.SetAutomationId(openWorkItem, "RtcNetFSWI_OpenWorkItemsMenu");
            return openWorkItem;
        }

        private ContributedMenuItem CreateResolveWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
            ContributedMenuItem resolveWorkItem = new ContributedMenuItem();
            resolveWorkItem.Header = FilesystemUIResourceUtil.ResolveWorkItemCommand_Menu;
            resolveWorkItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            resolveWorkItem.Relevance = 8;

            resolveWorkItem.IsEnabled = ShouldEnableMenu(wrapperList);
            if (resolveWorkItem.IsEnabled)
            {
                resolveWorkItem.Command = ScmWorkItemCommands.ResolveWorkItem;
                // The resolve handler works on the wrappers directly and gets no parent view.
                ResolveWorkItemHandler handler =
                    new ResolveWorkItemHandler(null, wrapperList);
                resolveWorkItem.CommandBindings.Add(handler.Binding);
            }

            AutomationProperties.SetAutomationId(resolveWorkItem, "RtcNetFSWI_ResolveWorkItemMenu");
            return resolveWorkItem;
        }

        /// <summary>check that all the elements are from the same repository to activate the menu</summary>
        /// <param name="wrapperList">List of wrapers to be tested</param>
        /// <returns>true if all the wrapers are from the same repository</returns>
        private static bool ShouldEnableMenu(List<PcWorkItemWrapper> wrapperList)
        {
            // A null or empty list disables the menu rather than counting as a single repository.
            if (wrapperList == null || wrapperList.Count == 0)
            {
                return false;
            }

            // A null URL seen while no reference is set is passed over, and the next URL becomes
            // the reference, so a list whose URLs are all null returns true.
            string repositoryURI = null;
            foreach (PcWorkItemWrapper wrapper in wrapperList)
            {
                string thisURI = wrapper.RepositoryURL;
                if (repositoryURI == null)
                {
                    repositoryURI = thisURI;
                }
                else if (!repositoryURI.Equals(thisURI))
                {
                    return false;  // all are not the same
                }
            }

            return true;  // found only one repository URI
        }


        private static bool ShouldEnableQuickEdit(List<PcWorkItemWrapper> wrapperList)
        {
            if (wrapperList == null || wrapperList.Count == 0)
            {
                return false;
            }

            if (!ShouldEnableMenu(wrapperList))
            {
                return false;
            }

            // The first wrapper's URL selects the repository whose project areas are checked.
            String repositoryURIStr = wrapperList[0].RepositoryURL;

            bool projectAreasAvailable = false;
            // The repository is resolved through the platform client before its connected project
            // areas are fetched, and a null or empty result leaves quick edit disabled.
            List<ProjectAreaWorkingCopy> connectedProjectAreas = ProjectAreaPicker.GetAllConnectedProjectAreas(
                TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURIStr), false);
            if (connectedProjectAreas != null && connectedProjectAreas.Count > 0)
            {
                projectAreasAvailable = true;
            }

            return projectAreasAvailable;
        }

        private ContributedMenuItem CreateQuickEditWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
            ContributedMenuItem quickEditWorkItem = new ContributedMenuItem();
            quickEditWorkItem.Header = WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
            quickEditWorkItem.MenuGroup = MenuGroup.OPEN;
            quickEditWorkItem.Relevance = 7;
            quickEditWorkItem.IsEnabled = ShouldEnableQuickEdit(wrapperList);
            if (quickEditWorkItem.IsEnabled)
            {
                quickEditWorkItem.Command = ScmWorkItemCommands.QuickEditWorkItem;
                List<ChangeSetData> changeSetDataList = ScmWorkItemUtil.GetChangeSetDataList(wrapperList);
                // Quick edit uses the default view context rather than the workspace change
                // history context used by the remove item.
                WorkItemChangeSetOperationHandler handler = new WorkItemChangeSetOperationHandler(
                    null, changeSetDataList, ScmWorkItemCommands.QuickEditWorkItem, WrapperViewContext.DEFAULT);
                quickEditWorkItem.CommandBindings.Add(handler.Binding);
            }
            return quickEditWorkItem;
        }
    }
}
