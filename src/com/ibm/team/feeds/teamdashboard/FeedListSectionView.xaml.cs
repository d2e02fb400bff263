/*
 * Shows a dashboard section that lists feed entries, or a placeholder page in their place.
 * LoadData and Refresh start a run on an OperationRunner: FetchResult has the shared
 * FeedListViewDataModel rebuild its FeedInputs. UpdateView then copies those entries into
 * FeedViewInputs, which the list box is bound to, and picks the page from the model's
 * ShowInitialPage flag. Each finished, failed or cancelled run schedules the next one after the
 * model's RefreshInterval minutes, so polling continues until a run is cancelled.
 * UpdateSectionPreferences writes the model's channels, filters and the expander's state back into
 * the section's persisted preference.
 */
using com.ibm.team.foundation.ui.usercontrols.expander;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.teamdashboard.events;

using System.Windows.Input;
using com.ibm.team.foundation.ui.util;
using System.Windows.Media;
using com.ibm.team.foundation.ui.themes;
using System.Collections.ObjectModel;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.text;
using System.Windows.Threading;
using com.ibm.team.feeds.model;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Interaction logic for FeedListSectionView.xaml
    /// </summary>
    public partial class FeedListSectionView : UserControl, IExpanderEmbeddedControl
    {
        /// <summary>
        /// Shared with the caller; it holds the channels, the filters and the FeedInputs that
        /// UpdateView copies into FeedViewInputs after each fetch.
        /// </summary>
        public FeedListViewDataModel DataModel { get; private set; }

        /// <summary>
        /// Records which page is currently in Content, so ShowInitialPage and ShowResultPage
        /// replace Content only when the page actually changes.
        /// </summary>
        private bool showingInitialPage = false;

        /// <summary>
        /// Returns default page/content component to be displayed
        /// </summary>
        public UserControl InitialPage { get; set; }

        /// <summary>
        /// Returns status of current page.
        /// </summary>
        public bool ShowingInitialPage { get { return showingInitialPage; } }

        /// <summary>
        /// Returns or sets reference to current expaner item which holds embedded control
        /// </summary>
        public AbstractExpanderItem ParentExpanderItem { get; set; }

        /// <summary>
        /// Set as the DataContext of FeedEntriesListBox; each successful UpdateView empties it and
        /// refills it from DataModel.FeedInputs.
        /// </summary>
        public ObservableCollection<FeedListViewInput> FeedViewInputs;

        /// <summary>
        /// These brushes are static, so constructing any section replaces them for all instances
        /// with the current theme's colours.
        /// </summary>
        public static SolidColorBrush FontDarkBlue;
        public static SolidColorBrush FontWindowText;
        /// <summary>
        /// Drives both immediate and timed fetches; RefreshData and ScheduleNextRefresh cancel any
        /// pending run before starting or scheduling another.
        /// </summary>
        private readonly OperationRunner<object, object> runner;
        public FeedListSectionView(FeedListViewDataModel data)
        {
            InitializeComponent();
            FontDarkBlue = (SolidColorBrush)ThemeColorProvider.GetThemedColor("VizSurfaceSteelBlueDarkKey").Brush;
            FontWindowText = (SolidColorBrush)ThemeColorProvider.GetThemedColor("WindowTextKey").Brush;
            FeedViewInputs = new ObservableCollection<FeedListViewInput>();
            DataModel = data;         
                           
            FeedEntriesListBox.DataContext = FeedViewInputs;

            // Progress of each run is reported through a status bar viewer that shows the loading
            // text.
            this.runner = new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, FeedsResources.Loading_DashBoard));
            
            // The handler only updates the model, so a project area change appears in the list at
            // the next refresh run.
            TeamDashboardEventMediator.Instance.TeamDashboardProjectAreaStatusChanged += new EventHandler<EventArgs>(OnTeamDashboardProjectAreaStatusChanged);
        }

        /// <summary>
        /// Initializes channels and filters and loads the feed entries.
        /// </summary>
        public void LoadData()
        {            
            // Channels and filters must be set up before the first fetch, because FetchResult
            // reads the channels from the model.
            DataModel.InitializeChannelsandFilters();
            RefreshData();
        }

        /// <summary>
        /// Utilized when data model changes due to either addition or removal of work-items.
        /// Calls UpdateView everytime items are changed. 
        /// </summary>
        public void Refresh()
        {
            RefreshData();
        }

        /// <summary>
        /// Provides functionality to collapse content when needed.
        /// </summary>
        public void CollapseContent()
        {
        }


        /// <summary>
        /// Provides functionality to expand content when needed.
        /// </summary>
        public void ExpandContent()
        {
        }

        /// <summary>
        /// Provides functionality to refresh  data when filter or
        /// project repository bundle changes. 
        /// </summary>
        public void RefreshFromCachedData()
        { 
        }

        /// <summary>
        /// Supplied by the hosting expander; until it is set, SetBusy does nothing.
        /// </summary>
        private DynamicContentExpanderItem.SetEmbeddedControlStatus statusChangeDelegate;

        public void SetControlStatusChangeDelegate(DynamicContentExpanderItem.SetEmbeddedControlStatus statusDelegate)
        {
            this.statusChangeDelegate = statusDelegate;
        }

        /// <summary>
        /// Utilized to update preference when changes are made.
        /// </summary>
        /// <param name="isUpdateChildrenTrue">Needed to specify whether child elements 
        /// are to be updated.</param>
        public void UpdatePreference(bool isUpdateChildrenTrue)
        {
            UpdateSectionPreferences(this.ParentExpanderItem, this, isUpdateChildrenTrue);
        }

        private void RefreshData()
        {
            // Cancelling first stops a scheduled refresh from firing right after this immediate
            // one.
            if (runner.CanCancel)
            {
                runner.Cancel();
            }

            runner.Run(FetchResult, null, UpdateView);
        }

        private void ScheduleNextRefresh()
        {
            if (runner.CanCancel)
            {
                runner.Cancel();
            }
            // RefreshInterval is in minutes; for example, 3 gives 3 * 60 * 1000 = 180000 ms before
            // the next fetch.
            int ms = DataModel.RefreshInterval * 60 * 1000;
            runner.Schedule(ms,FetchResult, null, UpdateView);
        }

        /// <summary>
        /// Marks the section busy, then has the model rebuild FeedInputs from its selected
        /// channels. The returned value is null; UpdateView reads the model instead of this result.
        /// </summary>
        private List<ResultSetDTO> FetchResult(object input, IProgressMonitor monitor)
        {
            SetBusy(true);
            DataModel.PopulateFeedEntriesFromChannels();
            return null;
        }

        private void UpdateView(object input, object result, bool isCancelled, Exception error)
        {
            // On cancel or error the list keeps its current entries, but the busy state is cleared
            // and the next refresh is still scheduled.
            if (isCancelled || error != null)
            {
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to fetch data for event: " + error);
                }
                SetBusy(false);
                ScheduleNextRefresh();
                return;
            }
            try
            {       
                // Clearing first means a model with no entries produces an empty list rather than
                // stale ones.
                FeedViewInputs.Clear();
                if (DataModel.ShowInitialPage)
                {
                    ShowInitialPage();                    
                }
                else
                {
                    foreach (FeedListViewInput output in DataModel.FeedInputs)
                    {
                        FeedViewInputs.Add(output);                                                
                    }
                    ShowResultPage();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Exception while updating data : " + e);
            }
            // Reached both after success and after a caught exception, so the busy state is
            // cleared and the refresh cycle continues in both cases.
            SetBusy(false);
            ScheduleNextRefresh();            
        }

        /// <summary>
        /// Displays the initial page in place of the feed list.
        /// </summary>
        private void ShowInitialPage()
        {
            if (!showingInitialPage)
            {
                this.Content = this.InitialPage;
                showingInitialPage = true;                
            }
        }

        /// <summary>
        /// Displays the feed list in place of the initial page.
        /// </summary>
        private void ShowResultPage()
        {
            // Only the switch from the initial page to the list also sets the model's
            // RefreshInterval to 3 minutes, which ScheduleNextRefresh and the saved preference
            // then use.
            if (showingInitialPage)
            {
                // EventViewGrid holds the list; putting it back into Content reverses
                // ShowInitialPage.
                this.Content = this.EventViewGrid;
                showingInitialPage = false;
                // Change the refresh interval
                DataModel.RefreshInterval = 3;
            }
        }

       

        private void SetBusy(bool isBusy)
        {
            if (this.statusChangeDelegate != null)
            {
                this.statusChangeDelegate(isBusy);
            }
        }

        /// <summary>
        /// An item whose category is in the feed manager's skip list is not opened as a news item;
        /// the caller opens the feed link instead.
        /// </summary>
        private bool CanOpenNewsitem(NewsItem item, String repositoryUrl)
        {
            if (FeedManager.getDefault().SkipItemCategories.Contains(item.getCategory()))
            {
                return false;
            }
            return CanOpenNewsitem(item.getLink(), repositoryUrl);
        }

        /// <summary>
        /// Returns false when the link matches the contributor resource path under the repository
        /// base URI, which marks the link as pointing to a user. Any other link can be opened as an
        /// item. Both strings must be absolute URIs, otherwise the Uri constructor throws.
        /// </summary>
        private bool CanOpenNewsitem(String url, String repositoryUrl)
        {
            var itemUri = new Uri(url);
            var myRepository = new Uri(repositoryUrl);
            var userPattern = new UriTemplate("resource/itemName/com.ibm.team.repository.Contributor/{$user}");
            var userMatch = userPattern.Match(myRepository, itemUri);
            if (userMatch != null)
                return false;
            return true;
        }       

        /// <summary>
        /// Dispatcher.Invoke runs RefreshData synchronously on the control's dispatcher thread,
        /// even when the change is raised on another thread.
        /// </summary>
        void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(this.Dispatcher != null)
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(this.RefreshData));
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double clicks on a list box item are handled; a click anywhere else returns
            // without marking the event handled.
            var item = EventUtil.getSourceListViewItem<ListBoxItem>(e);
            if (item == null)
            {
                return;
            }
            FeedListViewInput feedItem = FeedEntriesListBox.SelectedItem as FeedListViewInput;
            if (feedItem == null)
            {
                e.Handled = true;
                return;
            }
            // The entry is marked read before it is opened, whichever way it is opened.
            feedItem.MarkRead(true);
            // News items open through the news item and its repository; skipped categories and
            // user links fall back to the plain feed link.
            if (CanOpenNewsitem(feedItem.NewsItemObject, feedItem.RepositoryId))
            {
                VisualStudioFeedsUtils.OpenItem(feedItem.NewsItemObject, feedItem.RepositoryId);
            }
            else {
                VisualStudioFeedsUtils.OpenItem(feedItem.FeedLink);
            }
        }

        private void OnTeamDashboardProjectAreaStatusChanged(object sender, EventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "refreshing data on project area state change ");
            // Clearing ShowInitialPage makes the next UpdateView show the list instead of the
            // placeholder.
            this.DataModel.UpdateChannelsOnProjectAreaChange();
            this.DataModel.ShowInitialPage = false;            
        }

        private void RefreshInThread()
        {
            if (Dispatcher.CurrentDispatcher != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(this.RefreshData));
            }
        }

        /// <summary>
        /// Writes the section's state into the preference that the persistence manager holds for
        /// this expander, then saves through UpdatePreferences. If no preference exists for the
        /// expander, nothing is written or saved.
        /// </summary>
        public static void UpdateSectionPreferences(AbstractExpanderItem expander, FeedListSectionView view, bool isUpdateChildrenTrue)
        {
            FeedListViewDataModel model = view.DataModel;
            TeamDashboardPersistenceManager pm = TeamDashboardPersistenceManager.Instance;
            UserPreference preference = pm.GetPreferenceForSection(expander);
            if (preference == null)
            {
                return;
            }
            // When asked, the preference is cleared and its channel and filter children are
            // rebuilt from the model; otherwise only the values at the end of the method are
            // written.
            if (isUpdateChildrenTrue)
            {
                // Update channels.
                preference.Clear();
                // A single counter runs across channels and all three filter kinds. For example, 2
                // channels, 1 show filter and 1 hide filter receive orders 1, 2, 3 and 4.
                int order = 1;
                // Only selected channels are saved, because GetCurrentChannels keeps just those
                // with IsSelected set.
                foreach (var channel in model.GetCurrentChannels())
                {
                    UserPreference childPrefrence = new UserPreference("newschannel");
                    childPrefrence.Put("repository", channel.ChannelInfo.Info.RepositoryId);
                    childPrefrence.Put("projectAreaUUID", channel.ChannelInfo.Info.ProjectAreaId);
                    childPrefrence.Put("URL", channel.ChannelInfo.getUrl());
                    childPrefrence.Put("order", order.ToString());
                    order++;
                    preference.AddChildPreference(childPrefrence);
                }
                

                // Filters       
                foreach (var includefilter in model.ShowFilters)
                {
                    UserPreference childPrefrence = new UserPreference("newsfilter");
                    childPrefrence.Put("filterid", includefilter.Id);
                    childPrefrence.Put("filtertype", "showtype");
                    // The enabled state is stored as bool.ToString(), which gives "True" or
                    // "False".
                    childPrefrence.Put("filterstatus", (model.IsFilterEnabled(includefilter)).ToString());
                    childPrefrence.Put("order", order.ToString());
                    order++;
                    preference.AddChildPreference(childPrefrence);
                }

                foreach (var excludefilter in model.HideFilters)
                {
                    UserPreference childPrefrence = new UserPreference("newsfilter");
                    childPrefrence.Put("filterid", excludefilter.Id);
                    childPrefrence.Put("filtertype", "excludetype");
                    childPrefrence.Put("filterstatus", (model.IsFilterEnabled(excludefilter)).ToString());
                    childPrefrence.Put("order", order.ToString());
                    order++;
                    preference.AddChildPreference(childPrefrence);
                }

                foreach (var scopeFilter in model.ScopeFilters)
                {
                    UserPreference childPrefrence = new UserPreference("newsfilter");
                    childPrefrence.Put("filterid", scopeFilter.Id);
                    childPrefrence.Put("filtertype", "scopetype");
                    childPrefrence.Put("filterstatus", (model.IsFilterEnabled(scopeFilter)).ToString());
                    childPrefrence.Put("order", order.ToString());
                    order++;
                    preference.AddChildPreference(childPrefrence);
                }
            }            
            
            // These values are written on every call, whether or not the children were rebuilt.
            preference.Put("name", expander.Name);
            preference.Put("refreshInterval", model.RefreshInterval.ToString());
            preference.Put("priority", expander.Priority.ToString());
            preference.Put("visibility", expander.SectionVisible.ToString());
            preference.Put("expanded", expander.Expanded.ToString());
            preference.Put("relationship", model.ShowRelationship.ToString());            
            pm.UpdatePreferences();
        }
    }

    /// <summary>
    /// Returns the relation template for a FeedListViewInput whose ShowRelation is set, and the
    /// list template for every other item, including items that are not FeedListViewInput.
    /// </summary>
    public class TeamDashboardEventsSectionViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ListItemNodeDataTemplate { get; set; }
        public DataTemplate RelationlNodeDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FeedListViewInput && ((FeedListViewInput)item).ShowRelation)
            {
                return RelationlNodeDataTemplate;
            }
            else
            {
                return ListItemNodeDataTemplate;
            }
        }
    }

}
