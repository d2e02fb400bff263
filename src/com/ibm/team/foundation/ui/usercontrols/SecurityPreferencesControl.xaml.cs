/*
 * Edits the TLS 1.1 and TLS 1.2 preferences as pending values that reach the preference provider
 * only on Save. Initialize must run first to load the stored settings for the versions
 * SecurityManager reports as supported. Checkbox changes then update the pending fields and raise
 * ControlDirtyEvent, and Restore resets both to the provider's DefaultTls without storing
 * anything. Save writes only the settings that differ from what is stored and announces each
 * change through CoreEventsMediator.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences.args;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SecurityPreferencesControl.xaml
    /// </summary>
    public partial class SecurityPreferencesControl : UserControl
    {
        /// <summary>
        /// Pending value for TLS 1.1; it stays false when that version is unsupported, because
        /// Initialize then never reads the stored preference.
        /// </summary>
        private bool enableTls11 = false;

        private bool enableTls12 = false;

        public SecurityPreferencesControl()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            SecurityManager securityManager = SecurityManager.Instance;

            if (securityManager.IsTls11Supported)
            {
                this.enableTls11 = ClientEnvironment.CurrentPreferenceProvider.EnableTls11;
                this.EnableTls11CheckBox.IsChecked = this.enableTls11;
            }

            if (securityManager.IsTls12Supported)
            {
                this.enableTls12 = ClientEnvironment.CurrentPreferenceProvider.EnableTls12;
                this.EnableTls12CheckBox.IsChecked = this.enableTls12;
            }

            // With neither version supported there is nothing to edit, so the whole group is
            // collapsed.
            if (!securityManager.IsTls11Supported && !securityManager.IsTls12Supported)
            {
                this.SecurityGroupBox.Visibility = Visibility.Collapsed;
            }
        }

        public void Save()
        {
            // Comparing against the stored value means an unchanged setting neither writes nor
            // raises an event; for example, stored true and the box unchecked gives false != true,
            // so false is stored and the event carries IsTls11Enabled false.
            if (this.enableTls11 != ClientEnvironment.CurrentPreferenceProvider.EnableTls11)
            {
                ClientEnvironment.CurrentPreferenceProvider.EnableTls11 = this.enableTls11;

                EventArgs eventArgs = new Tls11PreferenceEventArgs
                {
                    IsTls11Enabled = this.EnableTls11CheckBox.IsChecked,
                };

                CoreEventsMediator.DefaultInstance.OnSecurityPreferenceChanged(eventArgs);
            } 

            if (this.enableTls12 != ClientEnvironment.CurrentPreferenceProvider.EnableTls12)
            {
                ClientEnvironment.CurrentPreferenceProvider.EnableTls12 = this.enableTls12;

                EventArgs eventArgs = new Tls12PreferenceEventArgs
                {
                    IsTls12Enabled = this.EnableTls12CheckBox.IsChecked,
                };

                CoreEventsMediator.DefaultInstance.OnSecurityPreferenceChanged(eventArgs);
            }
        }

        public void Restore()
        {
            // Only the pending fields and the boxes change here; Save is still needed to store the
            // defaults.
            this.enableTls11 = ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
            this.EnableTls11CheckBox.IsChecked = this.enableTls11;
            this.enableTls12 = ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
            this.EnableTls12CheckBox.IsChecked = this.enableTls12;
        }

        private void OnEnableTls11StatusChange(object sender, RoutedEventArgs e)
        {
            this.enableTls11 = (bool)this.EnableTls11CheckBox.IsChecked;
            // Tells the host that the control now holds unsaved changes.
            FireControlDirtyEvent(this);
        }

        private void OnEnableTls12StatusChange(object sender, RoutedEventArgs e)
        {
            this.enableTls12 = (bool)this.EnableTls12CheckBox.IsChecked;
            FireControlDirtyEvent(this);
        }

        public event EventHandler<EventArgs> ControlDirtyEvent;

        private void FireControlDirtyEvent(object sender)
        {
            // Call any handlers.
            if (this.ControlDirtyEvent != null)
            {
                this.ControlDirtyEvent(sender, new EventArgs());
            }
        }
    }
}
