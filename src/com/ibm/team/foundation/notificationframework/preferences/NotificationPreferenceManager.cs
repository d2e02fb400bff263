/*
 * A lazily created singleton reads and writes the file through UserPreferences, fetched anew on
 * each access and not cached here. SaveTrigger turns one trigger into a UserPreference, storing
 * each setting as text and writing the file at once. LoadTriggers does the reverse, parsing the
 * text back and dropping entries that lack the Id or category a trigger needs. The two methods
 * share only the key names below.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.notificationframework.preferences
{
    /// <summary>
    /// Keeps the user's trigger settings in "notification.prefs": one "trigger" entry per
    /// trigger Id, read back as triggers for NotificationManager.ConfigureTriggers.
    /// </summary>
    public class NotificationPreferenceManager
    {
        /// <summary>
        /// These key names are what existing files hold; changing one leaves the saved values under
        /// the old key unread.
        /// </summary>
        private const string PREFERENCES_FILE = "notification.prefs";
        private const string TRIGGER = "trigger";
        private const string CATEGORY = "category";
        private const string TYPE = "type";
        private const string NOTIFIER = "notifier";
        private const string NAME = "name";
        private const string ENABLED = "enabled";
        private const string MIN_PRIORITY = "minPriority";
        private const string SHOW_INFO = "showInfo";
        private const string SHOW_WARNING = "showWarning";
        private const string SHOW_ERROR = "showError";
        private const string TEXT_FILTER = "textFilter";

        private static readonly object instanceLock = new object();
        private static NotificationPreferenceManager instance;

        public static NotificationPreferenceManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    // The lock keeps two threads asking at the same time from creating two
                    // instances.
                    return instance ?? (instance = new NotificationPreferenceManager());
                }
            }
        }

        private NotificationPreferenceManager()
        {
        }

        private UserPreferences Preferences
        {
            get { return UserPreferences.GetCurrentPreferences(PREFERENCES_FILE); }
        }

        public void SaveTrigger(NotificationTrigger trigger)
        {
            // The entry is identified by the TRIGGER name plus the trigger's Id, which is how
            // LoadTriggers finds it again.
            UserPreference preference = new UserPreference(TRIGGER, trigger.Id);
            preference.Put(CATEGORY, trigger.CategoryId);
            // Null values are left out; a missing key reads back as null, which LoadTriggers
            // relies on in its CATEGORY check.
            if (trigger.TypeId != null)
                preference.Put(TYPE, trigger.TypeId);
            if (trigger.NotifierId != null)
                preference.Put(NOTIFIER, trigger.NotifierId);
            if (trigger.Name != null)
                preference.Put(NAME, trigger.Name);
            // bool.ToString gives "True" or "False", which Flag parses back with bool.TryParse.
            preference.Put(ENABLED, trigger.Enabled.ToString());
            preference.Put(MIN_PRIORITY, trigger.MinPriority.ToString());
            preference.Put(SHOW_INFO, trigger.ShowInfo.ToString());
            preference.Put(SHOW_WARNING, trigger.ShowWarning.ToString());
            preference.Put(SHOW_ERROR, trigger.ShowError.ToString());
            if (trigger.TextFilter != null)
                preference.Put(TEXT_FILTER, trigger.TextFilter);

            UserPreferences preferences = Preferences;
            preferences.UpdatePreference(preference);
            // The file is written on every call, once per saved trigger.
            preferences.Save();
        }

        /// <summary>
        /// The saved triggers; none when the file cannot be read (traced).
        /// </summary>
        public List<NotificationTrigger> LoadTriggers()
        {
            List<NotificationTrigger> triggers = new List<NotificationTrigger>();
            try
            {
                foreach (UserPreference preference in Preferences.GetPreferences(TRIGGER))
                {
                    // Without a category the trigger could not be matched: shouldHandle calls
                    // CategoryId.Equals, which would throw on null.
                    if (preference.Id == null || preference.Get(CATEGORY) == null)
                        continue;
                    int minPriority;
                    // A missing or unparsable value leaves 0, for example "abc" gives 0, and a 0
                    // minimum lets every priority through shouldHandle.
                    int.TryParse(preference.Get(MIN_PRIORITY), out minPriority);
                    triggers.Add(new NotificationTrigger(preference.Id, preference.Get(CATEGORY), preference.Get(TYPE), preference.Get(NOTIFIER))
                    {
                        Name = preference.Get(NAME),
                        Enabled = Flag(preference, ENABLED),
                        MinPriority = minPriority,
                        ShowInfo = Flag(preference, SHOW_INFO),
                        ShowWarning = Flag(preference, SHOW_WARNING),
                        ShowError = Flag(preference, SHOW_ERROR),
                        TextFilter = preference.Get(TEXT_FILTER)
                    });
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Cannot read the notification triggers from " + PREFERENCES_FILE + ": " + e);
            }
            return triggers;
        }

        private static bool Flag(UserPreference preference, string key)
        {
            bool value;
            // Missing or unparsable text counts as false: "True" gives true, "yes" gives false.
            return bool.TryParse(preference.Get(key), out value) && value;
        }
    }
}
