/*
 * Chooses the label color for a feed news item, checking in this order. Owner relation gives navy.
 * A build status attribute equal to ERROR, in any case, gives maroon. Otherwise the channel's
 * color is used, or Color.Empty when there is no channel.
 */
using System.Drawing;
using com.ibm.team.feeds;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.labelprovider;

namespace com.ibm.team.build.feeds
{
    class BuildItemViewerLabelProvider : DefaultItemViewerLabelProvider
    {
        private readonly Color MYCOLOR = Color.FromArgb(0, 0, 128); // navy
        private readonly Color BUILD_ERROR_COLOR = Color.FromArgb(128, 0, 0); // maroon

        private const string BUILD_TYPE_NAMESPACE = BuildFeedConstants.NS_URI;
        private const string BUILD_RESULT_STATUS = BuildFeedConstants.KEY_BUILD_STATUS;
        private const string STATUS_FAILED = "ERROR";
        public override Color GetLabelColor(NewsItemWrapper newsItemWrapper)
        {
            var newsItem = newsItemWrapper.Handle;
            string relation = ClientFeedUtils.INSTANCE.getRelation(newsItem);

            // The owner check comes first, so the current user's own failed builds still show in
            // navy, not maroon.
            if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
            {
                return MYCOLOR;
            }

            string buildResultStatus = newsItem.getCustomAttribute(BUILD_TYPE_NAMESPACE, BUILD_RESULT_STATUS);
            // A missing attribute returns null and skips this branch. The comparison ignores case,
            // so "error" also matches.
            if (buildResultStatus != null && buildResultStatus.Equals(STATUS_FAILED, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return BUILD_ERROR_COLOR;
            }

            if (newsItem.getChannel() != null)
            {
                return newsItem.getChannel().getColor();
            }

            return Color.Empty;
        }
    }
}
