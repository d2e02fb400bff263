using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols
{

    /// <summary>
    /// <code>LocksActionControl</code> is used to initialize or update the lock selection options that the user has made in Preferences. 
    /// Bind this user control directly to an IAutoLockOptions object for the default initialization and the default save options.
    /// </summary>
    public partial class LocksActionControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// <para>This event is fired when the control's state has become dirty. For example, the user selected one of the radio buttons for an IAutoLockOptions.AutoLockOption.</para>
        /// <para>Broadcaster: This control fires this event, and the consumers could be the SCM Preference page</para>
        /// <para>Sender: the element whose change made the control dirty</para>
        /// <para>Args: this event is only triggered when the state is dirty, ie; a change to one of the radio buttons was made and no argument is needed for the event</para>
        /// </summary>
        public event EventHandler<EventArgs> ControlDirtyEvent;

        /// <summary>
        /// Set the user control to isDirty if there is a value changed on the UI
        /// </summary>
        /// <param name="sender">a user control </param>
        private void FireControlDirtyEvent(Object sender)
        {
            // Copying the event to a local first means a handler unsubscribing on another thread
            // between the null check and the call cannot leave us invoking null.
            EventHandler<EventArgs> handler = ControlDirtyEvent;
            if (handler != null)
            {
                EventArgs args = new EventArgs();
                handler(sender, args);
            }
        }

        /// <summary>
        /// Constructor for the LocksActionControl
        /// </summary>
        public LocksActionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the visibility of EnableAutoLockcheckbox to Visible. 
        /// </summary>  
        public void SetEnableCheckBoxVisibilty()
        {
            EnableAutoLockcheckbox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Set the user interface's selections for the LocksActionControl according to the DataContext. 
        /// If the DataContext property is an IAutoLockOptions instance, then the options are initialized as selected according to the IAutoLockOptions.
        /// </summary>  
        public void InitializeOptions()
        {
            if (this.DataContext is IAutoLockOptions)
            {
                IAutoLockOptions autoLockOptions = this.DataContext as IAutoLockOptions;
               
                // deliver action, default is prompt the user when delivering with locked components
                InitializeOptions(autoLockOptions.DeliverLockedAction, PromptOnDeliverRadioButton, HoldLocksOnDeliverRadioButton, ReleaseLocksOnDeliverRadioButton);

                // suspend action, default is prompt the user when suspending with locked components
                InitializeOptions(autoLockOptions.SuspendLockedAction, PromptOnSuspendRadioButton, HoldLocksOnSuspendRadioButton, ReleaseLocksOnSuspendRadioButton);

                // discard action, default is prompt the user when discarding with locked components
                InitializeOptions(autoLockOptions.DiscardLockedAction, PromptOnDiscardRadioButton, HoldLocksOnDiscardRadioButton, ReleaseLocksOnDiscardRadioButton);

                // undo action, default is prompt the user when undoing with locked components
                InitializeOptions(autoLockOptions.UndoLockedAction, PromptOnUndoRadioButton, HoldLocksOnUndoRadioButton, ReleaseLocksOnUndoRadioButton);

                // resume action, default is prompt the user when resuming with locked components
                InitializeOptions(autoLockOptions.ResumeLockedAction, PromptOnResumeRadioButton, HoldLocksOnResumeRadioButton, ReleaseLocksOnResumeRadioButton);
            }
        }

        /// <summary>
        /// Update the user interface of the LocksActionControl according to the persisted action given.
        /// </summary>  
        /// <param name="persistedLockedAction">persisted lock action, either "hold" to hold locks, "release" to release locks, or some other action to prompt the user</param>
        /// <param name="promptRadioButton">the radio button to prompt the user</param>
        /// <param name="holdLocksRadioButton">the radio button to hold their locks</param>
        /// <param name="releaseLocksRadioButton">the radio button to release their locks</param>
        private void InitializeOptions(string persistedLockedAction, RadioButton promptRadioButton, RadioButton holdLocksRadioButton, RadioButton releaseLocksRadioButton)
        {
            // The switch is on the exact persisted string, so case matters: "Hold" or null falls
            // to default and selects prompt, which makes prompt the value for anything
            // unrecognised.
            switch (persistedLockedAction)
            {
                case "hold":
                    // Each radio button shares a GroupName with its two siblings, so checking one
                    // unchecks the others; this also raises RadioButton_Checked and so the dirty
                    // event.
                    holdLocksRadioButton.IsChecked = true;
                    break;

                case "release":
                    releaseLocksRadioButton.IsChecked = true;
                    break;

                default: 
                    promptRadioButton.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Update the IAutoLockOptions instance in DataContext according to the user's selections made. This method returns true if updated, else false. 
        /// </summary> 
        /// <returns>true if saved, else false</returns> 
        public bool UpdateSource() 
        {
            
            // When DataContext is not an IAutoLockOptions nothing is written, yet the method still
            // returns true below.
            if (this.DataContext is IAutoLockOptions)
            {
                IAutoLockOptions autoLockOptions = this.DataContext as IAutoLockOptions;

                // deliver action, default is prompt the user when delivering with locked components
                autoLockOptions.DeliverLockedAction = UpdateSource(HoldLocksOnDeliverRadioButton, ReleaseLocksOnDeliverRadioButton);

                // suspend action, default is prompt the user when suspending with locked components
                autoLockOptions.SuspendLockedAction = UpdateSource(HoldLocksOnSuspendRadioButton, ReleaseLocksOnSuspendRadioButton);

                // discard action, default is prompt the user when discarding with locked components
                autoLockOptions.DiscardLockedAction = UpdateSource(HoldLocksOnDiscardRadioButton, ReleaseLocksOnDiscardRadioButton);

                // undo action, default is prompt the user when undoing with locked components
                autoLockOptions.UndoLockedAction = UpdateSource(HoldLocksOnUndoRadioButton, ReleaseLocksOnUndoRadioButton);

                // resume action, default is prompt the user when resuming with locked components
                autoLockOptions.ResumeLockedAction = UpdateSource(HoldLocksOnResumeRadioButton, ReleaseLocksOnResumeRadioButton);

                // EnableAutoLock is written even while the checkbox stays collapsed, so a hidden
                // unchecked box stores false.
                autoLockOptions.EnableAutoLock = UpdateSourceforautoLock(EnableAutoLockcheckbox);
            }
           
            return true;

        }

        // Update the autoLock Options as per user selection
        private bool UpdateSourceforautoLock(CheckBox EnableAutoLockcheckbox)
        {
            // IsChecked is a nullable bool; the indeterminate state (null) is saved as false.
            if (EnableAutoLockcheckbox.IsChecked.HasValue)
            {
                return EnableAutoLockcheckbox.IsChecked.Value;
            }
            return false;
        }
        /// <summary>
        /// Update the lock option that the user has made in preferences.
        /// </summary>  
        /// <param name="holdLocksRadioButton">the radio button for holding the user's locks</param>
        /// <param name="releaseLocksRadioButton">the radio button for releasing the user's locks</param>
        /// <returns>the lock option to set in the IAutoLockOption</returns>
        private string UpdateSource(RadioButton holdLocksRadioButton, RadioButton releaseLocksRadioButton)
        {
            // Comparing with true handles the nullable IsChecked, treating null like unchecked;
            // hold is tested before release, and the fallback writes "prompt", which
            // InitializeOptions reads back through its default branch.
            if (true == holdLocksRadioButton.IsChecked)
            {
                return "hold";
            }
            else if (true == releaseLocksRadioButton.IsChecked)
            {
                return "release";
            }
            return "prompt";
        }

        /// <summary>
        /// Restore the default LocksActionControl to prompt the user when there are locked components.
        /// </summary> 
        public void RestoreDefaults()
        {
            // Only the prompt buttons are set; the group mechanism clears hold and release, and
            // EnableAutoLockcheckbox is left as it is.
            PromptOnDeliverRadioButton.IsChecked = true;
            PromptOnSuspendRadioButton.IsChecked = true;
            PromptOnDiscardRadioButton.IsChecked = true;
            PromptOnUndoRadioButton.IsChecked = true;
            PromptOnResumeRadioButton.IsChecked = true;
        }

        /// <summary>
        /// This is the event method for when a radio button has been checked
        /// </summary>  
        /// <param name="sender">user control</param>
        /// <param name="e">not used</param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Every radio button and the auto lock checkbox route here, but only Checked is wired,
            // so unchecking the checkbox does not mark the control dirty.
            FireControlDirtyEvent(sender);
        }
    }
}
