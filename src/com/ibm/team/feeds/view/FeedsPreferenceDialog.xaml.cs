/*
 * A modal dialog that hosts the preference form for one channel and applies its values when the
 * action button is pressed. PerformAction first clones the channel and then lets the form write
 * into the live channel. It flags a full reload when limits were loosened and saves through
 * FeedHelper.EditChannel. If any step throws, the error is reported and the channel's settings are
 * restored from the clone. The form enables or disables the action button through a callback into
 * this dialog.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for FeedsPreferenceDialog.xaml
    /// </summary>
    public partial class FeedsPreferenceDialog : RTCDialog
    {
        private DependencyObject parent;
        private static Channel channel;
        private string error = string.Empty;

        private FeedPreferenceUserControl preferenceControl;

        public static Channel Feed
        {
            get { return channel; }
        }

        internal FeedsPreferenceDialog(DependencyObject parent, Channel channel)
        {
            this.parent = parent;
            FeedsPreferenceDialog.channel = channel;

            InitializeComponent();

            this.buttonPanel.SetActionHandler(this);
            this.preferenceControl = new FeedPreferenceUserControl(parent, channel, EnableActionButton);
            this.ParentGrid.Children.Add(preferenceControl);

            this.Title = string.Format(FeedsResources.FeedPropertiesWindowTitle, channel.getTitle());
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public static void LaunchFeedPreferenceDialog(DependencyObject parent, Channel channel)
        {
            WPFUtil.ShowModalDialog(new FeedsPreferenceDialog(parent, channel));
        }

        public override void PerformAction()
        {
            // The cast requires the channel to be a ChannelImpl. The clone is taken before any
            // field is written, so Rollback can restore the values from before the edit.
            Channel backupChannel = (Channel)((ChannelImpl)channel).Clone();
            try
            {
                preferenceControl.ReadInput(channel);
                if (IsFullReloadOfFeedNeeded(channel, backupChannel))
                {
                    channel.ReloadAll = true;
                }
                FeedHelper.EditChannel(channel);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(FeedsResources.Feed_Error_Dialog_Title, FeedsResources.Error_Saving_Properties, e);
                // Rollback restores the title, update, refresh, limit and color settings; the URL,
                // credentials and reload flag keep whatever was written before the failure.
                Rollback(channel, backupChannel);
            }

            // The base action runs whether the save succeeded or was rolled back.
            base.PerformAction();
        }

        public override void CancelAction()
        {
            // Nothing has been written to the channel at this point.
            base.CancelAction();
        }

        private void Rollback(Channel ch, Channel backupChannel)
        {
            ch.setTitle(backupChannel.getTitle());
            ch.IsAutoUpdate = backupChannel.IsAutoUpdate;
            ch.setUpdateInterval(backupChannel.getUpdateInterval());
            ch.IsLoadOnStartup = backupChannel.IsLoadOnStartup;
            ch.setExplicitRefresh(backupChannel.isExplicitRefresh());
            ch.IsLimitItem = backupChannel.IsLimitItem;
            ch.setItemLimit(backupChannel.getItemLimit());
            ch.IsLimitAge = backupChannel.IsLimitAge;
            ch.setAgeLimit(backupChannel.getAgeLimit());
            ch.setColor(backupChannel.getColor());
        }

        /// <summary>
        /// Passed to the form as its EnableButtonPanel callback.
        /// </summary>
        private void EnableActionButton(bool isEnabled)
        {
            this.buttonPanel.EnableActionButton = isEnabled;
        }

        /// <summary>
        /// Same rule as in the form: a full reload is needed when an age or item limit was turned
        /// off or raised, so an age limit raised from 7 to 30 returns true.
        /// </summary>
        private bool IsFullReloadOfFeedNeeded(Channel channel, Channel backupChannel)
        {
            if (channel.IsLimitAge == false && backupChannel.IsLimitAge == true) return true;
            if (channel.IsLimitAge == true && backupChannel.IsLimitAge == true && channel.getAgeLimit() > backupChannel.getAgeLimit()) return true;

            if (channel.IsLimitItem == false && backupChannel.IsLimitItem == true) return true;
            if (channel.IsLimitItem == true && backupChannel.IsLimitItem == true && channel.getItemLimit() > backupChannel.getItemLimit()) return true;

            return false;
        }
    }
}
