/*
 * Stores one timestamp per feed and user in a preferences file, so callers can record when a feed
 * was last downloaded and read that time back. Both public methods build a key from the feed URL
 * by putting the user name in place of the user placeholder, then look up a "feed" preference node
 * under that key. UpdateTimeStamp rewrites or adds that node and saves the file;
 * GetLastDownloadTime reads the stored text back as a tick count. The one shared instance is built
 * on first access to Instance and loads the default file then.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.feeds {
    public class FeedTimeStampManager {
        
        /// <summary>
        /// Loaded once in the constructor and shared by every read and write; UpdateTimeStamp skips
        /// its work when this is null.
        /// </summary>
        private readonly UserPreferences feedTimeStamps;
        private const string DEFAULT_FILE_NAME = "feed_timestamps.xml";
        private const string USER_VARIABLE = "{$user}";
        private const string FEED = "feed";
        private const string ID = "id";
        private const string TIMESTAMP = "timestamp";
        private static FeedTimeStampManager instance;

        /// <summary>
        /// Creates the instance on first access, so the preferences file is not loaded until a
        /// caller first needs it.
        /// </summary>
        public static FeedTimeStampManager Instance {
            get {
                if (instance == null) {
                    instance = new FeedTimeStampManager();
                }
                return instance;
            }
        }
        private FeedTimeStampManager()
            : this(DEFAULT_FILE_NAME) {

        }

        private FeedTimeStampManager(string fileName){
             feedTimeStamps = UserPreferences.GetCurrentPreferences(fileName);
        }
        
        /// <summary>
        /// The timestamp is stored as given, as text; GetLastDownloadTime later parses it as a tick
        /// count, so callers must pass a number of ticks for the read to give a matching DateTime.
        /// </summary>
        public void UpdateTimeStamp(string feedUrl, string user, string timestamp) {
            // A null or empty user leaves the file unchanged and nothing is saved.
            if (String.IsNullOrEmpty(user)) {
                return;
            }
            if (feedTimeStamps != null) {
                
                String id = GetIdFromUrl(feedUrl, user);
                UserPreference timeStampNode = feedTimeStamps.GetPreferences(FEED, id);
                if (timeStampNode != null) {
                    UpdateExistingTimeStamp(timeStampNode, timestamp);
                } else {
                    AddNewTimeStamp(id, timestamp);
                }               
                // Saves after every single update, so each call writes the whole file once.
                feedTimeStamps.Save();
            }
        }        

        public DateTime GetLastDownloadTime(string feedUrl, string contributor) {
            // Tick 0 (midnight, 1 January of year 1) is what the caller gets when no node or no
            // timestamp text exists for the key.
            DateTime timestamp = new DateTime(0);

            String id = GetIdFromUrl(feedUrl, contributor);

            UserPreference timestampNode = feedTimeStamps.GetPreferences(FEED, id);
            if (timestampNode != null) {
                string time = timestampNode.Get(TIMESTAMP); 
                if (!string.IsNullOrEmpty(time)) {
                    long timestampStr;
                    // If the text is not a valid long, TryParse sets the value to 0, so the result
                    // falls back to tick 0 as well.
                    long.TryParse(time, out timestampStr);
                    timestamp = new DateTime(timestampStr);
                }
            }
            return timestamp;
        }

        /// <summary>
        /// Example: "feeds/{$user}/items" with user "u1" gives "feeds/u1/items"; a URL without the
        /// placeholder is its own key for every user. A null user makes String.Replace drop the
        /// placeholder.
        /// </summary>
        private static String GetIdFromUrl(String feedUrl, String user) {
            if (feedUrl.Contains(USER_VARIABLE)) {
                return feedUrl.Replace(USER_VARIABLE, user);
            }
            return feedUrl;
        }

        private void UpdateExistingTimeStamp(UserPreference node, string timestamp) {
            // Removes the old value before putting the new one and then hands the node back to the
            // store, so the file holds a single timestamp for the key.
            node.Remove(TIMESTAMP);
            node.Put(TIMESTAMP, timestamp);
            feedTimeStamps.UpdatePreference(node);
        }

        private void AddNewTimeStamp(String id, string timestamp) {
            UserPreference newNode = new UserPreference(FEED, id);
            newNode.Put(TIMESTAMP, timestamp);
            feedTimeStamps.AddPreference(newNode);
        }     
    }
}
