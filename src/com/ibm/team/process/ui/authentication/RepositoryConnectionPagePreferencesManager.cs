using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.exception;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Keeps recent connection-page values in one preferences file. Each value is stored as a
    /// "preference" entry whose id is the value itself and whose "type" attribute names the field
    /// it was typed into.
    /// </summary>
    public class RepositoryConnectionPagePreferencesManager
    {
        /// <summary>
        /// The file name is used when the parameterless constructor is called. Another file can be
        /// passed to the second constructor.
        /// </summary>
        private readonly String DEFAULT_SCM_PREFS = "connectionpage.prefs";
        private String fileName;
        private UserPreferences connectionPagePreferences;

        private readonly String PREFERENCE = "preference";
        private readonly String TYPE = "type";
        private readonly String HOSTNAME = "hostname";
        private readonly String USERID = "userid";
        private readonly String CERTIFICATESTORE = "certificatestore";
        private readonly String URI = "uri";
        private readonly String KERBEROS_REALM = "kerberosrealm";
        private readonly String KERBEROS_KDC = "kerberoskdc";
        private readonly String KERBEROS_CONFIG_FILE = "kerberosconfigfile";
        
        
        /// <summary>
        /// Instantiates the Preferences Manager with the default filename
        /// </summary>
        public RepositoryConnectionPagePreferencesManager()
        {
            // The file name is recorded before loading, so the field and the loaded store always
            // refer to the same file.
            fileName = DEFAULT_SCM_PREFS;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(String fileName)
        {
            this.connectionPagePreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /**
		 * Instantiates the Preferences Manager with a user specified filename
		 * 
		 * @param fileName File name to store the preferences in.
		 */
        public RepositoryConnectionPagePreferencesManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences(fileName);
        }


        #region Getter Methods

        /**
         * Gets all of the most recently used Host Names
         * 
         * @return List of host names
         */
        internal List<String> GetHostNames()
        {
            return GetPreferencesOfType(HOSTNAME);
        }

        /**
         * Gets all of the most recently used URI locations
         * 
         * @return List of URI locations.
         */
        internal List<String> GetURIs()
        {
            return GetPreferencesOfType(URI);
        }

        /**
         * Gets all of the most recently used user id's.
         * 
         * @return The list of user ids
         */
        internal List<String> GetUserIds()
        {
            return GetPreferencesOfType(USERID);
        }

        /**
         * Gets all of the most recently Certificate Store locations
         * 
         * @return List of store locations
         */
        internal List<String> GetCertificateStores()
        {
            return GetPreferencesOfType(CERTIFICATESTORE);
        }


        /**
         * Gets all of the most recently used Kerberos Realms.
         * 
         * @return List of Kerberos Realms.
         */
        internal List<String> GetKerberosRealms()
        {
            return GetPreferencesOfType(KERBEROS_REALM);
        }


        /**
         * Gets all of the most recently used Kerberos KDCs
         * 
         * @return List of Kerberos KDC.
         */
        internal List<String> GetKerberosKDCs()
        {
            return GetPreferencesOfType(KERBEROS_KDC);
        }

        /**
         * Gets all of the most recently used Kerberos Configuration files
         * 
         * @return List of Kerberos Configuration files.
         */
        internal List<String> GetKerberosConfigFiles()
        {
            return GetPreferencesOfType(KERBEROS_CONFIG_FILE);
        }
        /**
         * Gets all of the preferences of the given specific type.
         * 
         * @param preferenceType The type of preference to look for.
         * @return List of the ids of the matching preferences.
         */
        internal List<String> GetPreferencesOfType(String preferenceType)
        {
            // Every "preference" entry is read, whatever its type, and then filtered here. The
            // cost therefore grows with the whole history, not just with the type asked for.
            UserPreference[] uPrefs = connectionPagePreferences.GetPreferences(PREFERENCE);
            List<String> lstPrefs = new List<String>();
            for (int i = 0; i < uPrefs.Length; i++)
            {
                // Entries with no type attribute are skipped rather than treated as a match.
                String type = uPrefs[i].Get(TYPE);

                // The comparison is ordinal and case-sensitive, so "HostName" would not match
                // "hostname".
                if ((type != null) && (type.Equals(preferenceType)))
                {
                    // The id is the remembered value itself. The results keep the order of the
                    // store, and an empty list is returned when nothing matches.
                    lstPrefs.Add(uPrefs[i].Id);
                }
            }
            return lstPrefs;
        }

        #endregion
        #region Store Methods

        /**
       * Stores a host name in the preferences.
       * 
       * @param hostname The host name to store.
       */
        public void StoreHostName(String hostname)
        {
            StorePreference(hostname, HOSTNAME);
        }

        /**
       * Stores a URI in the preferences.
       * 
       * @param uri The uri to store.
       */
        public void StoreURI(String uri)
        {
            StorePreference(uri, URI);
        }

        /**
       * Stores a user id in the preferences.
       * 
       * @param userId The user Id to store.
       */
        public void StoreUserId(String userId)
        {
            StorePreference(userId, USERID);
        }

        /**
       * Stores a Certificate Store in the preferences.
       * 
       * @param certificateStore The certificate store to store.
       */
        public void StoreCertificateStore(String certificateStore)
        {
            StorePreference(certificateStore, CERTIFICATESTORE);
        }

        /**
         * Stores a preference based on it's type. The store is set in the constructor for the preference manager.
         * 
         * @param preferenceId The value of the preference.
         * @param preferenceType The type of preference. StoreType stores the type of preference and is used in the other getter methods.
         */
        public void StorePreference(String preferenceId, String preferenceType)
        {
            // Entries are keyed by id alone. A value already stored under another type is reused
            // and gets its type overwritten, so the same text cannot be remembered under two types
            // at once.
            UserPreference userPreference = connectionPagePreferences.GetPreferences(PREFERENCE, preferenceId);

            if (userPreference == null)
            {
                userPreference = new UserPreference(PREFERENCE, preferenceId);
            }

            // The type is written on every store, including for a reused entry, so the latest type
            // always wins.
            userPreference.Put(TYPE, preferenceType);

            connectionPagePreferences.UpdatePreference(userPreference);
            // Each store writes the file right away. Storing several values in a row means several
            // writes.
            connectionPagePreferences.Save();
        }

        /**
        * Stores a Kerberos Realm in the preferences.
        * 
        * @param kerberosRealm The Kerberos Realm to store.
        */
        public void StoreKerberosRealms(String kerberosRealm)
        {
            StorePreference(kerberosRealm, KERBEROS_REALM);
        }

        /**
        * Stores a Kerberos KDC in the preferences.
        * 
        * @param kerberosKDC The Kerberos KDC to store.
        */
        public void StoreKerberosKDCs(String kerberosKDC)
        {
            StorePreference(kerberosKDC, KERBEROS_KDC);
        }

        /**
        * Stores a Kerberos Configuration file in the preferences.
        * 
        * @param kerberosConfigFile The Kerberos Configuration file to store.
        */
        public void StoreKerberosConfigFiles(String kerberosConfigFile)
        {
            StorePreference(kerberosConfigFile, KERBEROS_CONFIG_FILE);
        }

        #endregion
        #region Remove/Delete Methods

        /**
         * Removes the preference if it exists.
         * 
         * @param preferenceId The preference to remove. Type doesn't matter in this case, unique key is the Id.
         */
        internal void RemovePreference(String preferenceId)
        {
            // Only the id is given, so an entry is removed whatever its type.
            connectionPagePreferences.RemovePreference(PREFERENCE, preferenceId);
            connectionPagePreferences.Save();
        }

        /**
         * Deletes the preferences and, in effect, completely destroys the file. Use this method with a lot of caution!
         */
        public void DeletePreferences()
        {
            // Saving after the delete writes the now-empty store back to the same file.
            connectionPagePreferences.DeletePreferences();
            connectionPagePreferences.Save();
        }

        /**
         * Clears the history from conn pref page and adds preferences back with 
         * preferences manager from active connections in TRC. Keeps this list synchronized.
         */
        public void ClearHistory()
        {
            // The stored history is wiped before it is rebuilt from the connections the client
            // currently knows, so only live connections stay remembered.
            connectionPagePreferences.ClearPreferences();

            ITeamRepository[] reposFromTRC = TeamRepositoryClient.DefaultInstance.GetTeamRepositories();

            // With no repositories returned, the history stays empty and is saved that way.
            if (reposFromTRC != null)
            {
                // The try wraps the whole loop. A failure while storing one repository stops the
                // remaining ones but keeps whatever was already stored.
                try
                {
                    foreach (ITeamRepository repo in reposFromTRC)
                    {
                        StoreURI(repo.ConnectionInfo.RepositoryURI);
                        // Empty user ids and certificate locations are not remembered, so blank
                        // entries never appear in the history lists.
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.LoginDisplayName))
                        {
                            StoreUserId(repo.ConnectionInfo.LoginDisplayName);
                        }
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.CertificateLocation))
                        {
                            StoreCertificateStore(repo.ConnectionInfo.CertificateLocation);
                        }
                        // A host name made only of whitespace is also skipped, because the trimmed
                        // length must be non-zero.
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.Name) && repo.ConnectionInfo.Name.Trim().Length > 0)
                        {
                            StoreHostName(repo.ConnectionInfo.Name);
                        }
                    }
                }
                catch (TeamFoundationException e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format(@"RepositoryConnectionPreferencesManager:Exception writing URI to preferences file: {0}", e.ToString()));
                }
            }

            // A last save runs even after a caught failure, so the cleared or partly rebuilt state
            // is persisted.
            connectionPagePreferences.Save();
        }
        #endregion
    }    
}
