/*
 * Holds the state behind a feed list section. An EventDataManager owns the channels and the show,
 * hide and scope filters; alongside it are the persisted channel and filter settings passed in and
 * the FeedInputs collection the view copies from. InitializeChannelsandFilters must run first: it
 * applies persisted or default settings and decides ShowInitialPage.
 * PopulateFeedEntriesFromChannels then filters each selected channel's items into history bins and
 * builds a labelled FeedListViewInput for each aggregation bin. It groups these entries by bin
 * index across all channels and adds them to FeedInputs in ascending bin order. The filter and
 * channel queries pass straight through to the EventDataManager, both for the view and for saving
 * preferences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Documents;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.news.impl;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.text;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.events;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.teamdashboard
{
    public class FeedListViewDataModel : INotifyPropertyChanged
    {
        #region Data members
        /// <summary>
        /// Created in each constructor; every channel and filter query in this class is delegated
        /// to it.
        /// </summary>
        private EventDataManager eventmanager;
        /// <summary>
        /// Null when the first constructor is used. InitializeChannelsandFilters treats null like
        /// an empty list: a news section falls back to defaults, and any other section skips the
        /// persisted step.
        /// </summary>
        private readonly List<PersistedEventChannelInfo> persistedEventChannels; // Channels persisted for the commandgroup.
        private readonly List<PersistedFilterOptionsInfo> persistedEventFilters; // filters persisted for the commandgroup.
        #endregion

        #region Properties
        public bool IsnewsSection { get; private set; }

        /// <summary>
        /// Rebuilt by PopulateFeedEntriesFromChannels; the view reads it after each fetch.
        /// </summary>
        public WorkerThreadObservableCollection<FeedListViewInput> FeedInputs { get; private set; }        

        #endregion

        #region Constructor
        /// <summary>
        /// Starts at the refresh interval passed (minutes). ShowRelationship stays false with this
        /// constructor.
        /// </summary>
        public FeedListViewDataModel(int refreshInterval, bool isNews)
        {
            this.RefreshInterval = refreshInterval;         
            this.FeedInputs = new WorkerThreadObservableCollection<FeedListViewInput>();           
            this.IsnewsSection = isNews;
            this.ShowInitialPage = false;
            this.eventmanager = new EventDataManager();
        }

        /// <summary>
        /// Restores a section from persisted channels and filters. A news section gets
        /// ShowRelationship false and any other section gets true, which gives its entries the
        /// relation template.
        /// </summary>
        public FeedListViewDataModel(int refreshInterval, List<PersistedEventChannelInfo> channels, List<PersistedFilterOptionsInfo> filters, bool isNews)
        {
            this.RefreshInterval = refreshInterval;     
            this.FeedInputs = new WorkerThreadObservableCollection<FeedListViewInput>();           
            this.IsnewsSection = isNews;
            this.ShowInitialPage = false;
            this.eventmanager = new EventDataManager();
            this.persistedEventChannels = channels;
            this.persistedEventFilters = filters;
            this.ShowRelationship = !isNews;
        }
        #endregion

        #region Methods
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property only when a handler is attached.
        /// </summary>
        protected void Notify(String propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion


        #region FilterPropertyies

        /// <summary>
        /// Minutes between refreshes; the view converts it to milliseconds for scheduling and saves
        /// it with the section preference.
        /// </summary>
        public int RefreshInterval { get; set; }

        public List<ItemViewerFilter> ShowFilters
        {
            get
            {
                return this.eventmanager.ShowFilters;
            }
        }

        public List<ItemViewerFilter> HideFilters
        {
            get
            {
                return this.eventmanager.HideFilters;
            }
        }       

        public List<ItemViewerFilter> ScopeFilters
        {
            get
            {
                return this.eventmanager.ScopeFilters;
            }
        }

        /// <summary>
        /// Set true here when no usable channels or repository connection exist. It is cleared
        /// whenever an entry is added to FeedInputs, and by the view's project area change handler.
        /// </summary>
        public bool ShowInitialPage { get; set; }

        public bool ShowRelationship {get; set;}
       
        #endregion

        #region FilterPropertyChange

        /// <summary>
        /// Initializes filters in EventDataManger with persisted data.
        /// </summary>
        public void InitializeChannelsandFilters()
        {
            // Event section should always show events for RTC ProjectArea selected else default values.
            if (IsnewsSection)
            {
                // load default on initialization
                if (persistedEventChannels == null || persistedEventChannels.Count <= 0)
                {
                    // A news section with no persisted channels falls back to default channels and
                    // filters, shows the initial page and skips the persisted filter step.
                    ShowInitialPage = true;
                    eventmanager.InitializeChannelsAndFilterstoDefault(false);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Initialized default Channels and Filters for events");
                    return;
                }

                // Update channels.
                bool isChannelLoaded = this.eventmanager.InitializeChannelStatusonPersistedData(this.persistedEventChannels);
                // With no connected repository the initial page is shown even when channels
                // loaded; otherwise it is shown only if the persisted channels could not be
                // loaded.
                if (TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length > 0)
                {
                    ShowInitialPage = !isChannelLoaded;
                }
                else
                {
                    ShowInitialPage = true;                    
                }
                // Update filters.
                this.eventmanager.InitializeFiltersOnPersistedData(this.persistedEventFilters);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Initialized persisted Channels and Filters for events");
            }
            else {
                //load persisted data only if persisted data is not null.
                if (persistedEventChannels != null && persistedEventChannels.Count > 0)
                {
                    // Update channels.
                    bool isChannelLoaded = this.eventmanager.InitializeChannelStatusonPersistedData(this.persistedEventChannels);
                    // Same rule as the news branch: the connected repository count decides first,
                    // and then the result of loading the persisted channels.
                    if (TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length > 0)
                    {
                        ShowInitialPage = !isChannelLoaded;
                    }
                    else
                    {
                        ShowInitialPage = true;                        
                    }
                    // Update filters.
                    this.eventmanager.InitializeFiltersOnPersistedData(this.persistedEventFilters);

                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Initialized persisted Channels and Filters for events logs");
                }
                else
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Initialized default Channels and Filters for events");
                }
                // Unlike the news branch, the defaults are applied here after any persisted state,
                // with the argument true, whether or not persisted channels existed.
                this.eventmanager.InitializeChannelsAndFilterstoDefault(true);
                // Forces the initial page when the manager still has no channels or no repository
                // is connected, overriding any value set above.
                if (eventmanager.GetChannels().Count <= 0 || TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length == 0)
                {
                    ShowInitialPage = true;
                }
            }
            if(ShowInitialPage)
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Initial Page is true post channel initialization");
        }

        /// <summary>
        /// Updates channel information on project change in RTC ProjectArea Editor
        /// </summary>
        public void UpdateChannelsOnProjectAreaChange()
        {
            // Channels are updated before the filters are re-applied from persisted data.
            this.eventmanager.UpdateChannelsOnProjectChange();
            this.eventmanager.UpdateFiltersOnPersistedData();
        }

        /// <summary>
        /// Gets data fromm channels, aggregates, sorts and populate in DataModel
        /// </summary>
        public void PopulateFeedEntriesFromChannels()
        {
            // A null channel list leaves FeedInputs untouched; otherwise FeedInputs is emptied and
            // rebuilt below.
            List<ChannelWrapper> getChannels = this.eventmanager.GetChannels();

            if (getChannels == null)
            {
                return;
            }
            this.FeedInputs.Clear();
            // Keyed by history bin index, so bins with the same index from all channels share one
            // list. SortedDictionary enumerates keys in ascending order, so all bin 0 entries come
            // first, then bin 1, and so on.
            SortedDictionary<int, List<FeedListViewInput>> viewListMap = new SortedDictionary<int, List<FeedListViewInput>>();
            
            try
            {
                // For each enabled channel get the list of all news items, add view info and add to collection.
                foreach (ChannelWrapper channel in getChannels)
                {
                    if (channel.IsSelected) // current channel is selected.
                    {
                        // The channel's items first pass through the enabled filters; HistoryBin
                        // then groups the remaining items into history items.
                        HistoryBin _defHistoryBin = new HistoryBin(this.eventmanager.ApplyFilter(channel.ChannelInfo).ToArray());
                        // A null label provider makes the entries fall back to UpdateLabelLocally.
                        IItemViewerLabelProvider _labelProvider = FeedManager.getDefault().GetLabelProvider(channel.ChannelInfo.FeedType);
                        GenarateFeedEntries(_defHistoryBin.GetHistoryItems(), this.ShowRelationship, channel.ChannelInfo, _labelProvider, viewListMap);
                    }
                }

                // All channels are processed. add in sorted order, stopping once more than 100 items are added.
                SortedDictionary<int, List<FeedListViewInput>>.KeyCollection keyColl = viewListMap.Keys;
                // The limit is checked only after a whole bin has been added, so the list can
                // exceed 100. For example, bins of 60, 50 and 30 entries give counts of 60 and
                // then 110, and the loop stops with 110 entries.
                int count = 0;
                if (keyColl.Count > 0)
                {
                    foreach (int key in keyColl)
                    {
                        List<FeedListViewInput> inputs = viewListMap[key];
                        if (inputs != null && inputs.Count > 0)
                        {

                            foreach (FeedListViewInput input in inputs)
                            {
                                this.FeedInputs.Add(input);
                                // Any added entry switches off the initial page for the next
                                // UpdateView.
                                this.ShowInitialPage = false;
                                count++;
                            }
                        }
                        if (count > 100)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the rebuild, so FeedInputs keeps the entries added before the
                // failure.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FeedListViewDataModel: PopulateFeedEntriesFromChannels(): News item could not be added to FeedInputs" + ex);
            }
        }

        /// <summary>
        /// Returns a new list holding only the selected channels, in the manager's order;
        /// preference saving stores exactly these.
        /// </summary>
        public List<ChannelWrapper> GetCurrentChannels()
        {
            List<ChannelWrapper> _channels = new List<ChannelWrapper>();
            foreach (ChannelWrapper channel in this.eventmanager.GetChannels())
            {
                if (channel.IsSelected)
                {
                    _channels.Add(channel);
                }
            }
            return _channels;
        }

        /// <summary>
        /// Collects the enabled filters in scope, show, hide order. A filter that appears in more
        /// than one list is added once for each list.
        /// </summary>
        public List<ItemViewerFilter> GetCurrentFilters()
        {
            List<ItemViewerFilter> _selectedFilters = new List<ItemViewerFilter>();
            // Process scope filters first.
            foreach (ItemViewerFilter filter in this.ScopeFilters)
            {
                if (this.IsFilterEnabled(filter))
                {
                    _selectedFilters.Add(filter);
                }
            }

            // Then include filters.
            foreach (ItemViewerFilter filter in this.ShowFilters)
            {
                if (this.IsFilterEnabled(filter))
                {
                    _selectedFilters.Add(filter);
                }
            }

            //And at last exclude filters.
            foreach (ItemViewerFilter filter in this.HideFilters)
            {
                if (this.IsFilterEnabled(filter))
                {
                    _selectedFilters.Add(filter);
                }
            }
            return _selectedFilters;
        }

        public List<ChannelWrapper> GetAllChannels() {
            return this.eventmanager.GetChannels();
        }

        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            this.eventmanager.AddFilterStatus(filter, isEnabled);
        }

        public bool IsFilterEnabled(ItemViewerFilter filter)
        {
            return this.eventmanager.IsFilterEnabled(filter);
        }        
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Generates generic feed entries for the first two history bins.
        /// </summary>
        private void GenarateFeedEntries(HistoryItem[] getHistoryItems, bool showRelationship, Channel channelInfo, IItemViewerLabelProvider labelProvider, List<FeedListViewInput>[] ViewlistArray)
        {
            // historyCount advances together with i, so each entry's date label receives its bin
            // index.
            int historyCount = 0;
            for (int i = 0; i < 2 ; i++, historyCount++)
            {
                List<FeedListViewInput> _feedinput = new List<FeedListViewInput>();
                // Reads history items 0 and 1, so the array needs at least two elements; a shorter
                // one throws here, outside the per-item try.
                HistoryItem historyItem = getHistoryItems[i];
                if (historyItem.GetItemCount() == 0)
                {
                    // An empty history item still fills its slot with an empty list, so both slots
                    // of ViewlistArray are assigned.
                    ViewlistArray[i] = _feedinput;
                    continue;
                }
                foreach (Object item in historyItem.GetItems())
                {
                    try
                    {
                        ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());

                        if (labelProvider != null)
                        {
                            labelProvider.UpdateLabel(label, item);
                        }
                        else
                        {
                            UpdateLabelLocally(label, item);
                        }

                        // Only NewsitemAggregationBin items produce an entry, built from the bin's
                        // most recent news item. Other items, and bins with no recent item, are
                        // dropped after their label is filled.
                        if (item is NewsitemAggregationBin)
                        {
                            NewsItemWrapper feedItem = ((NewsitemAggregationBin)item).GetMostRecent();
                            if (feedItem != null)
                            {
                                var viewInput = new FeedListViewInput(label, showRelationship, feedItem, channelInfo);
                                // Dates in 1990 or earlier, such as the default DateTime of year
                                // 1, are treated as unset and leave DateLabel unchanged.
                                if (label.Date.Year > 1990) // not a default date
                                {
                                    //Choose a label string that illustrate the datetime						
                                    viewInput.DateLabel = GetLabelString(label.Date, historyCount);
                                }
                                _feedinput.Add(viewInput);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FeedListViewDataModel: GenarateFeedEntries(): News item could not be added to FeedInputs" + ex);
                    }
                }
                ViewlistArray[i] = _feedinput;
            }
        }

        /// <summary>
        /// Generates generic feed entries for all 100 items per channel.
        /// 
        /// Should be final as we currently only have list view, but we might add kanban board etc.
        /// </summary>
        private void GenarateFeedEntries(HistoryItem[] getHistoryItems, bool showRelationship, Channel channelInfo, IItemViewerLabelProvider labelProvider, SortedDictionary<int, List<FeedListViewInput>> viewListMap)
        {
            // Processing is capped at the first 100 history items; with 40 history items, only
            // indices 0 to 39 are read.
            int arraylen = 100;
            if (getHistoryItems.Length < 100)
            {
                arraylen = getHistoryItems.Length;
            }
            for (int i = 0; i < arraylen; i++)
            {
                // Every processed index gets a list, even an empty one, so the map has a key for
                // each index reached by any channel.
                if (!viewListMap.ContainsKey(i))
                {
                    viewListMap.Add(i, new List<FeedListViewInput>());
                }
                HistoryItem historyItem = getHistoryItems[i];
                if (historyItem.GetItemCount() > 0)
                {
                    foreach (Object item in historyItem.GetItems())
                    {
                        // Each item has its own try, so a failing item is logged and skipped while
                        // the rest of the bin is still added.
                        try
                        {
                            ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());

                            if (labelProvider != null)
                            {
                                labelProvider.UpdateLabel(label, item);
                            }
                            else
                            {
                                UpdateLabelLocally(label, item);
                            }

                            if (item is NewsitemAggregationBin)
                            {
                                NewsItemWrapper feedItem = ((NewsitemAggregationBin)item).GetMostRecent();
                                if (feedItem != null)
                                {
                                    var viewInput = new FeedListViewInput(label, showRelationship, feedItem, channelInfo);
                                    // Same date rule as the other overload, with the bin index
                                    // passed as the history argument.
                                    if (label.Date.Year > 1990) // not a default date
                                    {
                                        //Choose a label string that illustrate the datetime						
                                        viewInput.DateLabel = GetLabelString(label.Date, i);
                                    }
                                    viewListMap[i].Add(viewInput);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FeedListViewDataModel: GenarateFeedEntries(): News item could not be added to FeedInputs" + ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Genarate string which will be displayed for date.
        /// </summary>
        /// <param name="date">Date of event</param>
        /// <param name="history">inder of HistoryBin for which label is to be generated.</param>
        /// <returns>Returns appropriate string for display. </returns>
        private String GetLabelString(DateTime date, int history)
        {
            // The text comes from HistoryBin's readable difference between the date and now.
            return HistoryBin.getReadableTimeDif(date);
        }

        /// <summary>
        /// Genarates short date format for display
        /// </summary>
        /// <param name="date">DateTime: Date o event</param>
        /// <returns>Returns only short date format without the date part.</returns>
        private String ShortDateFormat(System.DateTime date)
        {
            // The standard "t" specifier gives the current culture's short time pattern, with no
            // date part.
            return String.Format("{0:t}", date);
        }

        /// <summary>
        /// Genarates short date format for display
        /// </summary>
        /// <param name="date">DateTime: Date o event</param>
        /// <returns>Returns only short date format without time part.</returns>
        private String MediumDateFormat(System.DateTime date)
        {
            // The standard "f" specifier gives the current culture's long date followed by its
            // short time.
            return String.Format("{0:f}", date);
        }

        /// <summary>
        /// Fills the label from the most recent news item of the aggregation bin.
        /// </summary>
        private void UpdateLabelLocally(ItemViewerLabel label, object element)
        {
            // Elements that are not aggregation bins, and bins without a most recent item, leave
            // the label as created.
            if (element is NewsitemAggregationBin)
            {
                NewsItemWrapper wrapper = ((NewsitemAggregationBin)element).GetMostRecent();

                if (wrapper != null)
                {
                    // The title gets an item count prefix when the bin aggregates several news
                    // items; see getTitle.
                    label.Title = getTitle((NewsitemAggregationBin)element);
                    label.Link = wrapper.Handle.getLink();
                    label.Image = GetImage(wrapper);
                    label.SecondaryImage = GetSecondaryImage(wrapper);
                    label.SecondaryImageTooltip = GetSecondaryImageToolTip(wrapper);
                    // This date is what the 1990 check in GenarateFeedEntries tests before a
                    // DateLabel is set.
                    label.Date = wrapper.LastUpdateDate;
                }
            }
        }

        private Uri GetImage(NewsItemWrapper newsItemWrapper)
        {
            // Looks up an icon by the news item's category and falls back to the generic news icon
            // when none is registered.
            String category = newsItemWrapper.Handle.getCategory();
            Uri imageUri = FeedsIconRegistry.INSTANCE.GetImageUri(category);
            if (imageUri == null)
            {
                imageUri = FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON);
            }
            return imageUri;
        }

        private Uri GetSecondaryImage(NewsItemWrapper newsItemWrapper)
        {
            // A null wrapper leaves relation null, which is then passed on to
            // GetSecondaryImageUri.
            string relation = null;
            if (newsItemWrapper != null)
            {
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }
            return FeedsUtils.GetSecondaryImageUri(relation);        
        }

        private string GetSecondaryImageToolTip(NewsItemWrapper newsItemWrapper)
        {
            string relation = null;
            if (newsItemWrapper != null)
            {
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }
            // With no relation the tooltip is empty; otherwise the relation name is formatted into
            // the resource string.
            if (!string.IsNullOrEmpty(relation))
            {
                return string.Format(FeedsResources.DefaultItemViewLabelProvider_RELATION, relation);
            }
            else
            {
                return string.Empty;
            }
        }

        private String getTitle(NewsitemAggregationBin element)
        {
            String title = string.Empty;
            if (element == null){
                return title;
            }
            // A bin with several items gets a count prefix; for example, three items give "[3] "
            // before the title, and a single item gets none.
            if (element.GetItems().Count > 1)
            {
                title = "[" + element.GetItems().Count + "] ";
            }
            NewsItemWrapper mostRecent = element.GetMostRecent();
            if (mostRecent != null)
            {
                // The news item's title is parsed as XML text and reduced to plain text before it
                // is appended.
                title += XMLString.createFromXMLText(mostRecent.Handle.getTitle()).getPlainText();
            }
            return title;            
        }

        #endregion
    }
}
