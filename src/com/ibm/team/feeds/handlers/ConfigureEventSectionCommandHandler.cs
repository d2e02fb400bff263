/*
 * Runs the Configure action for a Feeds section on the team dashboard. PerformExecute opens a
 * modal configuration dialog on the section's data model. When the user confirms, it saves the
 * section preferences, turns off the initial page, refreshes the view and updates the dashboard's
 * show/hide menu items. The class overrides ActionTitle, ErrorMessage and EvaluateCanExecute from
 * the base CommandHandler and supplies the work itself in PerformExecute.
 */
using System;
using System.Windows.Input;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.feeds.teamdashboard.configurecontrols;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.handlers
{
    public class ConfigureEventSectionCommandHandler: CommandHandler
    {
        /// <summary>
        /// The section's expander; its Control must be a FeedListSectionView for PerformExecute to
        /// do anything, and it is what the dialog and the saved preferences act on.
        /// </summary>
        private readonly DynamicContentExpanderItem expanderItem;
        private readonly FeedListSectionView sectionView;

        public ConfigureEventSectionCommandHandler(DynamicContentExpanderItem expander, FeedListSectionView parent, RoutedUICommand command)
            : base(parent, command)
        {
            expanderItem = expander;
            sectionView = parent;
        }

        public override string ActionTitle
        {
            get
            {
                return FeedsResources.ConfigureSectionActionTitle;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FeedsResources.ErrorConfiguringSection;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // If the expander hosts any other kind of control, the command does nothing.
            if (expanderItem.Control is FeedListSectionView)
            {
                FeedListSectionView fView = expanderItem.Control as FeedListSectionView;
                FeedListViewDataModel dataModel = fView.DataModel;
                try
                {
                    ConfigureEventSectionDialog dialog = new ConfigureEventSectionDialog(expanderItem, dataModel);
                    // Loads the current settings into the dialog before it is shown.
                    dialog.UpdateDialogData();
                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.DialogResult == true)
                    {
                        // A confirmed dialog with changes always saves, also passing whether the
                        // channel filters changed.
                        if (dialog.IsModified)
                        {
                            EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, expanderItem.Control as FeedListSectionView, true, dialog.IsChannelFiltersModified);
                            // Cleared after the preferences are saved and before Refresh, so the
                            // refreshed view shows the configured content rather than the initial
                            // page.
                            dataModel.ShowInitialPage = false;
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Configuration for " + fView.Name + " has changed and saved");
                            fView.Refresh();
                            this.UpdateMenuTitle();
                        }
                        else
                        {   //Initialize the dashboard along with Click on Configure menu for first time
                            // An unchanged dialog still saves when the section shows its initial
                            // page, at least one repository is connected and the model has one or
                            // more current channels. This makes the first confirmed Configure act
                            // as the section's setup.
                            if (fView.ShowingInitialPage && TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length != 0 && dataModel.GetCurrentChannels().Count > 0)
                            {
                               EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, expanderItem.Control as FeedListSectionView, true, dialog.IsChannelFiltersModified);
                               RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Configuration for " + fView.Name + " is initialized and saved");
                               dataModel.ShowInitialPage = false;
                               fView.Refresh();
                               this.UpdateMenuTitle();           
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures from the dialog or from saving are traced at Error level and not
                    // rethrown, so the command returns normally.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Failed handling ConfigureEventSectionDialog " + e.ToString());
                }
            }
        }

        private void UpdateMenuTitle()
        {
            // The dashboard provider is looked up as a global service; when it is absent the menu
            // items are simply not updated.
            var provider = Package.GetGlobalService(typeof(ITeamDashboardUIProvider)) as ITeamDashboardUIProvider;
            if (provider != null)
            {
                provider.GetTeamDashboardView().UpdateShowHideMenuItems();
            }
        }

        /// <summary>
        /// Configure stays enabled while the section shows its initial page, whose link runs it.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Always returns true, and marking the event handled stops the can-execute query from
            // routing further.
            args.Handled = true;
            return true;
        }
    }
}
