using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.RTC.NET.diagnostic;

using System.Drawing;


namespace com.ibm.team.feeds
{
    /// <summary>
    /// The FeedPersistenceManager class is used to connect the feeds with the PersistenceManager(PM)
    /// and provides methods to cater the needs of object model.
    /// A set of methods have been provided to Add, Remove, Update the preferences that are stored in the file using PM.
    /// The methods to use PM to load the preferences from the file and update the entire object model.
    /// </summary>

    public class FeedPersistenceManager : AbstractPersistenceManager
    {

        //Preference file name
        private String fileName;

        // Used to access the feeds preferences
        private FeedModel fModel;

        // Feed preferences
        private UserPreferences feedPreferences;

        // Preference file for storing feeds
        private String DEFAULT_FEEDS_PREFS = "feeds.prefs";

        // The preference names, which are used to store the values
        private String CHANNEL = "channel";
        private String TITLE = "title";
        private String IS_AUTO_UPDATE = "isAutoUpdate";
        private String IS_ITEMS_LIMIT = "isItemsLimit";
        private String IS_AGE_LIMIT = "isAgeLimit";
        private String IS_LOAD_ON_STARTUP = "isLoadOnStartup";
        private String UPDATE_INTERVAL = "updateInterval";
        private String ITEMS_LIMIT = "itemsLimit";
        private String AGE_LIMIT = "ageLimit";
        private String URL = "url";
        private String LEVEL = "level";
        private String ITEMID = "itemid";
        private String READITEM = "readitem";
        private const String NEWSITEM = "newsitem";
        private const String REPOSITORY = "repository";
        private const String PROJECT_AREA = "projectArea";
        private const String TEAM_AREA = "teamArea";
        private const String WEB = "web";
        private const String ID_EXTERNAL = "external";
        private const String COLOR = "color";
        private const String REPOSITORY_ID = "repositoryId";
        private const String REPOSITORY_NAME = "repositoryName";
        private const String PROJECT_AREA_ID = "projectAreaId";
        private const String TEAM_AREA_ID = "teamAreaId";
        private const String FEED_TYPE = "feedType";
        private const String IS_EXTERNAL_FEED = "isExternalFeed";
        private const String AUTH_USERNAME = "username";
        private const String AUTH_PASSWORD = "password";
        private const String IS_AUTH_NEEDED = "isAuthRequired";

        //---------------------------- Constructors---------------------------
        /// <summary>
        /// Constructs FeedPersistenceManager object with preference file name and
        /// the Feed Model
        /// </summary>
        /// <param name="model"> FeedModel
        internal FeedPersistenceManager(FeedModel model)
            : base()
        {
            // The public constructor lets callers pick another file; this one always uses
            // "feeds.prefs".
            this.fileName = DEFAULT_FEEDS_PREFS;
            this.fModel = model;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Contructs the FeedPersistanceManager object with preference file name and
        /// the feed model
        /// </summary>
        /// <param name="fileName"> preference file name
        /// <param name="model">  FeedModel- The Feed Model used to access Feed Preferences
        public FeedPersistenceManager(String fileName, FeedModel model)
            : base()
        {
            this.fileName = fileName;
            this.fModel = model;
            InitializePreferences(fileName);

        }


        private void InitializePreferences(String fileName)
        {
            // Every later read and write goes through this object, so it must be set before any
            // other method runs.
            feedPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        
        /// <summary>
        /// Method to load feed from feed preferences
        /// </summary>
        public void LoadFeedFromPreferences()
        {
            FeedFactory feedFactory = FeedFactory.DefaultInstance();          
            UserPreference[] repositoryNodes = feedPreferences.GetPreferences(REPOSITORY);

            // Clearing first means a reload replaces the model's channels instead of adding
            // duplicates of ones already loaded.
            fModel.RemoveAllChannels();

            // Walk over all repository nodes
            foreach (UserPreference reposirotyNode in repositoryNodes)
            {
                RecursivelyLoadChannels(reposirotyNode);
            }

            UserPreference webNode = GetWebNode();
            // External feeds live under one "web" node with id "external", kept apart from the
            // repository nodes, and it is absent until the first external feed is added.
            if (webNode != null)            
                RecursivelyLoadChannels(webNode);            
        }


        /// <summary>
        /// Walks the tree depth first: a "channel" node is turned into a Channel, and any other
        /// node (repository, project area, team area, web) is searched through its children.
        /// </summary>
        private void RecursivelyLoadChannels(UserPreference pref)
        {
            FeedFactory feedFactory = FeedFactory.DefaultInstance();

            if (pref.Type == CHANNEL)
            {
                Channel channel = feedFactory.CreateChannel();      
  
                try
                {
                    SetChannelPropertiesFromPref(channel, pref);
                }
                catch (Exception ex)
                {
                    // A channel node with a missing or unparsable value is dropped from the file
                    // so later loads don't hit the same failure; the title logged may still be
                    // empty if parsing failed before it was set.
                    RTCTrace.Msg(TraceLevel.Warning, "Failed to load preferences for channel " + channel.getTitle() + ". Removing preferences for this feed from feeds preference file. :: " + ex);

                    // Private RemovePreference ignores the exceptions
                    // which may occur when the function is used multiple times
                    RemovePreference(pref);
                    // Saving here writes the removal to disk at once, even though loading goes on.
                    this.Save();
                    // Returning here skips only this node; its siblings are loaded by the caller's
                    // loop.
                    return;
                }

                // Channels loaded from the file start with an empty set and false for the last
                // argument to AddChannel.
                fModel.AddChannel(channel, new HashSet<String>(), false);
            }
            else
            {
                foreach (UserPreference child in pref.GetAllChildPreferences())
                {
                    RecursivelyLoadChannels(child);
                }
            }
        }

        /// try-catch implemented around RemovePreference() because when the function
        /// is used multiple times, it generates two exceptions:
        /// Parent does not exist.
        /// Root node is same as parent.

        private void RemovePreference(UserPreference pref)
        {
            try
            {
                // Removing a node twice, or removing one whose parent is the root, throws; those
                // failures are logged and ignored so loading can go on.
                feedPreferences.RemovePreference(pref);
            }

            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedPersistenceManager::RemovePreference(): Error removing feed preference " + e);
            }
       }


        /// <summary>
        /// Loads the read news items from the preferences.
        /// </summary>
        public void LoadReadItemsFromPreference()
        {
            UserPreference[] repositoryNodes = feedPreferences.GetPreferences(REPOSITORY);
            // The model's read items are cleared first so the file's contents replace them rather
            // than merge with them.
            fModel.RemoveAllReadItems();

            foreach (UserPreference repoNode in repositoryNodes)
            {

                try
                {
                    // Each failing repository is logged and skipped, so one bad node doesn't stop
                    // read items loading for the rest.
                    UserPreference[] readItemNodes = repoNode.GetAllChildPreferencesOfType(READITEM);

                    HashSet<String> items = new HashSet<String>();                    
                    foreach (UserPreference readItemNode in readItemNodes)                    
                         items.Add(readItemNode.Get(ITEMID));

                    // The read items are keyed by the repository node's ITEMID, which
                    // AddAsInternalChannel sets to the repository id.
                    fModel.AddReadNewsItems(repoNode.Get(ITEMID), items);
                }

                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "LoadReadItemsFromPreference: Error in loading read news items from preferences" + ex);
                }
            }

            //unload read items from preference file
            UnloadReadItemsFromPreference();
        }


        private void UnloadReadItemsFromPreference()
        {
            UserPreference[] repoNodes = feedPreferences.GetPreferences(REPOSITORY);

            foreach (UserPreference repoNode in repoNodes)
            {
                UserPreference[] readItems = repoNode.GetAllChildPreferencesOfType(READITEM);

                foreach (UserPreference itemNode in readItems)
                {
                    // Only "readitem" children are removed; channel and project area children
                    // stay.
                    repoNode.RemoveChildPreference(itemNode);
                }

                try
                {
                    feedPreferences.UpdatePreference(repoNode);
                }

                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "UnloadReadItemsFromPreference: Error in unloading read news items from preferences" + ex);
                }
            }

            // Saved once after every repository is handled, not once per node.
            this.Save();
        }

        /// <summary>
        /// Returns the Channels which are in this repository node from preferences file
        /// </summary>
        /// <param name="repoId"></param>
        /// <returns></returns>
        public Channels GetChannelsUnderRepository(String repositoryId)
        {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels(); ;
            UserPreference repoNode = null;
            repoNode = GetRepositoryNode(repositoryId);

            if (repoNode != null)
            {
                UserPreference[] preferences = GetChannelNodesUnderRepository(repoNode);
                // Only channels stored directly under the repository node come back, not those
                // under its project or team areas.
                return CreateChannels(preferences);
            }
          
            // An unknown repository gives an empty Channels, not null.
            return channels;
        }

        /// <summary>
        /// Returns the Channels which are in this projectarea node from preferences file
        /// </summary>
        /// <param name="repoId"></param>
        /// <param name="paId"></param>
        /// <returns></returns>
        public Channels GetChannelsUnderProjectArea(String repositoryId, String projectAreaId)
        {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();
            UserPreference repoNode = GetRepositoryNode(repositoryId);

            if (repoNode != null)
            {
                UserPreference paNode = GetProjectAreaNode(projectAreaId, repoNode);
                {
                    // An unknown repository or project area gives an empty Channels.
                    if (paNode != null)
                    {
                        UserPreference[] preferences = GetChannelNodesUnderProjectArea(paNode);
                        return CreateChannels(preferences);
                    }
                }
            }
            
            return channels;
        }

        /// <summary>
        /// Returns the Channels which are in this teamarea node from preferences file
        /// </summary>
        /// <param name="repoId"></param>
        /// <param name="paId"></param>
        /// <param name="teamAreaId"></param>
        /// <returns></returns>
        public Channels GetChannelsUnderTeamArea(String repositoryId, String projectAreaId, String teamAreaId)
        {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();;
            UserPreference repoNode = GetRepositoryNode(repositoryId);

            if (repoNode != null)
            {
                UserPreference paNode = GetProjectAreaNode(projectAreaId, repoNode);
                {
                    if (paNode != null)
                    {
                        UserPreference taNode = GetTeamAreaNode(teamAreaId, paNode);
                        // GetTeamAreaNode returns null for an unknown team area, which gives null
                        // preferences and so an empty Channels.
                        UserPreference[] preferences = GetChannelNodesUnderTeamArea(taNode);
                        return CreateChannels(preferences);
                    }
                }
            }
            
            return channels;
        }


        /// <summary>
        /// Method to add the Channel Preference
        /// </summary>
        /// <param name="channel">- Channel</param>
        public void AddChannelPreference(Channel channel)
        {
            if (channel.IsExternalFeed)            
                AddAsExternalChannel(channel);            
            else
                AddAsInternalChannel(channel);

        }

        /// <summary>
        /// Adds Channel Preferences for internal Repository
        /// </summary>
        /// <param name="channel"></param>
        public void AddAsInternalChannel(Channel channel)
        {
            try
            {
                // A channel with no Info or repository id has no place in the repository tree, so
                // it is logged and not stored.
                if (channel.Info == null || string.IsNullOrEmpty(channel.Info.RepositoryId))
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to store channel preferences. Channel Info or repository ID can not be null");
                    return;
                }

                UserPreference repoNode = GetRepositoryNode(channel.Info.RepositoryId);
                UserPreference nodeToAddChannelPref = null;

                if (repoNode == null)
                {
                    // Then there was no information about this repository in the preferences
                    // -> create new one

                    repoNode = new UserPreference(REPOSITORY, channel.Info.RepositoryId);

                    // Item's id is always saved, but its value may be null in some cases
                    //  -> here the repositoryId is null, so the title of this repo node will be empty
                    //  -> it is not such a problem because those two node will have same values
                    //  -> here: the itemId will be repository id

                    repoNode.Put(ITEMID, channel.Info.RepositoryId);
                    // A new repository node is added to the root here; the nodes below it are
                    // attached to it and written by the UpdatePreference call at the end.
                    feedPreferences.AddPreference(repoNode);
                    nodeToAddChannelPref = repoNode;
                }

                UserPreference channelPreference = PrepareChannelNodeForStore(channel);
                switch (channel.Info.Level)
                {

                    case Level.REPOSITORY:
                    // DEFAULT level channels are kept under the repository node, the same as
                    // REPOSITORY.
                    case Level.DEFAULT:

                        // Add channel preference to Repository node
                        repoNode.RemoveChildPreference(channelPreference); 
                        // Removing first keeps one entry per channel node when the same feed is
                        // saved again.
                        repoNode.AddChildPreference(channelPreference);

                        if (nodeToAddChannelPref == null)
                        {
                            nodeToAddChannelPref = repoNode;
                        }              

                        break;

                    case Level.PROJECT_AREA:

                        // The project area node is made on demand, so the first channel for a
                        // project area also creates its node.
                        UserPreference projectAreaNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);

                        if (projectAreaNode == null)
                        {
                            projectAreaNode = new UserPreference(PROJECT_AREA, channel.Info.ProjectAreaId);

                            // Item's id is always saved, but its value may be null in some cases
                            //  -> here the project area id is null, so the title of this project area node will be empty
                            //  -> it is not such a problem because those two node will have same values
                            //  -> here: the itemId will be project area id

                            projectAreaNode.Put(ITEMID, channel.Info.ProjectAreaId);
                            repoNode.AddChildPreference(projectAreaNode);

                            if (nodeToAddChannelPref == null)
                            {
                                nodeToAddChannelPref = projectAreaNode;
                            }
                        }

                        // Add channel preference to Project area node

                        projectAreaNode.RemoveChildPreference(channelPreference);

                        projectAreaNode.AddChildPreference(channelPreference);

                        break;


                    case Level.TEAM_AREA:

                        // A team area channel needs both parents; each missing one is made here,
                        // project area first.
                        UserPreference paNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);

                        if (paNode == null)
                        {
                            paNode = new UserPreference(PROJECT_AREA, channel.Info.ProjectAreaId);

                            // Item's id is always saved, but its value may be null in some cases
                            //  -> here the project area id is null, so the title of this project area node will be empty
                            //  -> it is not such a problem because those two node will have same values
                            //  -> here: the itemId will be project area id

                            paNode.Put(ITEMID, channel.Info.ProjectAreaId);
                            repoNode.AddChildPreference(paNode);

                            if (nodeToAddChannelPref == null)
                            {
                                nodeToAddChannelPref = paNode;
                            }
                        }

                        UserPreference teamAreaNode = GetTeamAreaNode(channel.Info.TeamAreaId, paNode);

                        if (teamAreaNode == null)
                        {
                            teamAreaNode = new UserPreference(TEAM_AREA, channel.Info.TeamAreaId);

                            //Item's id is always saved, but its value may be null in some cases
                            //  -> here the team area id is null, so the title of this team area node will be empty
                            //  -> it is not such a problem because those two node will have same values
                            //  -> here: the itemId will be team area id

                            teamAreaNode.Put(ITEMID, channel.Info.TeamAreaId);
                            paNode.AddChildPreference(teamAreaNode);

                            if (nodeToAddChannelPref == null)
                            {
                                nodeToAddChannelPref = teamAreaNode;
                            }
                        }

                        // Add channel preference to Team area node

                        teamAreaNode.RemoveChildPreference(channelPreference);
                        teamAreaNode.AddChildPreference(channelPreference);

                        break;
                }

                // The whole repository subtree is written back in one call, so changes at any
                // level are kept. LOGIN and other levels not named in the switch add nothing under
                // the node.
                feedPreferences.UpdatePreference(repoNode);
            }
            catch (Exception e)
            {
                // Failures are only logged; the caller is not told the channel was not stored.
                RTCTrace.Msg(TraceLevel.Error, "AddChannelPreference: Failed to add Channel preferences to file: " + e);
            }
        }

        /// <summary>
        /// Adds channel preference for external repository
        /// </summary>
        /// <param name="channel"></param>
        private void AddAsExternalChannel(Channel channel)
        {
            UserPreference webNode = GetWebNode();

            if (webNode == null)
            {
                webNode = new UserPreference(WEB, ID_EXTERNAL);
                feedPreferences.AddPreference(webNode);
            }

            UserPreference channelNode = PrepareChannelNodeForStore(channel);
            // External channel nodes are named by their URL, so a feed with the same URL replaces
            // the old entry.
            UserPreference existingNode = webNode.GetChildPreference(CHANNEL, channel.getUrl());

            if (existingNode != null)
                webNode.RemoveChildPreference(existingNode);

            webNode.AddChildPreference(channelNode);

            // This updates the tree only; Save writes it to the file.
            feedPreferences.UpdatePreference(webNode);
        }


        /// <summary>
        /// Method to store persistence manager to file
        /// </summary>
        public override void Save()
        {
            try
            {
                // A failed write is logged as a warning and not thrown, so callers can't tell
                // whether the file changed.
                feedPreferences.Save();
            }

            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FeedPersistenceManager::Save(): Error storing feed preference " + e);
            }
        }

        /// <summary>
        /// Method to remove the channel preference from feed preferences
        /// </summary>
        public void RemoveChannelPreference(Channel channel)
        {
            if (channel.IsExternalFeed)            
                RemoveExternalChannelPreference(channel);                  
            else
                RemoveInternalChannelPreference(channel);            
        }


        /// <summary>
        /// Removes Internal channel preferences
        /// </summary>
        /// <param name="channel"></param>
        public void RemoveInternalChannelPreference(Channel channel)
        {
            try
            {
                // This assumes the repository, project area and team area nodes all exist; a
                // missing one throws here, and the exception is logged below.
                UserPreference repoNode = GetRepositoryNode(channel.Info.RepositoryId);
                UserPreference preference;

                switch (channel.Info.Level)
                {
                    case Level.REPOSITORY:
                    case Level.DEFAULT:
                        // Remove channel preference from Repository node
                        preference = repoNode.GetChildPreference(CHANNEL,
                               channel.getUrl());
                        repoNode.RemoveChildPreference(preference);
                        break;

                    case Level.PROJECT_AREA:
                        // Remove channel preference from project area node
                        UserPreference paNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        preference = paNode.GetChildPreference(CHANNEL,
                               channel.getUrl());
                        paNode.RemoveChildPreference(preference);

                        break;


                    case Level.TEAM_AREA:
                        // Remove channel preference from team area node
                        paNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                        UserPreference taNode = GetTeamAreaNode(channel.Info.TeamAreaId, paNode);
                        preference = taNode.GetChildPreference(CHANNEL,
                               channel.getUrl());
                        taNode.RemoveChildPreference(preference);

                        break;
                }

                // As with adding, the whole repository subtree is written back in one call.
                feedPreferences.UpdatePreference(repoNode);
            }

            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "RemoveChannelPreference: Failed to save Channel preferences to file: " + e);
            }
        }


        /// <summary>
        ///  Removes External channel preferences
        /// </summary>
        /// <param name="channel"></param>
        private void RemoveExternalChannelPreference(Channel channel)
        {
            try
            {
                UserPreference webNode = GetWebNode();
                if (webNode != null)
                {
                    UserPreference preference = webNode.GetChildPreference(CHANNEL, channel.getUrl());

                    if (preference != null)
                    {
                        webNode.RemoveChildPreference(preference);

                        feedPreferences.UpdatePreference(webNode);
                    }
                }
            }

            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "RemoveChannelPreference: Failed to save Channel preferences to file: " + e);
            }
        }


        /// <summary>
        /// Method to add Read Item Preference
        /// </summary>
        /// <param name="repositoryId"> - To get the RepostiroyNode
        /// <param name="itemIds"> - Items to be added</param>
        public void AddReadItemToPreference(String repositoryId, String[] itemIds)
        {
            bool storePreferences = false;
            // If the repository has no node, reponode is null, and every item fails and is logged
            // one by one.
            UserPreference reponode = GetRepositoryNode(repositoryId);
            foreach (String itemId in itemIds)
            {

                try
                {
                    // An id already present is skipped, so adding the same id twice leaves one
                    // entry.
                    UserPreference itemNode = reponode.GetChildPreference(READITEM, itemId);
                    if (itemNode == null)
                    {
                        storePreferences = true;
                        itemNode = new UserPreference(READITEM, itemId);
                        itemNode.Put(ITEMID, itemId);
                        reponode.AddChildPreference(itemNode);
                    }

                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "AddReadItemToPreference: Failed to add read item to preferences file: " + e);
                }

            }
            // The file is touched only when at least one new id was added.
            if (storePreferences)
            {
                try
                {
                    feedPreferences.UpdatePreference(reponode);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "AddReadItemToPreference: Failed to add read item to preferences file: " + e);
                }
            }

        }

        /// <summary>
        /// Method to remove the read item preference
        /// </summary>
        /// <param name="repositoryId">- To get the ReposistoryNode
        /// <param name="itemIds">- Items to be removed</param>
        public void RemoveReadItemFromPreference(String repositoryId, String[] itemIds)
        {
            bool storePreferences = false;
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            foreach (String itemId in itemIds)
            {
                try
                {
                    UserPreference itemNode = repoNode.GetChildPreference(READITEM, itemId);
                    if (itemNode != null)
                    {
                        storePreferences = true;
                        repoNode.RemoveChildPreference(itemNode);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "RemoveReadItemFromPreference: Failed to remove read item from preferences file: " + e);
                }
            }
            // Nothing is written when none of the ids were found.
            if (storePreferences)
            {
                try
                {
                    feedPreferences.UpdatePreference(repoNode);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "RemoveReadItemFromPreference: Failed to UpdatePreference in preferences file: " + e);
                }
            }

        }


        /// <summary>
        /// Method to delete all the feed preferences
        /// </summary>
        public void DeletePreferences()
        {
            try
            {
                feedPreferences.DeletePreferences();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "DeletePreferences: Failed to delete user preferences: " + e);
            }
        }


        /// <summary>
        /// Deletes the project area node from the preference tree
        /// </summary> 
        public void DeleteProjectAreaNode(String repositoryId, String projectAreaId)
        {
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null)
            {
                UserPreference paNode = GetProjectAreaNode(projectAreaId, repoNode);

                if (paNode != null)
                {
                    // Removing the project area node also takes its team areas and channels with
                    // it.
                    repoNode.RemoveChildPreference(paNode);
                    feedPreferences.UpdatePreference(repoNode);
                    this.Save();
                }
            }
        }

        /// <summary> 
        /// Deletes the repository node from the preference tree
        /// </summary> 
        public void DeleteRepositoryNode(String repositoryId)
        {
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            if (repoNode != null)
            {            
                // Goes through the private RemovePreference, so a failed removal is logged but
                // Save still runs.
                RemovePreference(repoNode);

                this.Save();
            }
        }


        /// <summary>
        /// Checks if it is a new repository in preferences
        /// </summary>
        /// <returns> True if RepositoryNode is not present in preferences</returns>
        public bool IsNewRepository(String repositoryId)
        {
            return (GetRepositoryNode(repositoryId) == null);
            
        }

        /// <summary>
        /// True when either the repository or the project area has no node.
        /// </summary>
        public bool IsNewProjectArea(String repositoryId, String projectAreaId)
        {
            UserPreference repoNode = GetRepositoryNode(repositoryId);
            return (repoNode == null || GetProjectAreaNode(projectAreaId, repoNode) == null);
        }

        private UserPreference[] GetChannelNodesUnderRepository(UserPreference repositoryNode)
        {
            if (repositoryNode == null)
            {
                return null;
            }

            return repositoryNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        private UserPreference[] GetChannelNodesUnderProjectArea(UserPreference projectAreaNode)
        {
            if (projectAreaNode == null)
            {
                return null;
            }

            return projectAreaNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        private UserPreference[] GetChannelNodesUnderTeamArea(UserPreference teamAreaNode)
        {
            if (teamAreaNode == null)
            {
                return null;
            }

            return teamAreaNode.GetAllChildPreferencesOfType(CHANNEL);
        }

        private UserPreference[] GetProjectAreasNodesUnderRepository(UserPreference repoNode)
        {

            if (repoNode == null)
            {
                return null;
            }

            return repoNode.GetAllChildPreferencesOfType(PROJECT_AREA);
        }

        private UserPreference[] GetTeamAreaNodesUnderProjectArea(UserPreference projectAreaNode)
        {
            if (projectAreaNode == null)
            {
                return null;
            }

            return projectAreaNode.GetAllChildPreferencesOfType(TEAM_AREA);
        }


        /// <summary>
        /// Returns the Repository Node in Preferences
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns> Repository Node</returns>
        private UserPreference GetRepositoryNode(String repositoryId)
        {
            UserPreference[] reponodes = feedPreferences.GetPreferences(REPOSITORY);

            foreach (UserPreference reponode in reponodes)
            {
                if (reponode.Get(ITEMID).Equals(repositoryId))
                {
                    return reponode;
                }
            }

            //Repository not present in preferences
            return null;
        }

        private UserPreference GetWebNode()
        {
            return feedPreferences.GetPreferences(WEB, ID_EXTERNAL);
        }


        /// <summary>
        /// Returns the project area node in the preference tree
        /// </summary>
        /// <param name="projectAreaId"></param>
        /// <param name="repoNode"></param>
        /// <returns></returns>
        private UserPreference GetProjectAreaNode(String projectAreaId, UserPreference repoNode)
        {
            UserPreference[] projectNodes = GetProjectAreasNodesUnderRepository(repoNode);

            if (projectNodes != null)
            {
                foreach (UserPreference pnode in projectNodes)
                {
                    // Stored ids are trimmed before the exact compare, but projectAreaId itself is
                    // not.
                    String paRef = pnode.Get(ITEMID).Trim();

                    if (paRef.Equals(projectAreaId))
                    {
                        return pnode;
                    }
                }
           }

            // project area wasn't found
            return null;
        }


        private UserPreference GetTeamAreaNode(String teamAreaId, UserPreference projectAreaNode)
        {
            UserPreference[] teamNodes = GetTeamAreaNodesUnderProjectArea(projectAreaNode);

            if (teamNodes != null)
            {
                foreach (UserPreference tnode in teamNodes)
                {
                    String taRef = tnode.Get(ITEMID).Trim();

                    if (taRef.Equals(teamAreaId))
                    {
                        return tnode;
                    }
                }
            }

            return null;
        }

     
        /// <summary>
        /// Any missing or badly formed value throws (bool.Parse, int.Parse, Enum.Parse, colour),
        /// and the callers rely on this to find bad channel nodes.
        /// </summary>
        private void SetChannelPropertiesFromPref(Channel channel, UserPreference pref)
        {            
                channel.setUrl(pref.Get(URL));

                channel.setTitle(pref.Get(TITLE));

                channel.IsAutoUpdate = bool.Parse(pref.Get(IS_AUTO_UPDATE));

                channel.IsLimitItem = bool.Parse(pref.Get(IS_ITEMS_LIMIT));

                channel.IsLimitAge = bool.Parse(pref.Get(IS_AGE_LIMIT));

                channel.IsLoadOnStartup = bool.Parse(pref.Get(IS_LOAD_ON_STARTUP));

                channel.setUpdateInterval(int.Parse(pref.Get(UPDATE_INTERVAL)));

                channel.setItemLimit(int.Parse(pref.Get(ITEMS_LIMIT)));

                channel.setAgeLimit(long.Parse(pref.Get(AGE_LIMIT)));

                // The colour is stored as the HTML string from ColorTranslator.ToHtml, so it reads
                // back through FromHtml.
                System.Drawing.Color enumColor = ColorTranslator.FromHtml(pref.Get(COLOR));
                channel.setColor(enumColor);

                channel.Info.Level = (Level)Enum.Parse(typeof(Level), pref.Get(LEVEL));
                channel.Info.RepositoryId = pref.Get(REPOSITORY_ID);
                channel.Info.RepositoryName = pref.Get(REPOSITORY_NAME);
                channel.Info.ProjectAreaId = pref.Get(PROJECT_AREA_ID);
                channel.Info.TeamAreaId = pref.Get(TEAM_AREA_ID);

                channel.FeedType = (FeedTypes)Enum.Parse(typeof(FeedTypes), pref.Get(FEED_TYPE));
                channel.IsExternalFeed = bool.Parse(pref.Get(IS_EXTERNAL_FEED));
                channel.ExternalAuthenticationNeeded = bool.Parse(pref.Get(IS_AUTH_NEEDED));

                channel.Username = pref.Get(AUTH_USERNAME);
                // Stored passwords are always encrypted; see PrepareChannelNodeForStore.
                channel.Password = DataEncryption.DecryptPassword(pref.Get(AUTH_PASSWORD));

                // Initial error message is "Unable to connect"
                channel.setLastError(FeedsLibraryResources.LoadManager_UNABLE_CONNECT);
        }


        /// <summary>
        /// Creates the user preference node from channel. It doesn't store in preference tree.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        private UserPreference PrepareChannelNodeForStore(Channel channel)
        {
            // The URL is both the node id and the URL value, which lets the lookups by URL find
            // this node.
            UserPreference channelPreference = new UserPreference(CHANNEL, channel.getUrl());

            channelPreference.Put(TITLE, channel.getTitle());
            channelPreference.Put(IS_AUTO_UPDATE, channel.IsAutoUpdate.ToString());
            channelPreference.Put(IS_ITEMS_LIMIT, channel.IsLimitItem.ToString());
            channelPreference.Put(IS_LOAD_ON_STARTUP, channel.IsLoadOnStartup.ToString());
            channelPreference.Put(IS_AGE_LIMIT, channel.IsLimitAge.ToString());
            channelPreference.Put(UPDATE_INTERVAL, channel.getUpdateInterval().ToString());
            channelPreference.Put(ITEMS_LIMIT, channel.getItemLimit().ToString());
            channelPreference.Put(AGE_LIMIT, channel.getAgeLimit().ToString());
            channelPreference.Put(COLOR, ColorTranslator.ToHtml(channel.getColor()));
            channelPreference.Put(LEVEL, channel.Info.Level.ToString());
            channelPreference.Put(REPOSITORY_ID, channel.Info.RepositoryId);           
            channelPreference.Put(REPOSITORY_NAME, channel.Info.RepositoryName);
            channelPreference.Put(PROJECT_AREA_ID, channel.Info.ProjectAreaId);
            channelPreference.Put(TEAM_AREA_ID, channel.Info.TeamAreaId);
            channelPreference.Put(FEED_TYPE, channel.FeedType.ToString());
            channelPreference.Put(IS_EXTERNAL_FEED, channel.IsExternalFeed.ToString());
            channelPreference.Put(IS_AUTH_NEEDED, channel.ExternalAuthenticationNeeded.ToString());         

            channelPreference.Put(AUTH_USERNAME, channel.Username ?? string.Empty);
            // A null username or password becomes an empty string, so the values read back are
            // never null.
            channelPreference.Put(AUTH_PASSWORD, DataEncryption.EncryptPassword(channel.Password ?? string.Empty));
            channelPreference.Put(URL, channel.getUrl());
            return channelPreference;

        }

        
        /// <summary>
        /// Creates list of channels from list of preferences
        /// </summary>
        /// <param name="preferences">channel preferences</param>
        /// <returns></returns>
        private Channels CreateChannels(UserPreference[] preferences)
        {
            Channels channels = FeedFactory.DefaultInstance().CreateChannels();           
            if (preferences != null)
            {
                foreach (UserPreference pref in preferences)
                {
                    Channel channel = FeedFactory.DefaultInstance().CreateChannel();

                    // Unlike RecursivelyLoadChannels, a bad node here throws to the caller and is
                    // not removed.
                    SetChannelPropertiesFromPref(channel, pref);

                    channels.GetInternalContents().Add(channel);
                }
            }
            return channels;
        }


        
        /// <summary>
        /// searches for a channel preference in preference tree if it is internal feed.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        private UserPreference SearchParentForChannel(Channel channel)
        {
            switch (channel.Info.Level)
            {

                case Level.REPOSITORY:
                // LOGIN level channels are looked up under the repository node, like REPOSITORY
                // and DEFAULT.
                case Level.LOGIN:
                case Level.DEFAULT:
                    return GetRepositoryNode(channel.Info.RepositoryId);
                   
                case Level.PROJECT_AREA:
                    UserPreference repoNode = GetRepositoryNode(channel.Info.RepositoryId);                    
                    return GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);
                    
                case Level.TEAM_AREA:
                     repoNode = GetRepositoryNode(channel.Info.RepositoryId);
                    UserPreference paNode = GetProjectAreaNode(channel.Info.ProjectAreaId, repoNode);                   
                    return GetTeamAreaNode(channel.Info.TeamAreaId, paNode);                    
               default:                    
                    return null;          
            }
        }
    }
}
