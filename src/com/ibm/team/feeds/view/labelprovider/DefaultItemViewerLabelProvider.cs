/*
 * Fills an ItemViewerLabel from an aggregation bin. The bin's most recent wrapper supplies every
 * field, and the bin's size only affects the title prefix. Both methods are virtual, so a subclass
 * can change the colour alone through GetLabelColor.
 */
using System;
using System.Drawing;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.view.javascript;

namespace com.ibm.team.feeds.view.labelprovider
{
    /// <summary>
    /// Labels a bin from its newest item: title (with the item count when more than one),
    /// summary, link, date, read state, the category's icon and the channel's colour.
    /// </summary>
    public class DefaultItemViewerLabelProvider : IItemViewerLabelProvider
    {
        public virtual void UpdateLabel(ItemViewerLabel label, object element)
        {
            NewsitemAggregationBin bin = element as NewsitemAggregationBin;
            NewsItemWrapper wrapper = bin == null ? null : bin.GetMostRecent();
            // An element that is not a bin, or a bin with no most recent item, leaves the label
            // untouched.
            if (wrapper == null)
            {
                return;
            }
            // Example: a bin of 3 items whose newest is titled "Build failed" gets "[3] Build
            // failed", while a bin of one item gets the bare title.
            string title = bin.GetItems().Count > 1 ? "[" + bin.GetItems().Count + "] " : string.Empty;
            label.Title = title + wrapper.Handle.getTitle();
            label.Description = wrapper.Handle.getDescription();
            label.Link = wrapper.Handle.getLink();
            label.Date = wrapper.LastUpdateDate;
            label.IsRead = wrapper.Handle.isIsRead();
            Uri image = FeedsIconRegistry.INSTANCE.GetImageUri(wrapper.Handle.getCategory());
            label.Image = image ?? FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON);
            Color color = GetLabelColor(wrapper);
            // An empty colour, returned when the item has no channel, keeps whatever colour the
            // label already had.
            if (!color.IsEmpty)
            {
                label.Color = color;
            }
        }

        public virtual Color GetLabelColor(NewsItemWrapper newsItemWrapper)
        {
            if (newsItemWrapper.Handle.getChannel() != null)
            {
                return newsItemWrapper.Handle.getChannel().getColor();
            }
            return Color.Empty;
        }
    }
}
