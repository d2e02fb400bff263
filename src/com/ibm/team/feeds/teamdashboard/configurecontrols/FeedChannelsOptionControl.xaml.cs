using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui;
using System;
using System.Windows.Controls;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// User control for configuring the channel selection in the feed section.
    /// </summary>
    public partial class FeedChannelsOptionControl : UserControl
    {
        private FeedListViewDataModel dataModel;
        /// <summary>
        /// One collection instance is reused as the list's data context; RefreshData clears and
        /// refills it in place.
        /// </summary>
        private WorkerThreadObservableCollection<ChannelListBoxItem> dataContextList;
        public bool IsModified { get; private set; }

        /// <summary>
        /// Creates the control; the model is set through SetDataModel
        /// </summary>        
        public FeedChannelsOptionControl()
        {            
            InitializeComponent();
            IsModified = false;
            // Created in the constructor so the list has a binding source before SetDataModel is
            // called.
            dataContextList = new WorkerThreadObservableCollection<ChannelListBoxItem>();
            ChannelListView.DataContext = dataContextList;                          
        }

        /// <summary>
        /// Sets the data model for this UI componenet
        /// </summary>
        /// <param name="data"></param>
        public void SetDataModel(FeedListViewDataModel data)
        {
            dataModel = data;
        }

        /// <summary>
        /// Refreshes the data in the channel page.
        /// This will create UI fro all the channels present in the channel repository
        /// </summary>
        public void RefreshData()
        {            
            // Clearing first means repeated refreshes do not duplicate rows.
            dataContextList.Clear();
            // SetDataModel must have been called, or this throws on a null model.
            foreach (ChannelWrapper channelWrapper in dataModel.GetAllChannels())
            {
                ChannelListBoxItem item = new ChannelListBoxItem();
                // Every channel gets the same feed icon; only the title and checked state differ.
                item.DisplayLabel = EventSectionHelperClass.GetChannelTitle(channelWrapper.ChannelInfo);
                item.Icon = FeedImagePool.GetImageUri( FeedImagePool.FEED_TITLE_ICON);
                item.IsChecked = channelWrapper.IsSelected;
                // The wrapper goes into the checkbox Tag, so the handlers write selection straight
                // back to the model's channel.
                item.Wrapper = channelWrapper;
                dataContextList.Add(item);
            }
        }

        /// <summary>
        /// Marks the control as modified
        /// </summary>        
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Not wired to any element in this control's markup.
            IsModified = true;
        }

        /// <summary>
        /// Manages the state of the dialog in the case a checkbox gets selected
        /// </summary>    
        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Flagged before the Tag check, so a change counts as a modification even with no
            // wrapper attached.
            IsModified = true;
            // The template sets the Tag through a binding; "as" yields null rather than throwing
            // if it is not a channel wrapper.
            ChannelWrapper wrapper = ((CheckBox)sender).Tag as ChannelWrapper;
            if (wrapper != null)
            {
                wrapper.IsSelected = true;
            }
        }

        /// <summary>
        /// Manages the state of the dialog in the case a checkbox gets deselected
        /// </summary>    
        private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            IsModified = true;
            ChannelWrapper wrapper = ((CheckBox)sender).Tag as ChannelWrapper;
            if (wrapper != null)
            {
                wrapper.IsSelected = false;
            }
        }

        /// <summary>
        /// Private class which stores the information about a channel, which can be used for creating UI for them
        /// </summary>
        private class ChannelListBoxItem
        {
            /// <summary>
            /// Name of the channel
            /// </summary>
            public string DisplayLabel { get; set; }

            /// <summary>
            /// Whether it is selected or not
            /// </summary>
            public bool IsChecked { get; set; }

            /// <summary>
            /// Icon for the channel
            /// </summary>
            public Uri Icon { get; set; }

            /// <summary> 
            /// Reference to the obect which holds the real info
            /// </summary>
            public ChannelWrapper Wrapper { get; set; }
        }
    }
}
