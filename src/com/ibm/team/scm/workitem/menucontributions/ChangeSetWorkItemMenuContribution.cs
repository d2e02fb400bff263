/*
 * Builds the context-menu entries for a selection of change sets: associate work item, remove work
 * item, locate change set, and open the linked work items. The constructor creates an event
 * handler and calls Initialize on three web-side helpers each time a contribution is constructed.
 * CreateMenuItems walks the selection once. It collects one ChangeSetData per change set and one
 * WorkItemData per linked work item, and reads the view context from the wrappers. Each
 * Get...MenuItem helper then binds one of those lists into a command handler, so the command later
 * runs against that snapshot of the selection. The TEAM_ADVISOR view context suppresses the locate
 * and open entries.
 */
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.operations;
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.projectareaselection;


namespace com.ibm.team.scm.workitem.menucontributions
{
    class ChangeSetWorkItemMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// Passing typeof(ChangeSetWrapper) to the base ties this contribution to change set
        /// wrappers. The event handler is created without keeping a reference to it.
        /// </summary>
        public ChangeSetWorkItemMenuContribution()
            : base(typeof(ChangeSetWrapper))
        {
            new ChangeSetWorkItemEventHandler();
            LocateChangeSetWebContextMenuClickHandler.Initialize();
            WorkItemChangeSetFromWebListener.Initialize();
            WorkitemSpecificChangeSetMenuContributionWeb.Initialize();
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Any element that is not a change set, or an empty selection, yields no items at all.
            if (selection.Count > 0 && selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {

                List<ChangeSetData> changeSetDataList = new List<ChangeSetData>();
                List<WorkItemData> workItemDataList = new List<WorkItemData>();

                // Starts as the enum's zero value and is overwritten by every wrapper that has a
                // ViewHint, so the last hinted change set wins. For example, hints TEAM_ADVISOR,
                // none, then another value leave that last value in force.
                WrapperViewContext viewContext = 0;

                foreach (ChangeSetWrapper changesetWrapper in selection.SelectedElements)
                {
                    if (changesetWrapper.ViewHint != null)
                        viewContext = (WrapperViewContext)changesetWrapper.ViewHint;

                    // The wrapper's work item list travels with the change set identity, so the
                    // associate and remove handlers see the links present when the menu was built.
                    changeSetDataList.Add(new ChangeSetData(changesetWrapper.RepositoryURL, changesetWrapper.WorkspaceId, changesetWrapper.ChangeSetId, changesetWrapper.WorkItems));

                    foreach (WorkItemDataInChangeset workItem in changesetWrapper.WorkItems)
                    {
                        // A work item with a Location is identified by that alone; otherwise it
                        // falls back to id, item id and summary. Nothing is deduplicated, so a
                        // work item linked to two selected change sets is added twice.
                        if (!string.IsNullOrEmpty(workItem.Location))
                        {
                            workItemDataList.Add(new WorkItemData(changesetWrapper.RepositoryURL, workItem.Location));
                        }
                        else
                        {
                            workItemDataList.Add(new WorkItemData(changesetWrapper.RepositoryURL, workItem.Id, workItem.WorkItemItemId, workItem.Summary));
                        }
                    }
                }

                if (changeSetDataList.Count > 0)
                {
                    // Associate and remove are added together; locate is left out when the context
                    // is TEAM_ADVISOR.
                    result.Add(GetAssociateWorkItemMenuItem(changeSetDataList, viewContext));
                    result.Add(GetRemoveWorkItemMenuItem(changeSetDataList, viewContext));
                    if (viewContext != WrapperViewContext.TEAM_ADVISOR)
                    {
                        result.Add(GetLocateChangesetMenuItem(changeSetDataList));
                    }
                }

                // Open needs at least one linked work item and a parent view, which the handler
                // receives. Change sets without work items give no Open entry.
                if (workItemDataList.Count > 0 && selection.ParentView != null && viewContext != WrapperViewContext.TEAM_ADVISOR)
                {
                    result.Add(GetOpenWorkItemMenuItem(workItemDataList, viewContext, selection.ParentView));
                }
            }
        }


        /// <summary>
        /// Returns a constant true, so the associate and remove items always end up enabled and
        /// bound to their commands.
        /// </summary>
        private static bool ShouldEnableMenu()
        {
            return true;
        }


        /// <summary>
        /// The handler receives the view, the work item list and the view hint. Adding its Binding
        /// to the item makes OpenWorkItems resolve to that handler when the item is clicked.
        /// </summary>
        private ContributedMenuItem GetOpenWorkItemMenuItem(List<WorkItemData> workItemDataList, WrapperViewContext viewHint, System.Windows.DependencyObject view)
        {
            ContributedMenuItem contributedMenuItem = new ContributedMenuItem()
            {
                Header = WorkItemUIResourceUtil.OpenWorkItems_Menu,
                MenuGroup = MenuGroup.ACTIONS,
                Relevance = 7,
                Command = ScmWorkItemCommands.OpenWorkItems,
                CommandBindings = {new WorkItemChangeSetOperationHandler(view, workItemDataList, ScmWorkItemCommands.OpenWorkItems, viewHint).Binding},
            };

            // A fixed automation id lets UI automation locate this item independently of its
            // localized header.
            AutomationProperties.SetAutomationId(contributedMenuItem, "RtcNetCSWI_OpenWorkItemsMenu");

            return contributedMenuItem;
        }

        private ContributedMenuItem GetAssociateWorkItemMenuItem(List<ChangeSetData> changeSetDataList, WrapperViewContext viewContext)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();

            menuItem.Header = FilesystemUIResourceUtil.AssociateWorkItem_Menu;
            menuItem.MenuGroup = MenuGroup.ACTIONS;
            // Relevance is 9 here, 8 for remove and 7 for open, which sets their relative weight
            // within the ACTIONS group.
            menuItem.Relevance = 9;

            menuItem.IsEnabled = ShouldEnableMenu();

            if (menuItem.IsEnabled)
            {
                menuItem.Command = ScmWorkItemCommands.AssociateWorkItem;
                // Unlike the open item, this handler gets a null view; it works only from the
                // change set list and view context.
                menuItem.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.AssociateWorkItem, viewContext).Binding);
            }

            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSWI_AssociateWorkItemMenu");

            return menuItem;
        }

        private ContributedMenuItem GetRemoveWorkItemMenuItem(List<ChangeSetData> changeSetDataList, WrapperViewContext viewContext)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();

            menuItem.Header = FilesystemUIResourceUtil.RemoveWorkItem_Menu;
            menuItem.MenuGroup = MenuGroup.ACTIONS;
            menuItem.Relevance = 8;

            menuItem.IsEnabled = ShouldEnableMenu();

            if (menuItem.IsEnabled)
            {
                menuItem.Command = ScmWorkItemCommands.RemoveWorkItem;
                menuItem.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.RemoveWorkItem, viewContext).Binding);
            }

            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSWI_RemoveWorkItemMenuItem");

            return menuItem;
        }

        /// <summary>
        /// Enables quick edit only if the repository of the first list entry has at least one
        /// connected project area; later entries are not checked. A null or empty list leaves the
        /// item disabled and unbound, although its Command is still set.
        /// </summary>
        private ContributedMenuItem GetQuickEditWorkItemMenuItem(List<ChangeSetData> workItemDataList, WrapperViewContext viewHint)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();

            menuItem.Header = WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
            menuItem.MenuGroup = MenuGroup.NEW;
            menuItem.Relevance = 7;

            menuItem.Command = ScmWorkItemCommands.QuickEditWorkItem;

            bool enable = false;

            if (workItemDataList != null && workItemDataList.Count > 0)
            {
                string repoUri = workItemDataList[0].RepositoryURL;
                List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projAreaList = ProjectAreaPicker.GetAllConnectedProjectAreas(com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri), false);
                if (projAreaList != null && projAreaList.Count > 0)
                    enable = true;
            }

            menuItem.IsEnabled = enable;

            if (enable)
            {
                // The binding is added only when enabled, so a disabled item carries no handler.
                menuItem.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, workItemDataList, ScmWorkItemCommands.QuickEditWorkItem, viewHint).Binding);
            }

            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSWI_QuickEditWorkItemsMenu");

            return menuItem;
        }

        /// <summary>
        /// Unlike the other items, this one binds the command directly to the execute and
        /// can-execute callbacks of LocateChangeSetHandler. WPF therefore also takes availability
        /// from CmdCanExecute, despite IsEnabled being set to true.
        /// </summary>
        private ContributedMenuItem GetLocateChangesetMenuItem(List<ChangeSetData> changeSetDataList)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem()
            {
                MenuGroup = MenuGroup.Utility,
                Relevance = 8,
                Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
            };

            // The handler gets its own array built from the list. A second array is built for
            // CommandParameter below.
            var commandHandler = new LocateChangeSetHandler(changeSetDataList.ToArray());

            System.Windows.Input.CommandBinding commandBinding = new System.Windows.Input.CommandBinding(
                VisualStudioScmWorkItemCommands.LocateChangeSets,
                commandHandler.CmdExecuted,
                commandHandler.CmdCanExecute);

            menuItem.Command = VisualStudioScmWorkItemCommands.LocateChangeSets;
            menuItem.CommandBindings.Add(commandBinding);

            menuItem.CommandParameter = changeSetDataList.ToArray();

            menuItem.IsEnabled = true;

            menuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON);

            return menuItem;
        }
    }
}
