/*
 * Creates event feeds for a project area, a team area or both, as chosen in a process-area picker
 * shown modally over the tree view. Errors from feed creation are traced and then reported to the
 * user through ExceptionHandler instead of propagating.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.feeds.resources;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.handlers
{
    class NewTeamSubscriptionHandler
    {
        private TreeView parent;

        public NewTeamSubscriptionHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            ProcessAreaPickerDialog dialog = new ProcessAreaPickerDialog(this.parent);

            // The dialog result is not checked; only whether each selected area is null decides
            // what gets created.
            WPFUtil.ShowModalDialog(dialog);

            ProjectAreaWorkingCopy projectArea = dialog.SelectedProjectArea;
            TeamAreaWorkingCopy teamArea = dialog.SelectedTeamArea;

            try
            {
                Channel newFeed;
                if (projectArea != null)
                {
                    FeedFactory.DefaultInstance().AddProjectAreaFeed(projectArea, out newFeed);
                }
                // Not an else: when both a project area and a team area are selected, two feeds
                // are added.
                if (teamArea != null)
                {
                    FeedFactory.DefaultInstance().AddTeamAreaFeed(teamArea, out newFeed);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Error! Failed to create feed on Team Event Subscription: " + ex);
                ExceptionHandler.Handle(FeedsResourceProvider.Feed_Error_Dialog_Title, FeedsResourceProvider.Feed_Creation_Error, ex);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
			// Always enabled; the picker's selection decides whether anything is added.
			e.CanExecute = true;
        }
    }
}
