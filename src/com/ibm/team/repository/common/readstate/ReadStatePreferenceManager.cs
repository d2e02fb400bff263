/*
 * Keeps read timestamps in a user preference tree, loaded from the given file under a readstates
 * root. The tree has one repository node per repository id, and each node holds item children that
 * carry the ticks in a time attribute. Each change is passed to Save at once. ReadStateManager
 * wraps these calls and handles their exceptions.
 */
using System;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.repository.common.readstate
{
    class ReadStatePreferenceManager : AbstractPersistenceManager
    {
        private readonly String fileName;

        private const String TAG_ROOT = "readstates";
        private const String TAG_REPOSITORY = "repository";
        private const String TAG_ITEM = "item";

        private const String ATTR_ITEM_TIME = "time";

        private UserPreferences readStatePreferences;

        /// <summary>
        /// Preferences are loaded during construction, so an exception from loading propagates out
        /// of the constructor.
        /// </summary>
        internal ReadStatePreferenceManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences();
        }

        private void InitializePreferences()
        {
            readStatePreferences = UserPreferences.GetCurrentPreferences(fileName, TAG_ROOT);
        }

        public override void Save()
        {
            readStatePreferences.Save();
        }

        public void StoreReadState(String repositoryId, String itemId, String ticks)
        {            
            UserPreference repositoryRef = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);
            // An existing entry is removed first, so each item keeps a single time. IsItemStored
            // is false for an unknown repository, so repositoryRef is never used here while null.
            if (IsItemStored(repositoryId, itemId))
            {
                UserPreference itemPrefToRemove = repositoryRef.GetChildPreference(TAG_ITEM, itemId);
                repositoryRef.RemoveChildPreference(itemPrefToRemove);
            }
            // The first write for a repository creates its node and registers it before the item
            // is attached.
            if (null == repositoryRef)
            {
                repositoryRef = new UserPreference(TAG_REPOSITORY, repositoryId);
                readStatePreferences.AddPreference(repositoryRef);
            }
            UserPreference item = new UserPreference(TAG_ITEM, itemId);
            item.Put(ATTR_ITEM_TIME, ticks);
            repositoryRef.AddChildPreference(item);
            // The modified repository node is handed back to the tree, then Save persists it.
            readStatePreferences.UpdatePreference(repositoryRef);
            Save();
        }

        public Int64 GetStoredTime(String repositoryId, String itemId)
        {
            UserPreference repositoryRef = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);
            if (null != repositoryRef)
            {
                UserPreference item = repositoryRef.GetChildPreference(TAG_ITEM, itemId);
                if (null != item)
                {
                    // A non-numeric or missing time attribute makes Int64.Parse throw;
                    // ReadStateManager catches this and reports -1.
                    return Int64.Parse(item.Get(ATTR_ITEM_TIME));
                }
            }
            return -1;
        }

        public bool IsItemStored(String repositoryId, String itemId)
        {
            UserPreference repositoryRef = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);
            if (null != repositoryRef && null != repositoryRef.GetChildPreference(TAG_ITEM, itemId))
            {
                return true;
            }
            return false;
        }

        public void RemoveStoredTime(String repositoryId, String itemId)
        {
            UserPreference repositoryRef = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);
            if (null != repositoryRef)
            {                
                UserPreference itemPrefToRemove = repositoryRef.GetChildPreference(TAG_ITEM, itemId);
                // Saves only when an entry was actually removed; an unknown repository or item
                // leaves the file untouched.
                if (null != itemPrefToRemove)
                {
                    repositoryRef.RemoveChildPreference(itemPrefToRemove);
                    readStatePreferences.UpdatePreference(repositoryRef);
                    Save();
                }
            }
        }
    }
}
