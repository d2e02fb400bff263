using Microsoft.VisualStudio.Shell;
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.ui;
using com.ibm.team.feeds;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    /**
    * Creates Command bindings for the team area subscribe to events context menu
    */
    class  SubscribeToTeamAreaCommandHandler
    {

        /// <summary>
        /// These fields are static and shared, so each call to SubscribeToTeamAreaCommandBinding
        /// replaces the parent and tree used by every binding made earlier.
        /// </summary>
        private static DependencyObject parent;
        private static CustomTreeView tree;
        /**
         * Creates a commad binding for the command to subcribe to a team area event
         * binds command to command executed, command can execute events and operation behaviours
         * @param parent dependency object that represents the parent
         * @return a command binding that can subscrib ra team area event
         */
        public static CommandBinding SubscribeToTeamAreaCommandBinding(DependencyObject parentView)
        {
            parent = parentView;
            // This is null when the parent is not a CustomTreeView, and that null tree is then
            // passed on to AddTeamAreaFeed.
            tree = parentView as CustomTreeView;
            return new CommandBinding(TeamArtifactCommands.SubscribeToTeamEvent, CmdExecuted, CmdCanExecute);
        }

        /** The method that is run when the context menu is executed
         * if the object being executed is a team area object 
         * try create a subscription for that team area
         * @param sender the object that triggered the event
         * @param e the event arguments that contain the paramiters etc
         */
        private static void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            TeamAreaWrapper team_area_wapper = e.Parameter as TeamAreaWrapper;
            if (team_area_wapper != null)
            {
                // The repository is looked up before the try block, so any exception from this
                // lookup is not caught by the handler below.
                ITeamRepository repository = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(team_area_wapper.RepositoryURL);
                try
                {
                    //create the subcription
                    FeedFactory.DefaultInstance().AddTeamAreaFeed(repository,
                    team_area_wapper.ParentProjectId, team_area_wapper.ItemId, team_area_wapper.Name, tree);
                }
                catch (Exception exception)
                {
                    //displaying an error message to the user if a exception is thrown when trying to create the subscription 
                    RTCTrace.Msg(TraceLevel.Warning, "Exception occurred while subscribing to Team Area events: " + exception);
                    // The error dialog is owned by the parent from the most recent binding, which
                    // may not be the view the command ran in.
                    ExceptionHandler.Handle(SubscribeToTeamAreaCommandHandler.parent, TeamArtifactsResources.Error_Event_Subscription_Failed, TeamArtifactsResources.Message_Failed_Team_Area_Subscription, exception);

                }
            }
        }

        /**
         * Determines if the context menu option can be run or not
         * this menu subscribes to a team area event and so must be executed on a 
         * team area object
         */
        private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any other parameter, including null, disables the menu entry, so CmdExecuted only
            // runs for a TeamAreaWrapper.
            if (e.Parameter is TeamAreaWrapper)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
