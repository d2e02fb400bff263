/*
 * Toggles whether a Feeds section shows relationships, driven by a checkable menu item. The item's
 * IsChecked state is copied into the section's data model and the view is refreshed. The section
 * preferences are then saved with the channel-filter flag set to false.
 */
using System.Windows.Input;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.feeds.teamdashboard.configurecontrols;
using System.Windows.Controls;

namespace com.ibm.team.feeds.handlers
{
    class ShowRelationshipEventSectionCommandHandler : CommandHandler
    {
        private readonly DynamicContentExpanderItem expanderItem;
        private readonly FeedListSectionView eventsView;

        public ShowRelationshipEventSectionCommandHandler(DynamicContentExpanderItem expander, FeedListSectionView parent, RoutedUICommand command)
            : base(parent, command)
        {
            expanderItem = expander;
            eventsView = parent;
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
            // Only a MenuItem sender carries a checked state; any other sender leaves the setting
            // unchanged.
            if (sender is MenuItem)
            {
                MenuItem menuItem = sender as MenuItem;
                eventsView.DataModel.ShowRelationship = menuItem.IsChecked;
                eventsView.Refresh();
                // Saved after Refresh with false for the channel-filter flag, since only the
                // relationship setting changes here.
                EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, eventsView, true, false);
            }
        }
    }
}
