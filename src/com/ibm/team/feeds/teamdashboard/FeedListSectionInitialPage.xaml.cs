/*
 * Shows the starting content of a feed section. A click runs the given configure command with this
 * control as source, and ChangeVisibility shows or hides the prompt to add channels.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Interaction logic for FeedListSectionInitialPage.xaml
    /// </summary>
    public partial class FeedListSectionInitialPage : UserControl
    {
        CommandHandler handler;
        FeedListViewDataModel dataModel;

        public FeedListSectionInitialPage(CommandHandler handler, FeedListViewDataModel dataModel)
        {
            InitializeComponent();
            this.handler = handler;
            this.dataModel = dataModel;
        }



        private void OnClick(object sender, RoutedEventArgs e)
        {
            handler.ExecuteCommandExplicitly(this);
        }

        /// <summary>
        /// changes visibility of message asking to add channels
        /// </summary>
        public void ChangeVisibility(bool noQuery, bool notLoggedIn)
        {
            // Only noQuery decides: true shows the prompt, and false collapses it so it takes no
            // space.
            tblock_addQuery.Visibility = (noQuery) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
