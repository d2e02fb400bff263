/*
 * Adds two entries to the context menu of work items: one that shows their change sets and one
 * that starts Locate Change Sets. CreateMenuItems offers both when every selected element is a
 * WorkItemWrapper, while CreateMenuItem for a single element offers only the change set entry.
 * Each entry binds its command to a handler made for the exact work item array, so the command
 * acts on the selection present when the menu was built.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.filesystem.ui.commands;

namespace com.ibm.team.scm.workitem.menucontributions
{
    class WorkItemMenuContribution : MenuContributionExtension
    {
        public WorkItemMenuContribution()
            : base(typeof(WorkItemWrapper))
        {
            PcWorkItemDropHandler dropHandler = new PcWorkItemDropHandler();
        }

        /// <summary>
        /// A non-work-item element yields null, and a work item yields only the show-in-change-set
        /// entry, without the locate entry.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            if (element is WorkItemWrapper)
            {
                return CreateMenu(new WorkItemWrapper[] { (WorkItemWrapper)element });
            }
            return null;
        }

        /// <summary>
        /// When any selected element is of another type, nothing is added to result.
        /// </summary>
        public override void CreateMenuItems(Selection selection,
                ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(WorkItemWrapper)))
            {
                // The array has the selection's length; after the type check each cast below
                // yields a WorkItemWrapper.
                WorkItemWrapper[] workItems = new WorkItemWrapper[selection.SelectedElements.Length];
                for(int i=0; i<(selection.SelectedElements.Length); i++)
                {
                    workItems[i] = selection.SelectedElements[i] as WorkItemWrapper;
                }

                result.Add(CreateMenu(workItems));
                result.Add(CreateLocateChangeSetMenu(workItems));
            }
        }

        /// <summary>
        /// The binding ties the shared ShowInChangeSetView command to a handler holding these work
        /// items, and the same array is passed as the command parameter.
        /// </summary>
        private ContributedMenuItem CreateMenu(WorkItemWrapper[] workItems)
        {
            WorkItemChangeSetHandler showInChangeSetHandler = new WorkItemChangeSetHandler(workItems);
            CommandBinding showInChangeSetCmdBinding = new CommandBinding(ChangeSetExplorerCommands.ShowInChangeSetView,
                           new ExecutedRoutedEventHandler(showInChangeSetHandler.CmdExecuted),
                           new CanExecuteRoutedEventHandler(showInChangeSetHandler.CmdCanExecute));
            ContributedMenuItem showInChangeSetMenu = new ContributedMenuItem
            {
                Command = ChangeSetExplorerCommands.ShowInChangeSetView,
                Header = ScmWorkItemUtil.WorkItemsChangeSet_Menu,
                CommandBindings = { showInChangeSetCmdBinding },
                CommandParameter = workItems,
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 9,
                IsEnabled = ShouldEnableMenu(),
                Icon = SCMImageCollection.GetImage("change_obj.gif")
            };

            // The fixed automation id lets UI automation find this entry; only this entry gets
            // one.
            AutomationProperties.SetAutomationId(showInChangeSetMenu, "RtcNetCSWI_WorkItemsChangeSetMenu");

            return showInChangeSetMenu;
        }

        /// <summary>
        /// Same construction as CreateMenu, but bound to LocateChangeSets and always enabled.
        /// </summary>
        private ContributedMenuItem CreateLocateChangeSetMenu(WorkItemWrapper[] workItems)
        {
            LocateChangeSetHandler locateChangeSetHandler = new LocateChangeSetHandler(workItems);
            CommandBinding locateChangeSetCmdBinding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets,
                           new ExecutedRoutedEventHandler(locateChangeSetHandler.CmdExecuted),
                           new CanExecuteRoutedEventHandler(locateChangeSetHandler.CmdCanExecute));
            ContributedMenuItem locateChangeSetMenu = new ContributedMenuItem
            {
                Command = VisualStudioScmWorkItemCommands.LocateChangeSets,
                Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
                CommandBindings = { locateChangeSetCmdBinding },
                CommandParameter = workItems,
                MenuGroup = MenuGroup.OBJECT_MODIFICATION,
                Relevance = 9,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON)
            };

            return locateChangeSetMenu;
        }


        /// <summary>
        /// Always returns true, so the show-in-change-set entry is always created enabled.
        /// </summary>
        private static bool ShouldEnableMenu()
        {
            return true;
        }

    }
}
