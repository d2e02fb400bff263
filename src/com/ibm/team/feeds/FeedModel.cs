using System.Collections.Generic;
using com.ibm.team.feeds.events;
using System.Diagnostics;
using System;
using com.ibm.team.feeds.model;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Holds the subscribed channels and two sets of read-item records: one keyed by channel and
    /// one keyed by repository id. Changes to either are written to preferences through the
    /// persistence manager. Use DefaultInstance for the instance wired to repository and project
    /// area events.
    /// </summary>
    public class FeedModel
    {
        private Channels fChannels;
        private FeedPersistenceManager persistenceManager;

        private static FeedModel instance;
        private static Object lockinstance = new Object();
        private FeedsRepositoryEventListener contributions;

        private readonly Object lockfeed = new Object();

        /// <summary>
        /// Read item ids per channel. Entries are added when a channel is added and dropped when it
        /// is removed or when all channels are cleared.
        /// </summary>
        private Dictionary<Channel, HashSet<String>> readItemsTable = new Dictionary<Channel, HashSet<string>>();
        private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
        /// <summary>
        /// Read item ids per repository id. This is the table that NewsStatusChangeHandler updates,
        /// and it is filled separately from readItemsTable.
        /// </summary>
        private Dictionary<String, HashSet<String>> readItemsMasterTable = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// The order matters here. The channels and the persistence manager must exist before
        /// preferences load, because loading goes through this model. Handlers are hooked only
        /// after loading finishes, so loading raises no repository or project area signals.
        /// </summary>
        private FeedModel()
        {
            contributions = new FeedsRepositoryEventListener();

            //init
            FeedFilterContributor.CreateInstance();
            // Created before the persistence manager is built, since loading saved feeds adds
            // channels to this collection.
            fChannels = FeedFactory.DefaultInstance().CreateChannels();
            persistenceManager = new FeedPersistenceManager(this);

            // Load Feeds
            persistenceManager.LoadFeedFromPreferences();

            // Load any previously saved ReadItems
            persistenceManager.LoadReadItemsFromPreference();

            mediator.ChannelAdded += new EventHandler<ChannelEventArgs>(AddChannel);
            mediator.ChannelRemoved += new EventHandler<ChannelEventArgs>(RemoveChannel);
            mediator.NewsStatusChanged += new EventHandler<NewsEventArgs>(NewsStatusChangeHandler);

            // The default instance is never released, so these handlers stay subscribed for the
            // life of the process.
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryAdded += new System.EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            ProcessEventMediator.DefaultInstance.ProjectAreasConnected += new System.EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaConnected);
        }

        /// <summary>
        /// Builds a model over a named preference file. It does not subscribe to mediator,
        /// repository or project area events, and it creates no repository listener. Channel and
        /// read-state changes then arrive only through the direct method calls.
        /// </summary>
        public FeedModel(string preferenceFileName)
        {
            //init
            fChannels = FeedFactory.DefaultInstance().CreateChannels();
            persistenceManager = new FeedPersistenceManager(preferenceFileName, this);

            // Load Feeds
            persistenceManager.LoadFeedFromPreferences();
            
            // Load any previously saved ReadItems
            persistenceManager.LoadReadItemsFromPreference();
        }

        /// <summary>
        /// Returns the shared instance, creating it on first use under lockinstance. If creation
        /// throws, the error is traced and null is returned. Every later call tries creation again.
        /// </summary>
        public static FeedModel DefaultInstance
        {
            get
            {
                lock (lockinstance)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = new FeedModel();
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FeedModel: Default instance could not be created. Feeds will not be available - " + e);
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Forwards the signal only for repositories that have no saved preference node. A
        /// repository that is already known is ignored, so its feeds are not loaded twice.
        /// </summary>
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repo = e.repository;
            if (IsNewRepository(repo.ConnectionInfo.RepositoryURI))
            {
                FeedsEventMediator.DefaultInstance.OnNewRepositoryAdded(e);
            }
        }


        /// <summary>
        /// Only the project areas with no saved preference node are passed on. No event is raised
        /// when every project area in the batch is already known.
        /// </summary>
        private void ProjectAreaConnected(object sender, ProjectAreaOperationEventArgs e)
        {
            // Find new, previously unknown (no saved Preferences) ProjectAreas
            List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
            List<ProjectAreaWorkingCopy> newProjectAreasDiscovered = new List<ProjectAreaWorkingCopy>();

            foreach (ProjectAreaWorkingCopy pa in projectAreas)
            {
                // The repository URI of the parent connection is the key here, in the same form
                // that RepositoryAdded checks.
                if (IsNewProjectArea(pa.Parent.ConnectionInfo.RepositoryURI, pa.DTO.ItemId))
                {
                    newProjectAreasDiscovered.Add(pa);
                }
            }

            if (newProjectAreasDiscovered.Count > 0)
            {
                // Load Feeds for new ProjectAreas into all existing clients
                FeedsEventMediator.DefaultInstance.OnProjectAreaConnected(new ProjectAreaOperationEventArgs(newProjectAreasDiscovered));
            }
        }

        internal FeedPersistenceManager PreferencePersistenceManager
        {
            get
            {
                return this.persistenceManager;
            }
        }

        /**
    * Returns the channels. 
    * 
    * @return
    */

        public Channels GetChannels()
        {
            return fChannels;
        }

        /**
        * Get a Channel that matches link
        * 
        * @param link
        * @return
        */
        public Channel GetChannel(string link)
        {
            // A null or empty link returns null and is traced. It is never matched against a
            // channel.
            if (String.IsNullOrEmpty(link))
            {
                RTCTrace.Msg(TraceLevel.Info, "FeedModel::GetChannel: got a null Channel URI");
                return null;
            }

            // This is a linear scan with an exact, case-sensitive comparison. The first matching
            // channel wins, and null is returned when nothing matches.
            foreach (Channel channel in fChannels.GetInternalContents())
            {
                if (channel.getUrl().Equals(link))
                {
                    return channel;
                }
            }
            return null;
        }

        /**
      * Sets the channels to the given newChannels. If newChannels is null, an
	  * empty set of channels is created.
	  * 
	  * @param newChannels
	  */

        public void SetChannels(Channels newChannels)
        {
            // This replaces the collection without touching readItemsTable or the saved
            // preferences.
            if (newChannels != null)
            {
                fChannels = newChannels;
            }
            else {
                fChannels = FeedFactory.DefaultInstance().CreateChannels();
            }
        }

        /**
     * Adds a new channel to the feed.
     * 
     * @param channel
     */
        public void AddChannel(object sender, ChannelEventArgs args)
        {
            try
            {
                // A failure partway through is traced and swallowed, so the read-item table may
                // already hold the channel even when the preference update failed.
                lock (lockfeed)
                {
                    AddItemToTable(args.Channel, args.ReadItems);
                    persistenceManager.AddChannelPreference(args.Channel);
                    if (args.Store)
                    {
                        StorePreferences();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::AddChannel: Error adding channel preference " + e);
            }
        }

        /**
     * Adds a new channel to the feed
     * 
     * @param channel
     * @param store
     */

        public void AddChannel(Channel channel, HashSet<String> readitems, bool store)
        {
            try
            {
                lock (lockfeed)
                {
                    if (GetChannel(channel.getUrl()) == null)
                    {
                        fChannels.GetInternalContents().Add(channel);
                        AddItemToTable(channel, readitems);

                        if (store)
                        {
                            persistenceManager.AddChannelPreference(channel);
                            StorePreferences();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::AddChannel: Error adding channel preference " + e);
            }
        }

        /**
        * Signal that one or more newsItems Read status has changed.
        * 
        * @param event
        */

        public void NewsStatusChangeHandler(object sender, NewsEventArgs args)
        {
            // Both arrays may be null or empty, and each side is then skipped without a save. When
            // both sides are non-empty, the preferences are saved twice.
            NewsItem[] readNews = args.ReadNews;
            NewsItem[] unreadNews = args.UnreadNews;

            try
            {
                HashSet<string> newsItemTable;
                // Read state is kept per repository, not per channel, so channels on one
                // repository share a single set.
                string repositoryId = args.Channel.Info.RepositoryId;

                // This creates the repository entry on first use, even when neither array has
                // items.
                if (readItemsMasterTable.ContainsKey(repositoryId))
                {
                    newsItemTable = readItemsMasterTable[repositoryId];
                }
                else
                {
                    newsItemTable = new HashSet<string>();
                    readItemsMasterTable.Add(repositoryId, newsItemTable);
                }

                if (readNews != null && readNews.Length != 0)
                {
                    MarkNewsItemsRead(newsItemTable, readNews);

                    // Update persistence manager to reflect marked items
                    String[] readItemIds = new String[readNews.Length];
                    for (int i = 0; i < readNews.Length; i++)
                    {
                        readItemIds[i] = readNews[i].getId();
                    }
                    persistenceManager.AddReadItemToPreference(repositoryId, readItemIds);

                    StorePreferences();
                }

                if (unreadNews != null && unreadNews.Length != 0)
                {
                    MarkNewsItemsUnread(newsItemTable, unreadNews);

                    // Update persistence manager to unmark items
                    String[] unreadItemIds = new String[unreadNews.Length];
                    for (int i = 0; i < unreadNews.Length; i++)
                    {
                        unreadItemIds[i] = unreadNews[i].getId();
                    }
                    persistenceManager.RemoveReadItemFromPreference(repositoryId, unreadItemIds);

                    StorePreferences();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::MarkNewsItemRead: Error adding marked newsitem to read items master table" + e);
            }
        }

        /**
    * Removes a channel from the channel list.
    * 
    * @param channel
    */


        public void RemoveChannel(object sender, ChannelEventArgs args)
        {
            try
            {
                lock (lockfeed)
                {
                    RemoveItemFromTable(args.Channel);
                    persistenceManager.RemoveChannelPreference(args.Channel);
                    if (args.Store)
                    {
                        StorePreferences();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveChannel: Error removing channel preference " + e);
            }
        }

        /**
     * Method that will edit the channel.
     * 
     * @param channel
     * @param store
     */

        public void EditChannel(Channel channel, bool store)
        {
            // The same args are used for both steps. When store is false, the channel is left out
            // of the saved preferences, because the event removal still updates the preference
            // while saving is skipped. The readItems are taken from args, so the read-item set is
            // whatever the constructor supplied.
            ChannelEventArgs eventArgs = new ChannelEventArgs(channel, store);
            RemoveChannel(this, eventArgs);
            AddChannel(this, eventArgs);
        }

        /**
     * Removes a channel from the channel list.
     * 
     * @param channel
     */

        public void RemoveChannel(Channel channel, bool store)
        {
            try
            {
                // Removal goes by the channel object, not by URL. When store is false, the
                // preference entry remains and the channel comes back on the next load.
                lock (lockfeed)
                {
                    fChannels.GetInternalContents().Remove(channel);
                    RemoveItemFromTable(channel);
                    if (store)
                    {
                        persistenceManager.RemoveChannelPreference(channel);
                        StorePreferences();

                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveChannel: Error removing channel preference " + e);
            }
        }

        /**
          * Removes all the channels.
          */

        public void RemoveAllChannels()
        {
            try
            {
                lock (lockfeed)
                {
                    fChannels.GetInternalContents().Clear();
                    readItemsTable.Clear();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::RemoveAllChannels: Error removing channel preference " + e);
            }
        }

        /**
     * Stores the feed's preferences.
     */

        public void StorePreferences()
        {
            // The lock is taken again here. That is fine because C# monitor locks are reentrant,
            // so calls from inside AddChannel and RemoveChannel do not deadlock.
            lock (lockfeed)
            {
                persistenceManager.Save();
            }
        }

        /**
         * Adds channel and its hashtable into the readItemsTable.
         * 
         * @param channel 
         * @param readitems
         */

        private void AddItemToTable(Channel channel, HashSet<String> readitems)
        {
            // The set is stored by reference, so later changes made by the caller show up here.
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel] = readitems;
            }
            else {
                readItemsTable.Add(channel, readitems);
            }
        }

        /**
         * Removes the channel from readItemsTable.
         */

        private void RemoveItemFromTable(Channel channel)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable.Remove(channel);
            }
        }

        /**
     * Marks a newsitem in a specific channel as read. 
     * 
     * @param channel
     *            a channel where the newsitem is from
     * @param newsitem
     *            the newsitem to be marked as read
     */

        public void MarkNewsRead(Channel channel, NewsItem newsitem)
        {
            MarkNewsRead(channel, newsitem.getId());
        }

        /**
     * Marks a newsitem in a specific channel as read.
     * 
     * @param channel
     *            a channel where the newsitem is from
     * @param newsitemId
     *            the ID of the newsitem to be marked as read
     */

        public void MarkNewsRead(Channel channel, String newsitemId)
        {
            // Does nothing when the channel has no entry, and nothing is persisted.
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel].Add(newsitemId);
            }
        }

        /**
    * Marks a newsitem in a specific channel as unread.
    * 
    * @param channel
    *            a channel where the newsitem is from
    * @param newsitemId
    *            the ID of the newsitem to be marked as unread
    */

        public void MarkNewsUnread(Channel channel, String newsitemId)
        {
            if (readItemsTable.ContainsKey(channel))
            {
                readItemsTable[channel].Remove(newsitemId);
            }
        }

        /**
     * Mark the given NewsItems as read in the NewsItemRead table
     * 
     * @param newstable
     *            the NewsItem table to be updated
     * @param readItems
     *            the given NewsItems to be marked as read
     */
        public void MarkNewsItemsRead(HashSet<String> newstable, NewsItem[] readItems)
        {
            foreach (NewsItem item in readItems)
            {
                if (!newstable.Contains(item.getId()))
                {
                    newstable.Add(item.getId());
                }
            }
        }

        /**
        * Mark the given NewsItems as unread in the NewsItemRead table
        * 
        * @param newstable
        *            the NewsItem table to be updated
        * @param unreadItems
        *            the given NewsItems to be marked as unread
        */
        public void MarkNewsItemsUnread(HashSet<String> newstable, NewsItem[] unreadItems)
        {
            foreach (NewsItem item in unreadItems)
            {
                if (newstable.Contains(item.getId()))
                {
                    newstable.Remove(item.getId());
                }
            }
        }

        /// <summary>
        /// This replaces any existing set for the repository, and the set is kept by reference.
        /// </summary>
        public void AddReadNewsItems(String repositoryId, HashSet<String> newstable)
        {
            if (readItemsMasterTable.ContainsKey(repositoryId))
            {
                readItemsMasterTable[repositoryId] = newstable;
            }
            else
            {
                readItemsMasterTable.Add(repositoryId, newstable);
            }
        }

        /**
         * Remove all the newsItem ids from the newsItemRead table
         */
        public void RemoveAllReadItems()
        {
            // This clears only memory. The saved read items stay in preferences.
            readItemsMasterTable.Clear();
        }

        /**
         * Retrieves the hashtable for the given channel
         * 
         * @param channel
         * 
         * @return Retrieves the hashtable for the given channel
         */

        public HashSet<String> GetReadItems(Channel channel)
        {
            // An unknown channel gets a new empty set that is not stored, so adding to it has no
            // effect on the model.
            if (readItemsTable.ContainsKey(channel))
            {
                return readItemsTable[channel];
            }
            return new HashSet<String>();
        }

        /**
     * Retrieves the readItems hashtable for the given repository
     * 
     * @param repositoryId
     * @return
     */


        public HashSet<String> GetReadItemsTable(String repositoryId)
        {

            // Unlike GetReadItems, this stores the new empty set, so callers can change it in
            // place.
            HashSet<String> table;
            if (readItemsMasterTable.ContainsKey(repositoryId))
            {
                table = readItemsMasterTable[repositoryId];
            }
            else
            {
                table = new HashSet<String>();
                readItemsMasterTable.Add(repositoryId, table);
            }
            return table;
        }

        /**
     * Deletes all occurrences of feeds preferences within the specified
     * project area from this preferences manager.
     * 
     * @param repositoryId
     * @param projectAreaId
     */
        public void DeleteProjectAreaNode(String repositoryId, String projectAreaId)
        {
            try
            {
                persistenceManager.DeleteProjectAreaNode(repositoryId, projectAreaId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::DeleteProjectAreaNode: Error removing project area node from preference " + e);
            }
        }

        /**
         * Deletes all occurrences of feeds preferences with the specified
         * repository from this preferences manager.
         * 
         * @param repositoryId
         */

        public void DeleteRepositoryNode(String repositoryId)
        {
            try
            {
                persistenceManager.DeleteRepositoryNode(repositoryId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::DeleteRepositoryNode: Error removing repository node from preference " + e);
            }
        }

        /**
     * Determines whether repository is new to the preference.
     * @param repositoryId
     * @return true if repository node does not exist in preference or cannot be determined, false otherwise
     */

        public bool IsNewRepository(String repositoryId)
        {
            try
            {
                return persistenceManager.IsNewRepository(repositoryId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::IsNewRepository: Error occurred in determining if repository node exists in preference: " + e);
            }
            return true;
        }

        /**
     * Determines if project area is new to the preference.
     * @param repositoryId
     * @param projectAreaId
     * @return true if projectarea node does not exist in preference or cannot be determined, false otherwise
     */
        public bool IsNewProjectArea(String repositoryId, String projectAreaId)
        {
            try
            {
                return persistenceManager.IsNewProjectArea(repositoryId, projectAreaId);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedModel::IsNewProjectArea: Error occurred in determining if Project Area node exists in preference: " + e);
            }
            return true;
        }
    }
}
