using System;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.build.util
{
    /// <summary>
    /// Keeps all build preferences as keys of a single "build" preference inside the build.prefs
    /// file.
    /// </summary>
    class BuildPreferenceManager
    {
        private const string PREF_FILE = "build.prefs";
        private const string STORE_KEY = "build";

        private const string VAL_TRUE = "true";
        private const string VAL_FALSE = "false";

        /// <summary>
        /// gets the content of a user preference store with <code>STORE_KEY</code>
        /// </summary>
        /// <param name="preferenceKey">the key in the prefernce store to get</param>
        /// <returns></returns>
        private static UserPreference GetPreference(String preferenceKey)
        {
            // The first lookup of any key creates and saves the "build" preference with that key
            // set to an empty string.
            UserPreferences currentPreferences = UserPreferences.GetCurrentPreferences(PREF_FILE);
            UserPreference pref;
            UserPreference[] prefs = currentPreferences.GetPreferences(STORE_KEY);
            if (prefs.Length == 0)
            {
                pref = new UserPreference(STORE_KEY);
                pref.Put(preferenceKey, string.Empty);
                currentPreferences.AddPreference(pref);
                currentPreferences.Save();
            }
            else
            {
                // Only the first preference stored under STORE_KEY is used, and any further ones
                // are ignored.
                pref = prefs[0];
            }
            return pref;
        }

        /// <summary>
        /// Updates the content of the <code>UserPreference</code> with preference id equals to <code>preferenceKey</code>
        /// </summary>
        /// <param name="preference">the preference store to be updated</param>
        private static void UpdatePreferences(UserPreference preference)
        {
            // Save failures are only traced, so callers never learn that a value was not
            // persisted.
            UserPreferences currentPreferences = UserPreferences.GetCurrentPreferences(PREF_FILE);
            try
            {
                currentPreferences.UpdatePreference(preference);
                currentPreferences.Save();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problems saving the preference store: " + ex);
            }
        }


        /// <summary>
        /// Stores key/val in the user preference store
        /// </summary>
        /// <param name="preferenceKey">the key in the user preference store</param>
        /// <param name="val">the value to store</param>
        public static void SetPreference(String preferenceKey, String val)
        {
            // Empty keys and empty values are ignored, so a stored value cannot be cleared through
            // this method.
            if (!String.IsNullOrEmpty(preferenceKey) && !String.IsNullOrEmpty(val))
            {
                UserPreference pref = GetPreference(preferenceKey);
                pref.Put(preferenceKey, val);
                UpdatePreferences(pref);
            }
        }



        /// <summary>
        /// Gets the value stored in the user preference store for a key
        /// </summary>
        /// <param name="preferenceKey">the key in the user preference store</param>
        /// <returns></returns>
        public static String GetPreferenceValue(String preferenceKey)
        {
            // A null or empty key returns null without touching the preference file.
            if (!String.IsNullOrEmpty(preferenceKey))
            {
                return GetPreference(preferenceKey).Get(preferenceKey);
            }
            return null;
        }

        public static bool IsTrueValue(string value)
        {
            // Only "true", in any letter case, counts as true, and null or any other text is
            // false.
            return value != null && value.Equals(VAL_TRUE, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
