/*
 * Offers one locate-change-sets context menu item when every selected element is a
 * WorkspaceWrapper. It also calls ShowEmptyLocateChangeSetEditor whenever the shared SCM event
 * mediator raises LCSOpenClicked. On the menu path, the selection is copied into a typed array
 * that is both the LocateChangeSetHandler's input and the item's command parameter. The
 * LocateChangeSets command is bound to the handler's execute and can-execute callbacks.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.locatechangeset;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class WorkspaceLocateChangeSetContribution : MenuContributionExtension
    {
        public WorkspaceLocateChangeSetContribution() : base(typeof(WorkspaceWrapper))
        {
            // The subscription is made on the shared default mediator and is not removed in this
            // class, so each instance constructed adds another handler.
            com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.LCSOpenClicked += new EventHandler<EventArgs>(LCSOpenClicked);
        }

        /// <summary>
        /// The sender and arguments are ignored; each raised event leads to the same editor call.
        /// </summary>
        private void LCSOpenClicked(object sender, EventArgs e)
        {
            LocateChangeSetViewUtil.ShowEmptyLocateChangeSetEditor();
        }

        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
            // A selection that mixes workspaces with other element types gets no item.
            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                WorkspaceWrapper[] wrappers = new WorkspaceWrapper[selection.SelectedElements.Length];
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    wrappers[i] = selection.SelectedElements[i] as WorkspaceWrapper;
                }

                result.Add(CreateLocateChangeSetMenu(wrappers));
            }
        }

        private ContributedMenuItem CreateLocateChangeSetMenu(WorkspaceWrapper[] workspaceWrappers)
        {
            LocateChangeSetHandler locateChangeSetHandler = new LocateChangeSetHandler(workspaceWrappers);
            // The handler's CmdCanExecute decides whether the command can run, beyond the
            // IsEnabled value set on the item.
            CommandBinding commandBinding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, locateChangeSetHandler.CmdExecuted, locateChangeSetHandler.CmdCanExecute);
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = VisualStudioScmWorkItemCommands.LocateChangeSets,
                Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
                CommandBindings = { commandBinding },
                CommandParameter = workspaceWrappers,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 9,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON)
            };
            return item;
        }
    }

}
