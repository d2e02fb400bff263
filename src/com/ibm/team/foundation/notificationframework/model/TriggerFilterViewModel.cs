/*
 * View model that binds a trigger filter editor to the currently selected NotificationTrigger.
 * SelectionChanged stores the trigger and raises PropertyChanged for the bound properties, so the
 * view re-reads them. Getters return fixed defaults when nothing is selected, and setters write
 * straight into the selected trigger. Edits therefore stay in memory until SaveTriggerChanges
 * passes the selection to NotificationPreferenceManager for persistence.
 */
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.foundation.notificationframework.alerts;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.notificationframework.preferences;
using com.ibm.team.foundation.notificationframework.resources;

namespace com.ibm.team.foundation.notificationframework.model
{
    internal class TriggerFilterViewModel : INotifyPropertyChanged
    {
        #region properties

        public List<string> Priorities
        {
            get
            {
                // Five labels, highest first. The index of a label in this list is the value
                // MinPriority exchanges with the view.
                return new List<string>(5){NotificationResources.NotificationsPreferencesPage_HIGHEST,
                NotificationResources.NotificationsPreferencesPage_HIGH,
                NotificationResources.NotificationsPreferencesPage_NORMAL,
                NotificationResources.NotificationsPreferencesPage_LOW,
                NotificationResources.NotificationsPreferencesPage_LOWEST};
            }
        }

        public List<Notifier> Notifiers
        {
            get
            {
                List<Notifier> notifiersSelection = new List<Notifier>(1);
                // Notifiers come back sorted by name, so the list order is stable, and each read
                // builds a new list.
                Notifier[] notifiers = NotificationManager.Instance.GetNotifier(true);
                if (notifiers != null)
                {
                    foreach (Notifier notifier in notifiers)
                    {
                        notifiersSelection.Add(notifier);
                    }
                }
                return notifiersSelection;
            }
        }

        public bool IsConfigurationEnabled
        {
            get
            {
                // Editing controls are enabled only while a trigger is selected.
                return selection != null;
            }
        }

        public int MinPriority
        {
            get
            {
                // Maps the stored priority to a list index as 5 minus the stored value. For
                // example, a stored 5 gives index 0, the first label, and a stored 1 gives index
                // 4.
                if (selection != null)
                    return 5 - selection.MinPriority;
                // With no selection, index 0 is reported.
                return 0;
            }
            set
            {
                // Negative indexes such as -1 are ignored. Otherwise the inverse mapping applies,
                // so index 2 stores 3.
                if (selection != null && value > -1)
                    selection.MinPriority = (5 - value);
            }
        }

        public string TextFilter
        {
            get
            {
                // Returns an empty string rather than null when nothing is selected.
                if (selection == null)
                    return string.Empty;
                return selection.TextFilter;
            }
            set
            {
                if (selection != null)
                    selection.TextFilter = value;
            }
        }

        public bool ShowInfo
        {
            get
            {
                // With no selection, each severity option reads as checked.
                if (selection == null)
                    return true;
                return selection.ShowInfo;
            }
            set
            {
                selection.ShowInfo = value;
            }
        }

        public bool ShowWarning
        {
            get
            {
                if (selection == null)
                    return true;
                return selection.ShowWarning;
            }
            set
            {
                selection.ShowWarning = value;
            }
        }

        public bool ShowError
        {
            get
            {
                if (selection == null)
                    return true;
                return selection.ShowError;
            }
            set
            {
                selection.ShowError = value;
            }
        }

        #endregion

        #region public methods

        public void SelectionChanged(NotificationTrigger trigger)
        {
            this.selection = trigger;
            // Bound controls re-read every property from the new trigger. A null trigger makes
            // them show the defaults.
            NotifyPropertyChange();
        }

        public void SaveTriggerChanges()
        {
            // Persists the selected trigger, and does nothing when no trigger is selected.
            SaveTriggerChanges(this.selection);
        }

        #endregion

        #region private methods

        private void SaveTriggerChanges(NotificationTrigger trigger)
        {
            if (trigger != null)
            {
                NotificationPreferenceManager
                    .Instance.SaveTrigger(trigger);
            }
        }

        private void NotifyPropertyChange()
        {
            this.OnPropertyChanged("ShowInfo");
            this.OnPropertyChanged("ShowWarning");
            this.OnPropertyChanged("ShowError");

            this.OnPropertyChanged("IsConfigurationEnabled");
            this.OnPropertyChanged("ShowInfo");
            this.OnPropertyChanged("MinPriority");
            this.OnPropertyChanged("TextFilter");
        }

        #endregion

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            // Skips raising when no handler has subscribed, so a null delegate is never invoked.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region private attributes

        /// <summary>
        /// The trigger being edited, or null when nothing is selected; the getters test it before
        /// reading.
        /// </summary>
        private NotificationTrigger selection;

        #endregion
    }
}
