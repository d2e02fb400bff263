/*
 * Contributes one menu item for subscribing to a contributor's events, offered only when exactly
 * one contributor is selected. A fresh handler is built on each menu request around the selected
 * contributor and the parent view. The handler's execute and can-execute methods are bound to the
 * item through its own command binding.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class ContributeSubscribeToContributorMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A missing, empty or multiple selection contributes nothing.
            if (selection == null || selection.Count != 1)
            {
                return;
            }
            ContributorWrapper wrapper = selection.SelectedElements[0] as ContributorWrapper;
            // A single selected element that is not a contributor wrapper also contributes
            // nothing.
            if (wrapper == null)
            {
                return;
            }
            SubscribeToContributorEventsHandler handler = new SubscribeToContributorEventsHandler(wrapper, selection.ParentView);
            CommandBinding binding = new CommandBinding(TeamArtifactCommands.SubscribeToContributorEvent, handler.CmdExecuted, handler.CmdCanExecute);

            ContributedMenuItem i = new ContributedMenuItem();
            i.Command = TeamArtifactCommands.SubscribeToContributorEvent;
            i.Header = TeamArtifactsResources.SUBSCRIBE_TO_CONTRIBUTOR_EVENTS_MENU;
            i.CommandBindings.Add(binding);
            i.MenuGroup = MenuGroup.Global;
            // This is the Global group at relevance 20, the same placement the team-area subscribe
            // item uses.
            i.Relevance = 20;
            result.Add(i);
        }
    }
}
