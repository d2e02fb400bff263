/*
 * Drives the General options control. It shows the notification preference from the current
 * preference provider, tracks the checkbox in a field, and on save writes back a changed value and
 * announces it. A button asks the core events mediator to clear history. A security preferences
 * child control is initialized on open and saved on every save.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences.args;
using com.ibm.team.foundation.preference.pages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.preference.ui
{
    /// <summary>
    /// Interaction logic for GeneralOptionUI.xaml
    /// </summary>
    public partial class GeneralOptionUI : OptionPageUserControl
    {
        private WebBrowserOptionPage webBrowserOptionPage;
        private bool enableNotification = false;

        public GeneralOptionUI()
        {
            InitializeComponent();
      
        }

        private void OnClickClearButton(object sender, EventArgs e)
        {
            CoreEventsMediator.DefaultInstance.OnClearHistory();

        }

        public override void InitializeUIOnOpen()
        {
            // initialize the notification preference
            enableNotification = ClientEnvironment.CurrentPreferenceProvider.EnableNotification;
            // The field matches the provider here, so OnSave sees a change only if the checkbox is
            // toggled afterwards.
            showAlertCheckBox.IsChecked = enableNotification;
            SecurityPreferencesControl.Initialize();
        }
        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
            webBrowserOptionPage = optionPage as WebBrowserOptionPage;
        }

        public override bool OnSave()
        {
            // Storing and raising the event happen only on a real change. For example, if the
            // provider holds true and the box is unticked, the field is false, so false is stored
            // and broadcast.
            if (enableNotification != ClientEnvironment.CurrentPreferenceProvider.EnableNotification)
            {
                ClientEnvironment.CurrentPreferenceProvider.EnableNotification = enableNotification;

                EnableNotificationEventArgs eventargs = new EnableNotificationEventArgs { IsNotificationEnabled = showAlertCheckBox.IsChecked };
                CoreEventsMediator.DefaultInstance.OnNotificationPreferenceChanged(eventargs);
            }
            // Runs whether or not the notification flag changed, and the page never blocks the
            // apply.
            SecurityPreferencesControl.Save();
            return true;
        }
        private void OnCheckBoxStatusChange(object sender, RoutedEventArgs e)
        {
            enableNotification = showAlertCheckBox.IsChecked.Value;
        }
    }
}
