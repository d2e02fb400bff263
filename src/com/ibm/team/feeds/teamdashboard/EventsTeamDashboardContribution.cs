/*
 * Builds the feed sections of the team dashboard and keeps their settings in user preferences. The
 * constructor subscribes to two mediators. When the dashboard loads, OnTeamDashboardLoaded first
 * builds the single event-log section, from its stored preference or from defaults, and then
 * rebuilds every stored event section. When a new section is requested, OnCreateNewEventSection
 * builds one and stores it at once. Each section is a FeedListViewDataModel shown by a
 * FeedListSectionView inside a DynamicContentExpanderItem, with a context menu wired to command
 * handlers. Stored nodes are read by the two GetPersisted parsers and written by
 * UpdateSectionPreferences, both using the same key constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using com.ibm.team.feeds.handlers;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.feeds.teamdashboard
{
    public class EventsTeamDashboardContribution
    {
        /// <summary>
        /// Shared by all instances. Each preference node created in UpdateSectionPreferences takes
        /// the next value as its id, starting from 1 when the type loads.
        /// </summary>
        private static int counter = 1;
        /// <summary>
        /// Attribute keys and child node types for section preference nodes. The readers and
        /// UpdateSectionPreferences must use the same strings, or stored sections come back with
        /// default values.
        /// </summary>
        public const string NAME = "name";
        public const string REFRESH_INTERVAL = "refreshInterval";
        public const string PRIORITY = "priority";
        public const string VISIBILITY = "visibility";
        public const string EXPANDED = "expanded";
        public const string RELATIONSHIP = "relationship";
        /// <summary>
        /// NEWSCHANNEL and NEWSFILTER are child node types under a section node. REPOSITORY,
        /// PROJECT_AREA_UUID and URL are attributes of a channel child.
        /// </summary>
        public const string NEWSCHANNEL = "newschannel";
        public const string REPOSITORY = "repository";
        public const string PROJECT_AREA_UUID = "projectAreaUUID";
        public const string URL = "URL";
        public const string NEWSFILTER = "newsfilter";
        public const string FILTER_ID = "filterid";
        public const string FILTER_STATUS = "filterstatus";
        public const string FILTER_TYPE = "filtertype";
        /// <summary>
        /// Values stored under FILTER_TYPE: show filters get FILTER_TYPE_SHOW, hide filters
        /// FILTER_TYPE_EXCLUDE and scope filters FILTER_TYPE_SCOPE.
        /// </summary>
        public const string FILTER_TYPE_SCOPE = "scopetype";
        public const string FILTER_TYPE_SHOW = "showtype";
        public const string FILTER_TYPE_EXCLUDE = "excludetype";
        /// <summary>
        /// Position of a channel or filter child. It is numbered from 1 across all children of one
        /// section when they are written.
        /// </summary>
        public const string ORDER = "order";

        /// <summary>
        /// Used when no interval is stored or the stored text does not parse, and for sections
        /// created from scratch.
        /// </summary>
        private const int DEFAULT_REFRESH_INTERVAL = 5;


        /// <summary>
        /// Creating an instance is what connects it to the dashboard: both handlers are subscribed
        /// here, and this class never removes them.
        /// </summary>
        public EventsTeamDashboardContribution()
        {
            // register for teamdashboard-page loaded
            ProcessUIEventMediator.DefaultInstance.TeamDashboardLoaded += OnTeamDashboardLoaded;
            //register for the events where new events sections can be created
            TeamDashboardEventMediator.Instance.AddNewEventSection += OnCreateNewEventSection;
        }


        /// <summary>
        /// On <seealso cref="ProcessUIEventMediator.TeamDashboardLoaded"/> event, create all eventsections for the news section.
        /// </summary>
        private List<AbstractExpanderItem> OnTeamDashboardLoaded(IProgressMonitor monitor)
        {
            // The event-log section and the stored sections each get a sub-monitor of 40 units,
            // and 30 more units are reported directly after each one.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            List<AbstractExpanderItem> contributions = new List<AbstractExpanderItem>();
            // The finally block closes the monitor even if a step throws, for example when
            // CheckCancel stops the load. The contributions list holds the event-log section
            // first, then the stored sections.
            try
            {
                CreatePredefinedEventLogSection(contributions, new SubProgressMonitor(monitor, 40));
                monitor.Worked(30);
                ProgressMonitorUtil.CheckCancel(monitor);
                CreatePersistedEventSections(contributions, new SubProgressMonitor(monitor, 40));
                ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Worked(30);
            }
            finally
            {
                monitor.Done();
            }
            return contributions;
        }

        /// <summary>
        /// creates the Eventlogsection for the news contribution
        /// </summary>
        private void CreatePredefinedEventLogSection(List<AbstractExpanderItem> contributions, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            try
            {
                // Only the first stored event-log preference is used, and any further ones are
                // ignored. With none (a null or empty array), the else branch builds a default
                // section and stores a new preference for it.
                UserPreference[] preferences = TeamDashboardPersistenceManager.Instance.GetPreferencesOfType(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT_LOG);
                UserPreference predefinednode = null;
                if (preferences != null && preferences.Length > 0)
                    predefinednode = preferences[0];
                if (predefinednode != null)
                {
                    //create section from persisted preference
                    String refreshAtt = predefinednode.Get(EventsTeamDashboardContribution.REFRESH_INTERVAL);
                    String visibilityAtt = predefinednode.Get(EventsTeamDashboardContribution.VISIBILITY);
                    String expandedAtt = predefinednode.Get(EventsTeamDashboardContribution.EXPANDED);
                    // Stored booleans are written with bool.ToString(), which gives "True" or
                    // "False", so the comparison ignores case. A missing value or any other value
                    // gives false.
                    bool relationship = !string.IsNullOrEmpty(predefinednode.Get(EventsTeamDashboardContribution.RELATIONSHIP)) && predefinednode.Get(EventsTeamDashboardContribution.RELATIONSHIP).Equals("true", StringComparison.InvariantCultureIgnoreCase);
                    //refresh interval
                    int refresh = DEFAULT_REFRESH_INTERVAL;
                    // TryParse sets refresh to 0 when it fails, so the default is put back. For
                    // example, a missing or "abc" value yields 5, while "12" yields 12.
                    if (!Int32.TryParse(refreshAtt, out refresh))
                    {
                        refresh = DEFAULT_REFRESH_INTERVAL;
                    }
                    // The parsers drop channel and filter children that lack required attributes,
                    // so the model may get fewer entries than are stored.
                    List<PersistedEventChannelInfo> channels = GetPersistedChannelInfofromPreference(predefinednode);
                    List<PersistedFilterOptionsInfo> filters = GetPersistedFilterInfofromPreference(predefinednode);
                    FeedListViewDataModel historyView = new FeedListViewDataModel(refresh, channels, filters, false);
                    historyView.ShowRelationship = relationship;
                    FeedListSectionView control = new FeedListSectionView(historyView);
                    monitor.Worked(10);
                    List<Control> defaultsectionMenu = new List<Control>();
                    // Priority 8 is fixed for the event-log section. The menu list is handed to
                    // the expander before it is filled, so its items are added after the expander
                    // already holds it.
                    DynamicContentExpanderItem eventLogexpanderitem = new DynamicContentExpanderItem(FeedsResources.TeamDashboard_Eventlogtitle, defaultsectionMenu, control, true, 8);
                    ProgressMonitorUtil.CheckCancel(monitor);
                    RoutedUICommand configCmd = new RoutedUICommand();
                    // One configure handler serves both the initial page's click and the Configure
                    // menu item, so both run the same command.
                    ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(eventLogexpanderitem, control, configCmd);
                    control.InitialPage = new FeedListSectionInitialPage(configHandler, historyView);
                    control.ParentExpanderItem = eventLogexpanderitem;
                    monitor.Worked(60);
                    // The event-log menu has no Delete item, unlike stored and new event sections,
                    // so this section cannot be removed from its menu.
                    defaultsectionMenu.Add(CreateShowRelationshipSectionMenuItem(eventLogexpanderitem, control, relationship));
                    defaultsectionMenu.Add(new Separator());
                    defaultsectionMenu.Add(CreateRefreshSectionMenuItem(control));
                    defaultsectionMenu.Add(new Separator());
                    defaultsectionMenu.Add(CreateConfigureSectionMenuItem(configHandler));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    eventLogexpanderitem.MenuVisible = Visibility.Visible;
                    // Expanded and visible states use the same case-insensitive "true" test. Any
                    // other stored text leaves the section collapsed or hidden.
                    eventLogexpanderitem.Expanded = !string.IsNullOrEmpty(expandedAtt) && expandedAtt.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                    // now added to expanders
                    eventLogexpanderitem.SectionVisible = !string.IsNullOrEmpty(visibilityAtt) && visibilityAtt.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                    contributions.Add(eventLogexpanderitem);
                    // Hands the existing stored node to the preference cache together with this
                    // expander, so no new node is created for it here.
                    UpdateSectionPreferenceInCache(eventLogexpanderitem, predefinednode);
                }
                else
                {
                    //create new section with default values
                    FeedListViewDataModel viewDataModel = new FeedListViewDataModel(DEFAULT_REFRESH_INTERVAL, false);
                    viewDataModel.ShowRelationship = false;
                    FeedListSectionView control = new FeedListSectionView(viewDataModel);
                    monitor.Worked(10);
                    List<Control> defaultsectionMenu = new List<Control>();
                    DynamicContentExpanderItem eventLogexpanderitem = new DynamicContentExpanderItem(FeedsResources.TeamDashboard_Eventlogtitle, defaultsectionMenu, control, true, 8);
                    ProgressMonitorUtil.CheckCancel(monitor);
                    RoutedUICommand configCmd = new RoutedUICommand();
                    ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(eventLogexpanderitem, control, configCmd);
                    control.InitialPage = new FeedListSectionInitialPage(configHandler, viewDataModel);
                    control.ParentExpanderItem = eventLogexpanderitem;
                    monitor.Worked(60);
                    defaultsectionMenu.Add(CreateShowRelationshipSectionMenuItem(eventLogexpanderitem, control, false));
                    defaultsectionMenu.Add(new Separator());
                    defaultsectionMenu.Add(CreateRefreshSectionMenuItem(control));
                    defaultsectionMenu.Add(new Separator());
                    defaultsectionMenu.Add(CreateConfigureSectionMenuItem(configHandler));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    eventLogexpanderitem.MenuVisible = Visibility.Visible;
                    eventLogexpanderitem.Expanded = true;
                    // now added to expanders
                    eventLogexpanderitem.SectionVisible = true;
                    contributions.Add(eventLogexpanderitem);
                    // Writes a preference for the default section. persisted is false, so the new
                    // node goes through AddPreference. ischannelfilterchanged is true, so the
                    // model's current channels and filters are written.
                    UpdateSectionPreferences(eventLogexpanderitem, control, false, true);
                }
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// creates all persisted event sections for a user
        /// </summary>
        private void CreatePersistedEventSections(List<AbstractExpanderItem> contributions, IProgressMonitor monitor)
        {
            // Progress: 10 units for reading the preferences, then each section reports 10 plus an
            // equal share of 90. For example, with three sections each one reports 10 + 30 = 40.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            UserPreference[] persistedConfigruations = TeamDashboardPersistenceManager.Instance.GetPreferencesOfType(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT);
            monitor.Worked(10);
            // A null array means nothing is rebuilt. An empty array skips the loop, and
            // workPerSection stays 0 so no division by zero occurs.
            if (persistedConfigruations != null)
            {
                int createWeightPerSection = 10;
                int totalWorkforSections = 90;
                int workPerSection = 0;
                if (persistedConfigruations.Length > 0)
                    workPerSection = totalWorkforSections / persistedConfigruations.Length;
                foreach (UserPreference node in persistedConfigruations)
                {
                    String sectionName = node.Get(NAME);
                    String refreshAtt = node.Get(REFRESH_INTERVAL);
                    String priorityAtt = node.Get(PRIORITY);
                    String visibilityAtt = node.Get(VISIBILITY);
                    String expandedAtt = node.Get(EXPANDED);
                    bool relationship = !string.IsNullOrEmpty(node.Get(EventsTeamDashboardContribution.RELATIONSHIP)) && node.Get(EventsTeamDashboardContribution.RELATIONSHIP).Equals("true", StringComparison.InvariantCultureIgnoreCase);
                    //refresh interval
                    int refresh = DEFAULT_REFRESH_INTERVAL;
                    if (!Int32.TryParse(refreshAtt, out refresh))
                    {
                        refresh = DEFAULT_REFRESH_INTERVAL;
                    }
                    //priority
                    int priority = 10;
                    // Stored sections without a valid priority get 10. TryParse zeroes the value
                    // on failure, hence the reset.
                    if (!Int32.TryParse(priorityAtt, out priority))
                    {
                        priority = 10;
                    }

                    List<PersistedEventChannelInfo> channels = GetPersistedChannelInfofromPreference(node);
                    List<PersistedFilterOptionsInfo> filters = GetPersistedFilterInfofromPreference(node);
                    // Building each section is guarded. A failure is logged at Info level and the
                    // remaining sections are still created. The failed section is simply absent
                    // from the dashboard, and nothing here removes its stored preference.
                    try
                    {
                        FeedListViewDataModel historyView = new FeedListViewDataModel(refresh, channels, filters, true);
                        historyView.ShowRelationship = relationship;
                        FeedListSectionView control = new FeedListSectionView(historyView);
                        List<Control> defaultsectionMenu = new List<Control>();
                        DynamicContentExpanderItem eventLogexpanderitem = new DynamicContentExpanderItem(sectionName, defaultsectionMenu, control, true, priority);
                        RoutedUICommand configCmd = new RoutedUICommand();
                        ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(eventLogexpanderitem, control, configCmd);
                        control.InitialPage = new FeedListSectionInitialPage(configHandler, historyView);
                        control.ParentExpanderItem = eventLogexpanderitem;
                        defaultsectionMenu.Add(CreateShowRelationshipSectionMenuItem(eventLogexpanderitem, control, relationship));
                        defaultsectionMenu.Add(new Separator());
                        defaultsectionMenu.Add(CreateRefreshSectionMenuItem(control));
                        // Stored event sections get a Delete item, placed right after Refresh.
                        defaultsectionMenu.Add(CreateDeleteSectionMenuItem(eventLogexpanderitem));
                        defaultsectionMenu.Add(new Separator());
                        defaultsectionMenu.Add(CreateConfigureSectionMenuItem(configHandler));
                        eventLogexpanderitem.MenuVisible = Visibility.Visible;
                        eventLogexpanderitem.Expanded = !string.IsNullOrEmpty(expandedAtt) && expandedAtt.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                        eventLogexpanderitem.SectionVisible = !string.IsNullOrEmpty(visibilityAtt) && visibilityAtt.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                        contributions.Add(eventLogexpanderitem);
                        UpdateSectionPreferenceInCache(eventLogexpanderitem, node);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "unable to create section: " + sectionName + ":" + e);
                    }
                    // Progress is reported whether the section was built or failed.
                    monitor.Worked(createWeightPerSection + workPerSection);
                }
            }
        }
        /// <summary>
        /// creates a menu item to refresh a section
        /// </summary>

        private MenuItem CreateRefreshSectionMenuItem(IExpanderEmbeddedControl control)
        {
            // Each menu item gets its own RoutedUICommand bound on the item itself. Executing it
            // from this item therefore reaches this section's handler and not another section's.
            RoutedUICommand refreshCmd = new RoutedUICommand();
            MenuItem m = new MenuItem()
            {
                Header = FeedsResources.Title_Refresh,
                Command = refreshCmd,
                Icon = FeedImagePool.GetIconImage("refresh.gif")
            };

            RefreshSectionCommandHandler refreshHandler = new RefreshSectionCommandHandler(control);
            m.CommandBindings.Add(new CommandBinding(
                    refreshCmd,
                    refreshHandler.CmdExecuted,
                    refreshHandler.CmdCanExecute
                ));
            return m;
        }
        /// <summary>
        /// creates a menu item to show a relationship
        /// </summary>

        private MenuItem CreateShowRelationshipSectionMenuItem(DynamicContentExpanderItem expander, FeedListSectionView view, bool isCheck)
        {
            // The handler owns the command and its binding. The item is checkable and starts
            // checked when the section currently shows relationships.
            RoutedUICommand command = new RoutedUICommand();
            ShowRelationshipEventSectionCommandHandler showrelationhandler = new ShowRelationshipEventSectionCommandHandler(expander, view, command);
            MenuItem m = new MenuItem()
            {
                Header = FeedsResources.TeamDashboard_ShowRelationship,
                Command = showrelationhandler.Command,
                IsCheckable = true,
                IsChecked = isCheck,
                CommandBindings = { showrelationhandler.Binding }
            };

            return m;
        }
        /// <summary>
        /// Creates a menu item to delete a section
        /// </summary>
        private MenuItem CreateDeleteSectionMenuItem(AbstractExpanderItem expanderItem)
        {
            // Same pattern as Refresh: a private command, bound on the item to a
            // DeleteSectionHandler for this expander.
            RoutedUICommand deleteCmd = new RoutedUICommand();
            MenuItem m = new MenuItem()
            {
                Header = FeedsResources.Delete_Menu,
                Command = deleteCmd,
                Icon = FeedImagePool.GetIconImage("delete.gif")
            };

            DeleteSectionHandler deleteHandler = new DeleteSectionHandler(expanderItem);
            m.CommandBindings.Add(new CommandBinding(
                    deleteCmd,
                    deleteHandler.CmdExecuted,
                    deleteHandler.CmdCanExecute
                ));
            return m;
        }
        /// <summary>
        /// creates a menu item to configure a section
        /// </summary>

        private MenuItem CreateConfigureSectionMenuItem(CommandHandler handler)
        {
            // Uses the handler's existing command and binding rather than a new command, so the
            // menu item and the initial page trigger the same handler.
            MenuItem m = new MenuItem()
            {
                Header = FeedsResources.ConfigureSectionActionTitle,
                Command = handler.Command,
                CommandBindings = { handler.Binding }
            };
            return m;
        }


        /// <summary>
        /// retrieves the channnel information from a preference
        /// </summary>
        private List<PersistedEventChannelInfo> GetPersistedChannelInfofromPreference(UserPreference node)
        {
            // Only children of the channel type are read. A child needs both a URL and a
            // repository to count, while a missing project area is passed on as it is.
            UserPreference[] channelnodes = node.GetAllChildPreferencesOfType(NEWSCHANNEL);
            List<PersistedEventChannelInfo> channels = new List<PersistedEventChannelInfo>(channelnodes.Length);
            foreach (UserPreference channelnode in channelnodes)
            {
                String repository = channelnode.Get(REPOSITORY);
                String projectArea = channelnode.Get(PROJECT_AREA_UUID);
                String url = channelnode.Get(URL);
                if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(repository))
                {
                    PersistedEventChannelInfo info = new PersistedEventChannelInfo(url, projectArea, repository);
                    channels.Add(info);
                }
            }
            return channels;
        }

        /// <summary>
        /// retrieves the filted information from a preference
        /// </summary>
        private List<PersistedFilterOptionsInfo> GetPersistedFilterInfofromPreference(UserPreference node)
        {
            // A filter child needs an id and a type. The status text may be missing and is passed
            // on unchanged; when written here it comes from bool.ToString().
            UserPreference[] filternodes = node.GetAllChildPreferencesOfType(NEWSFILTER);
            List<PersistedFilterOptionsInfo> filters = new List<PersistedFilterOptionsInfo>(filternodes.Length);
            foreach (UserPreference filternode in filternodes)
            {
                String filterid = filternode.Get(FILTER_ID);
                String filtertype = filternode.Get(FILTER_TYPE);
                String filterstatus = filternode.Get(FILTER_STATUS);
                if (!string.IsNullOrEmpty(filterid) && !string.IsNullOrEmpty(filtertype))
                {
                    PersistedFilterOptionsInfo info = new PersistedFilterOptionsInfo(filterid, filtertype, filterstatus);
                    filters.Add(info);
                }
            }
            return filters;
        }

        /// <summary>
        /// updates the preference node in the cached preferences for a given expander.
        /// </summary>
        public static void UpdateSectionPreferenceInCache(DynamicContentExpanderItem expander, UserPreference preference)
        {
            // Only forwards to the persistence manager. It is used when a section is rebuilt from
            // a node that already exists.
            TeamDashboardPersistenceManager.Instance.UpdatePreferenceInCache(expander, preference);
        }
        /// <summary>
        /// update preferences for a given Expander
        /// </summary>
        public static void UpdateSectionPreferences(DynamicContentExpanderItem expander, FeedListSectionView view, bool persisted, bool ischannelfilterchanged)
        {

            // hasToadd marks a node created in this call. It decides whether old children are
            // cleared and how the node is handed to the manager at the end.
            bool hasToadd = false;
            FeedListViewDataModel historyView = view.DataModel;
            TeamDashboardPersistenceManager manager = TeamDashboardPersistenceManager.Instance;
            //Preference node for the given expander, create new one if not found
            UserPreference newExpander = manager.GetPreferenceForSection(expander);
            if (null == newExpander)
            {
                hasToadd = true;
                // A new node takes its type from the model: news sections become
                // SECTION_TYPE_EVENT and others SECTION_TYPE_EVENT_LOG, which are the types the
                // two load methods query. The id comes from the static counter.
                newExpander = historyView.IsnewsSection ? new UserPreference(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT, (counter++).ToString()) : new UserPreference(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT_LOG, (counter++).ToString());
            }
            //update channels and filters if changed
            if (ischannelfilterchanged)
            {
                // An existing node loses all its children before the current ones are written, so
                // channels or filters removed in the view do not remain stored. A new node has
                // nothing to clear.
                if (!hasToadd)
                {
                    newExpander.Clear(); //delete all child nodes first
                }
                // This local ORDER sequence is separate from the static counter. It starts at 1 on
                // every save and runs across all children: for example, two channels, one show
                // filter and one hide filter get orders 1, 2, 3 and 4.
                int counter = 1;
                //persist selected channels
                foreach (ChannelWrapper channel in historyView.GetCurrentChannels())
                {
                    UserPreference channelNode = new UserPreference(EventsTeamDashboardContribution.NEWSCHANNEL);
                    channelNode.Put(EventsTeamDashboardContribution.REPOSITORY, channel.ChannelInfo.Info.RepositoryId);
                    channelNode.Put(EventsTeamDashboardContribution.PROJECT_AREA_UUID, channel.ChannelInfo.Info.ProjectAreaId);
                    channelNode.Put(EventsTeamDashboardContribution.URL, channel.ChannelInfo.getUrl());
                    channelNode.Put(EventsTeamDashboardContribution.ORDER, (counter++).ToString());
                    newExpander.AddChildPreference(channelNode);
                }
                //persist show filters and status
                foreach (ItemViewerFilter filter in historyView.ShowFilters)
                {
                    UserPreference filterNode = new UserPreference(EventsTeamDashboardContribution.NEWSFILTER);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_ID, filter.Id);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_TYPE, EventsTeamDashboardContribution.FILTER_TYPE_SHOW);
                    // Status is written with bool.ToString(), so it reads "True" or "False".
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_STATUS, historyView.IsFilterEnabled(filter).ToString());
                    filterNode.Put(EventsTeamDashboardContribution.ORDER, (counter++).ToString());
                    newExpander.AddChildPreference(filterNode);
                }
                //persist hide filters and status
                foreach (ItemViewerFilter filter in historyView.HideFilters)
                {
                    UserPreference filterNode = new UserPreference(EventsTeamDashboardContribution.NEWSFILTER);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_ID, filter.Id);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_TYPE, EventsTeamDashboardContribution.FILTER_TYPE_EXCLUDE);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_STATUS, historyView.IsFilterEnabled(filter).ToString());
                    filterNode.Put(EventsTeamDashboardContribution.ORDER, (counter++).ToString());
                    newExpander.AddChildPreference(filterNode);
                }
                //persist scope filters and status
                foreach (ItemViewerFilter filter in historyView.ScopeFilters)
                {
                    UserPreference filterNode = new UserPreference(EventsTeamDashboardContribution.NEWSFILTER);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_ID, filter.Id);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_TYPE, EventsTeamDashboardContribution.FILTER_TYPE_SCOPE);
                    filterNode.Put(EventsTeamDashboardContribution.FILTER_STATUS, historyView.IsFilterEnabled(filter).ToString());
                    filterNode.Put(EventsTeamDashboardContribution.ORDER, (counter++).ToString());
                    newExpander.AddChildPreference(filterNode);
                }
            }
            //persist additional from expander
            newExpander.Put(EventsTeamDashboardContribution.NAME, expander.Name);
            newExpander.Put(EventsTeamDashboardContribution.REFRESH_INTERVAL, historyView.RefreshInterval.ToString());
            newExpander.Put(EventsTeamDashboardContribution.PRIORITY, expander.Priority.ToString());
            newExpander.Put(EventsTeamDashboardContribution.VISIBILITY, expander.SectionVisible.ToString());
            newExpander.Put(EventsTeamDashboardContribution.EXPANDED, expander.Expanded.ToString());
            newExpander.Put(EventsTeamDashboardContribution.RELATIONSHIP, historyView.ShowRelationship.ToString());
            //update or add preferences
            if (hasToadd)
            {
                // A new node is either paired in the cache (persisted true) or added as a new
                // preference (persisted false). An existing node was edited in place, so only a
                // general save is requested.
                if (persisted)
                    manager.UpdatePreferenceInCache(expander, newExpander);
                else
                    manager.AddPreference(expander, newExpander);
            }
            else
            {
                manager.UpdatePreferences();
            }
        }
        /// <summary>
        /// creates a new section and stores a pre-defined set of options
        /// </summary>

        private AbstractExpanderItem CreateNewEventSection(string sectionName, int refreshInterval, int priority, bool isExpanded, IProgressMonitor monitor)
        {
            // This method does not call Done on the monitor; OnCreateNewEventSection does that
            // after storing the section.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            FeedListViewDataModel historyView = new FeedListViewDataModel(refreshInterval, null, null, true);
            historyView.ShowRelationship = false;
            FeedListSectionView control = new FeedListSectionView(historyView);
            monitor.Worked(10);
            List<Control> defaultsectionMenu = new List<Control>();
            DynamicContentExpanderItem eventLogexpanderitem = new DynamicContentExpanderItem(sectionName, defaultsectionMenu, control, true, priority);
            RoutedUICommand configCmd = new RoutedUICommand();
            ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(eventLogexpanderitem, control, configCmd);
            control.InitialPage = new FeedListSectionInitialPage(configHandler, historyView);
            control.ParentExpanderItem = eventLogexpanderitem;
            monitor.Worked(50);
            defaultsectionMenu.Add(CreateShowRelationshipSectionMenuItem(eventLogexpanderitem, control, false));
            defaultsectionMenu.Add(new Separator());
            defaultsectionMenu.Add(CreateRefreshSectionMenuItem(control));
            defaultsectionMenu.Add(CreateDeleteSectionMenuItem(eventLogexpanderitem));
            defaultsectionMenu.Add(new Separator());
            defaultsectionMenu.Add(CreateConfigureSectionMenuItem(configHandler));
            eventLogexpanderitem.MenuVisible = Visibility.Visible;
            eventLogexpanderitem.Expanded = isExpanded;
            // now added to expanders
            eventLogexpanderitem.SectionVisible = true;
            return eventLogexpanderitem;
        }

        /// <summary>
        /// on call of Add Event Section method of the <seealso cref="TeamDashboardEventMediator"/> a new
        /// event section is created.
        /// </summary>
        private List<AbstractExpanderItem> OnCreateNewEventSection(IProgressMonitor monitor)
        {
            // New sections get the default title, interval 5 and priority 15, and start expanded.
            AbstractExpanderItem expanderItem = CreateNewEventSection(FeedsResources.TeamDashboard_EventSectiontitle, EventsTeamDashboardContribution.DEFAULT_REFRESH_INTERVAL, 15, true, monitor);
            // The section is stored at once through AddPreference (persisted false), with its
            // current channels and filters written. The casts match what CreateNewEventSection
            // builds.
            UpdateSectionPreferences(expanderItem as DynamicContentExpanderItem, (expanderItem as DynamicContentExpanderItem).Control as FeedListSectionView, false, true);
            (expanderItem as DynamicContentExpanderItem).Expanded = true;
            // Closes the work begun inside CreateNewEventSection.
            monitor.Done();
            return new List<AbstractExpanderItem>() { expanderItem };
        }
    }

}
