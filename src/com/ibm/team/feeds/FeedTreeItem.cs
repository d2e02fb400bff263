/*
 * Represents one feed as a node in a tree view, built on TreeItem with a shared feed icon and a
 * handle object passed to the base. An error flag drives two icon properties. When the flag is
 * set, an error overlay appears and the underlay is cleared; when it is cleared, the reverse
 * happens. Overlay, Underlay, FontWeight and FontStyle each raise a property change on every set
 * so bound views refresh. The sort key follows the display name, both at construction and on every
 * rename.
 */
using System;

using System.Windows;

using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.feeds;

namespace com.ibm.team.feeds
{
    public class FeedTreeItem : TreeItem, IFeedTreeItem
    {
        /// <summary>
        /// Loaded once and shared by every instance as the node icon.
        /// </summary>
        private static readonly Uri icon = FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);

        private Object handle;
        private Uri overlay;
        private Uri underlay;
        private bool hasError = false;
        private FontWeight fontWeight;
        private FontStyle fontStyle;

        public FeedTreeItem(String strname, TreeItem parent, Object ohandle, bool hasError)
            : base(strname, icon, parent, ohandle)
        {
            this.handle = ohandle;
            // hasError starts false, so passing false changes nothing: Overlay and Underlay stay
            // null until the flag first turns true.
            this.HasError = hasError;
            this.SortAttribute = Name;
        }

        protected override void NameChanged()
        {
            this.SortAttribute = Name;
        }

        public bool HasError
        {
            get { return hasError; }
            set
            {
                // Icons change only when the flag actually flips, so repeated sets with the same
                // value raise no notifications.
                if (hasError != value)
                {
                    hasError = value;
                    this.Overlay = GetOverlayIcon(value);
                    this.Underlay = GetUnderlayIcon(value);
                }

            }
        }

        public Uri Overlay
        {
            get { return overlay; }
            set
            {
                overlay = value;
                OnPropertyChanged("Overlay");
            }
        }

        public Uri Underlay
        {
            get { return underlay; }
            set
            {
                underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        private Uri GetOverlayIcon(bool error)
        {
            return error ? FeedImagePool.GetImageUri(FeedImagePool.ERROR) : null;
        }


        //Quickfix for fixing icon height change after appearance of an error icon.
        private Uri GetUnderlayIcon(bool error)
        {
            return !error ? FeedImagePool.GetImageUri(FeedImagePool.BLANK_OVER_ICON) : null;
        }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set
            {
                fontWeight = value;
                OnPropertyChanged("FontWeight");
            }
        }

        public FontStyle FontStyle
        {
            get { return fontStyle; }
            set
            {
                fontStyle = value;
                OnPropertyChanged("FontStyle");
            }
        }
    }

}
