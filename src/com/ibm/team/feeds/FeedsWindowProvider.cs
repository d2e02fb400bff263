/*
 * Opens the feed selected in a tree in its own Visual Studio tool window. A pane already
 * registered for the channel URL is reused; otherwise the supplied provider creates a new pane,
 * which is captioned, registered and loaded with the channel. An event-argument type that bundles
 * a news item, comment text, item id, channel, repository and parent element is also defined here.
 */
using System;


using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.view;

namespace com.ibm.team.feeds
{
    public class InlineCommentEventArgs : EventArgs
    {
        public NewsItem NewsItem
        {
            get;
            set;
        }

        public String Comment
        {
            get;
            set;
        }

        public String ItemId
        {
            get;
            set;
        }

        public Channel Channel
        {
            get;
            set;
        }
        
        public com.ibm.team.repository.common.ITeamRepository Repository
        {
            get;
            set;
        }

        public System.Windows.DependencyObject Parent
        {
            get;
            set;
        }
    }

    internal class VisualStudioFeedsHelper
    {
        public static void OpenSelectedFeed(com.ibm.team.foundation.ui.TreeItem selectedTreeItem, IFeedsToolWindowProvider provider)
        {
            if (selectedTreeItem != null && selectedTreeItem is FeedTreeItem)
            {
                FeedTreeItem feedTreeItem = (FeedTreeItem)selectedTreeItem;
                Channel channel = feedTreeItem.Handle as Channel;

                // Only tree items whose handle is a Channel can be opened; any other selection
                // returns without doing anything.
                if (channel == null)
                    return;

                FeedsToolWindowCache feedsToolWindowCache = FeedsToolWindowCache.DefaultInstance;
                FeedsToolWindow feedsToolWindow = null;

                if (feedsToolWindowCache.ExistsToolWindow(channel.getUrl()))
                {
                    feedsToolWindow = feedsToolWindowCache.GetToolWindow(channel.getUrl());
                }
                if (feedsToolWindow == null || feedsToolWindow.GetFeedsView() == null) //If there is no visual studio tool window with selected feed created.
                {
                    //Create the new Tool Window.
                    CreateFeedsToolWindow(provider, channel);
                }
                // The frame is tested against IVsWindowFrame before the cast, so a frame of any
                // other type is not shown.
                if (feedsToolWindow != null && feedsToolWindow.Frame != null && feedsToolWindow.Frame is Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)
                {
                    ((Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)feedsToolWindow.Frame).Show();
                }
            }
        }

        private static FeedsToolWindow CreateFeedsToolWindow(IFeedsToolWindowProvider provider, Channel channel)
        {
            FeedsToolWindow feedsToolWindow = null;
            // With a null provider no pane is created and null is returned.
            if (provider != null)
            {
                feedsToolWindow = provider.CreateFeedsToolWindow();
                feedsToolWindow.Caption = channel.getTitle();
                // Registered under the same URL key that OpenSelectedFeed looks up, so later
                // selections of this channel find this pane.
                FeedsToolWindowCache.DefaultInstance.AddToolWindow(channel.getUrl(), feedsToolWindow);

                //Load new Channel into the Feeds View.
                FeedsView feedsView = feedsToolWindow.GetFeedsView();
                // LoadChannel runs only when the new pane holds a view; the caption is set from
                // the channel title regardless.
                if (feedsView != null)
                {
                    feedsView.LoadChannel(channel);
                }
            }
            return feedsToolWindow;
        }
    }
}
