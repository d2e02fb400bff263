using System.Windows.Controls;
using com.ibm.team.feeds.model;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// The content of a feed tool window: the news items page of the channel it was opened for.
    /// </summary>
    public class FeedsView : UserControl
    {
        private readonly NewsItemsViewPage page = new NewsItemsViewPage();

        public FeedsView()
        {
            Content = page;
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
    }
}
