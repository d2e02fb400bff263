using System;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// The content of a feed tool window: the news items page of the channel it was opened for.
    /// When the channel's load ends (its status changes and it is no longer loading) or the feed
    /// views are asked to refresh, the page filters and shows the items again.
    /// </summary>
    public class FeedsView : UserControl
    {
        private readonly NewsItemsViewPage page = new NewsItemsViewPage();

        public FeedsView()
        {
            Content = page;
            FeedsEventMediator.DefaultInstance.ChannelStatusChanged += OnChannelStatusChanged;
            FeedsEventMediator.DefaultInstance.RefreshFeedsView += OnRefreshFeedsView;
        }

        /// <summary>The tool window pane that hosts this view.</summary>
        public ToolWindowPane ParentToolWindowPane { get; set; }

        public Channel Channel { get; private set; }

        public NewsItemsViewPage NewsItemsPage
        {
            get { return page; }
        }

        public void LoadChannel(Channel channel)
        {
            Channel = channel;
            page.LoadFeed(channel);
        }

        private void OnChannelStatusChanged(object sender, ChannelEventArgs e)
        {
            if (e.Channel != null && e.Channel == Channel && !e.Channel.isLoading())
            {
                Refresh();
            }
        }

        private void OnRefreshFeedsView(object sender, FeedsEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                if (Channel != null)
                {
                    page.ApplyFilter();
                }
            }));
        }
    }
}
