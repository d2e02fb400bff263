using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.javascript;
using System;
using System.Windows;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// FeedListViewInput class provides data and abstraction for the FeedListSectionView. 
    /// This data is related to day tile and item viewer label.
    /// </summary>
    public class FeedListViewInput
    {
        // Member attributes
        private NewsItemWrapper newsItemWrapper;
        /// <summary>
        /// Kept so the read state can be changed later through MarkRead and exposed through
        /// ItemViewer.
        /// </summary>
        private ItemViewerLabel viewerLabel;

        public string DateLabel { get; set; }

        public FontWeight FontWeight { get; private set; }

        public System.Windows.Media.Brush FontsColor { get; private set; }


        public string FeedLink  { get; set; }

        public bool ShowRelation  { get; set; }

        public string RepositoryId { get; private set; }

        /// <summary>
        /// Creates the FeedListViewInput.
        /// </summary>
        /// <param name="itemLabel">ItemViewerLabel containing the all labels and tooltip.</param>
        /// <param name="showRelationship">Boolean indicating whether the relationship item needs to show in the teaboard or not.</param>
        /// <param name="newsItem">The NewsItem Object.</param>
        /// <param name="channel">Channel to which the news item belongs.</param>
        public FeedListViewInput(ItemViewerLabel itemLabel, bool showRelationship, NewsItemWrapper newsItem, com.ibm.team.feeds.model.Channel channel)
        {
            viewerLabel = itemLabel;
            newsItemWrapper = newsItem;
            

            // The channel must be non-null with a populated Info, or construction throws before
            // any other property is set.
            RepositoryId = channel.Info.RepositoryId;
            ShowRelation = showRelationship;
            // Weight is set before colour, but neither depends on the other; both only read the
            // wrapper and label passed in.
            UpdateFontWeight();
            FeedLink = viewerLabel.Link;
            // Colour is fixed at construction; a later change of relation does not recolour the
            // item.
            FontsColor = GetLabelColor(newsItem);
        }

        /// <summary>
        /// Provides core NewsItem object.
        /// </summary>
        public com.ibm.team.feeds.model.NewsItem NewsItemObject
        {
            get { return newsItemWrapper.Handle; }
        }

        /// <summary>
        /// Provides ItemViewerLabelObject object.
        /// </summary>
        public ItemViewerLabel ItemViewer
        {
            get { return viewerLabel; }
        }

        /// <summary>
        /// Updates the font weight for the item viewer label.
        /// </summary>
        private void UpdateFontWeight()
        {
            FontWeight = System.Windows.FontWeights.Regular;            
        }

        /// <summary>
        /// Virtual so a subclass can choose another colour per item. Items whose relation equals
        /// the owner relation get dark blue, all others the window text colour.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush GetLabelColor(NewsItemWrapper newsItemWrapper)
        {
            com.ibm.team.feeds.model.NewsItem newsItem = newsItemWrapper.Handle;
            string relation = ClientFeedUtils.INSTANCE.getRelation(newsItem);

            // The constant is the receiver of Equals, so a null relation falls through to the
            // window text colour instead of throwing.
            if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
            {
                return FeedListSectionView.FontDarkBlue;
            }
            else
            {
                return FeedListSectionView.FontWindowText;
            }
        }

        /// <summary>
        /// Mark the item viewer label as read or unread depending on the semantics.
        /// </summary>
        /// <param name="isTrue">True if marked as read, false otherwise.</param>
        public void MarkRead(bool isTrue)
        {
            // The read flag is stored on the shared label, so every holder of that label sees the
            // change.
            viewerLabel.IsRead = isTrue;
            // Weight is recomputed after the flag changes; UpdateFontWeight always yields Regular,
            // whatever the read state.
            UpdateFontWeight();
        }
    }
}
