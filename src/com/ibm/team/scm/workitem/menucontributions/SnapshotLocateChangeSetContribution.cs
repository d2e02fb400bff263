/*
 * Offers one locate-change-sets context menu item when every selected element is a
 * SnapshotWrapper. The selection is copied into a typed array, which CreateLocateChangeSetMenu
 * hands to a LocateChangeSetHandler and also stores as the item's command parameter. The
 * LocateChangeSets command is bound to the handler's execute and can-execute callbacks.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class SnapshotLocateChangeSetContribution : MenuContributionExtension
    {
        /// <summary>
        /// The base constructor registers this contribution for SnapshotWrapper elements.
        /// </summary>
        public SnapshotLocateChangeSetContribution() : base(typeof(SnapshotWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
            // A selection that mixes snapshots with other element types gets no item.
            if (selection.AreAllOfType(typeof(SnapshotWrapper)))
            {
                SnapshotWrapper[] wrappers = new SnapshotWrapper[selection.SelectedElements.Length];
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    wrappers[i] = selection.SelectedElements[i] as SnapshotWrapper;
                }

                // Several selected snapshots share one item rather than getting one item each.
                result.Add(CreateLocateChangeSetMenu(wrappers));
            }
        }

        private ContributedMenuItem CreateLocateChangeSetMenu(SnapshotWrapper[] snapshotWrappers)
        {
            LocateChangeSetHandler locateChangeSetHandler = new LocateChangeSetHandler(snapshotWrappers);
            // The handler's CmdCanExecute decides whether the command can run, beyond the
            // IsEnabled value set on the item.
            CommandBinding commandBinding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, locateChangeSetHandler.CmdExecuted, locateChangeSetHandler.CmdCanExecute);
            ContributedMenuItem item = new ContributedMenuItem()
            {
                Command = VisualStudioScmWorkItemCommands.LocateChangeSets,
                Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
                CommandBindings = { commandBinding },
                CommandParameter = snapshotWrappers,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 9,
                IsEnabled = true,
                Icon =SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON)

            };
            return item;
        }
    }

}
