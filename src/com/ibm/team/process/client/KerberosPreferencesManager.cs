/*
 * Reads and writes the Kerberos realm, KDC and configuration-file settings kept in a user
 * preferences file. The file is "kerberos_shared.prefs" by default or a name given by the caller,
 * and each constructor loads its preferences object once. The getters scan every node grouped
 * under the "kerberospreference" type and return the first non-empty value for the requested key.
 * The store methods write into the one node with id "kerberos" under that type and save the file
 * at once.
 */
using System;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.process.client
{
    public class KerberosPreferencesManager
    {
        string fileName;
        private String KERBEROS_PREFS = "kerberos_shared.prefs";
        UserPreferences kerberosPreferences;

        private String CURRENT_KERBEROS_REALM = "currentkerberosrealm";
        private String CURRENT_KERBEROS_KDC = "currentkerberoskdc";
        private String CURRENT_KERBEROS_CONFIG_FILE = "currentkerberosconfigfile";

        private String CURRENT_PREFERENCE = "kerberospreference";

        private String KERBEROS = "kerberos";

        public KerberosPreferencesManager()
        {
            this.fileName = this.KERBEROS_PREFS;
            InitializePreferences(fileName);
        }

        void InitializePreferences(string inputFileName)
        {
            this.kerberosPreferences = UserPreferences.GetCurrentPreferences(inputFileName);
        }

        public KerberosPreferencesManager(string inputFileName)
        {
            this.fileName = inputFileName;
            InitializePreferences(inputFileName);
        }

        public string GetCurrentKerberosRealm()
        {
            return GetPreference(this.CURRENT_KERBEROS_REALM);
        }

        public string GetCurrentKerberosKDC()
        {
            return GetPreference(this.CURRENT_KERBEROS_KDC);
        }

        public string GetCurrentKerberosConfigFile()
        {
            return GetPreference(this.CURRENT_KERBEROS_CONFIG_FILE);
        }

        /// <summary>
        /// Nodes are checked in the order GetPreferences yields them, and an empty value counts as
        /// absent. A key stored as String.Empty, which the Store methods write for null, therefore
        /// reads back as null.
        /// </summary>
        internal string GetPreference(String preferenceType)
        {
            foreach (UserPreference preference in this.kerberosPreferences.GetPreferences(this.CURRENT_PREFERENCE))
            {
                String result = preference.Get(preferenceType);

                if (!String.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            return null;
        }

        public void StorePreference(String preferenceType, String preferenceValue)
        {
            // The node is looked up by type and id; when none exists yet, a fresh one is built and
            // handed to UpdatePreference before saving.
            UserPreference kerberosPrefsNode = this.kerberosPreferences.GetPreferences(this.CURRENT_PREFERENCE, KERBEROS);

            if (kerberosPrefsNode == null)
            {
                kerberosPrefsNode = new UserPreference(this.CURRENT_PREFERENCE, KERBEROS);
            }

            kerberosPrefsNode.Put(preferenceType, preferenceValue);
            this.kerberosPreferences.UpdatePreference(kerberosPrefsNode);
            // Each store saves the whole file, so setting realm, KDC and config file in turn saves
            // three times.
            this.kerberosPreferences.Save();
        }

        public void StoreCurrentKerberosRealm(String kerberosRealm)
        {
            // Null is stored as an empty string, and GetPreference reads an empty value as null,
            // so passing null clears the setting as far as the getters can see.
            if (kerberosRealm == null)
            {
                kerberosRealm = String.Empty;
            }

            StorePreference(CURRENT_KERBEROS_REALM, kerberosRealm);
        }

        public void StoreCurrentKerberosKDC(String kerberosKDC)
        {
            if (kerberosKDC == null)
            {
                kerberosKDC = String.Empty;
            }

            StorePreference(CURRENT_KERBEROS_KDC, kerberosKDC);
        }

        public void StoreCurrentKerberosConfigFile(String kerberosConfigFile)
        {
            if (kerberosConfigFile == null)
            {
                kerberosConfigFile = String.Empty;
            }

            StorePreference(CURRENT_KERBEROS_CONFIG_FILE, kerberosConfigFile);
        }

        public void DeletePreferences()
        {
            this.kerberosPreferences.DeletePreferences();
            this.kerberosPreferences.Save();
        }

    }
}
