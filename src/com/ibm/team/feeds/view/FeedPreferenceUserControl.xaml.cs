/*
 * Edits one feed channel's settings in a form. The constructor fills the fields from the channel.
 * Text-change handlers check the numeric fields as the user types and enable or disable the
 * owner's action button through a callback, and lost-focus handling clamps or restores bad
 * numbers. ReadInput then copies the form back into a channel object. The form works in seconds,
 * while the channel stores positive intervals as minutes and negative ones as seconds, and
 * ReadInput always writes the interval back negated.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.feeds.view
{
    public partial class FeedPreferenceUserControl : UserControl
    {
        private DependencyObject parent;
        /// <summary>
        /// Static, so each new control replaces the channel seen by Feed and by every existing
        /// instance, including the reset values used on lost focus.
        /// </summary>
        private static Channel channel;
        private string error = string.Empty;

        private const int MIN_INTERVAL = 180; //3min
        private const int MIN_ITEMS_LIMIT = 0;
        private const int MIN_AGE_LIMIT = 0;
        /// <summary>
        /// Upper bound applied on lost focus; larger numbers, and numbers too big for int, are
        /// replaced by it.
        /// </summary>
        private const int MAX_LIMIT = 9999;

        private System.Windows.Forms.ColorDialog colorPicker;

        /// <summary>
        /// Callback supplied by the hosting dialog; it is called with true when the message is
        /// empty and false otherwise.
        /// </summary>
        private readonly EnableButtonPanel EnableActionButton;

        public delegate void CancelAction();

        public delegate void EnableButtonPanel(bool isEnabled);

        public delegate void PerformAction();

        public static Channel Feed
        {
            get { return channel; }
        }

        public FeedPreferenceUserControl(DependencyObject parent, Channel channel, EnableButtonPanel enableActionButton)
        {
            this.parent = parent;
            FeedPreferenceUserControl.channel = channel;

            InitializeComponent();
            this.EnableActionButton = enableActionButton;

            colorPicker = new System.Windows.Forms.ColorDialog();

            tbox_link.Text = channel.getUrl();
            tbox_title.Text = channel.getTitle();


            tbox_max_age.Text = channel.getAgeLimit().ToString();
            tbox_max_items.Text = channel.getItemLimit().ToString();

            checkbox_auto_update.IsChecked = channel.IsAutoUpdate;
            checkbox_need_authentication.IsChecked = channel.ExternalAuthenticationNeeded;

            tbox_username.Text = channel.Username;
            tbox_password.Password = channel.Password;

            PaintColorPickerButton();

            int updateInteval = 0;

            // A positive stored value is multiplied by 60 and a negative one negated, so 5 shows
            // as 300 and -240 shows as 240; zero shows as 0.
            if (channel.getUpdateInterval() > 0)
            {
                updateInteval = channel.getUpdateInterval() * 60;
            }
            else if (channel.getUpdateInterval() < 0)
            {
                updateInteval = (channel.getUpdateInterval() * -1);
            }

            tbox_update_interval.Text = updateInteval.ToString();
        }

        public static void LaunchFeedPreferenceDialog(DependencyObject parent, Channel channel)
        {
            WPFUtil.ShowModalDialog(new FeedsPreferenceDialog(parent, channel));
        }

        private void PaintColorPickerButton()
        {
            Color clr = channel.getColor();
            System.Windows.Media.Color msClr = System.Windows.Media.Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
            button_color_picker.Background = new System.Windows.Media.SolidColorBrush(msClr);
            colorPicker.Color = clr;
        }

        private void OnColorPickerClick(object sender, EventArgs args)
        {
            // The dialog result is ignored. The picker keeps its earlier color on cancel, so the
            // button is simply repainted with it, and the color reaches the channel only in
            // ReadInput.
            colorPicker.ShowDialog();
            Color clr = colorPicker.Color;
            System.Windows.Media.Color msClr = System.Windows.Media.Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
            button_color_picker.Background = new System.Windows.Media.SolidColorBrush(msClr);
        }

        private void OnUpdateIntervalChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                // int.Parse throws FormatException for empty or non-numeric text, which gives the
                // invalid-interval message. A number too big for int passes here and is clamped to
                // MAX_LIMIT on lost focus.
                int value = int.Parse(tbox_update_interval.Text);

                if (!ValidateInputUpdateInterval(value))
                {
                    error = string.Format(FeedsResources.Interval_Too_Low, MIN_INTERVAL);
                }
                else error = string.Empty;
            }
            catch (OverflowException)
            {
                error = string.Empty;
            }
            catch (Exception)
            {
                error = string.Format(FeedsResources.Invalid_Update_Interval, MIN_INTERVAL);
            }

            UpdateMessage(error);
        }

        private void OnMaxItemsChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A negative count is turned into a plain exception so that it shares the
                // invalid-limit message with unparsable text; zero is accepted.
                if (int.Parse(tbox_max_items.Text) < 0)
                {
                    throw new Exception();
                }

                error = string.Empty;
            }
            catch (OverflowException)
            {
                error = string.Empty;
            }
            catch (Exception)
            {
                error = string.Format(FeedsResources.Invalid_Items_Limit, 0);
            }

            UpdateMessage(error);
        }

        private void OnMaxAgeChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same rule as the item limit: negative or unparsable text is an error, while zero
                // and overflowing numbers are not.
                if (int.Parse(tbox_max_age.Text) < 0)
                {
                    throw new Exception();
                }

                error = string.Empty;
            }
            catch (OverflowException)
            {
                error = string.Empty;
            }
            catch (Exception)
            {
                error = string.Format(FeedsResources.Invalid_Age_Limit, 0);
            }

            UpdateMessage(error);
        }

        private void OnTextboxLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtBox = (TextBox)sender;

                try
                {
                    // Negative values and intervals under MIN_INTERVAL go to the reset branch,
                    // while values above MAX_LIMIT or too large for int are clamped. For example,
                    // 12000 becomes 9999, and 100 typed in the interval box is reset from the
                    // channel.
                    int value = int.Parse(txtBox.Text);

                    if (value < 0)
                    {
                        throw new Exception();
                    }

                    //Checks the input value of the specified update interval
                    if (txtBox == tbox_update_interval && !ValidateInputUpdateInterval(value))
                    {
                        throw new Exception();
                    }

                    if (value > MAX_LIMIT)
                    {
                        throw new OverflowException();
                    }
                }
                catch (OverflowException)
                {
                    txtBox.Text = Convert.ToString(MAX_LIMIT);
                }
                catch (Exception)
                {
                    // Restores the stored channel value, converted as in the constructor; a stored
                    // interval of zero leaves the box empty.
                    string resetValue = string.Empty;

                    if (txtBox == tbox_update_interval)
                    {
                        if (channel.getUpdateInterval() > 0)
                        {
                            resetValue = Convert.ToString(channel.getUpdateInterval() * 60);
                        }

                        else if (channel.getUpdateInterval() < 0)
                        {
                            resetValue = Convert.ToString((channel.getUpdateInterval() * -1));
                        }
                    }

                    else if (txtBox == tbox_max_items)
                    {
                        resetValue = Convert.ToString(channel.getItemLimit());
                    }

                    else if (txtBox == tbox_max_age)
                    {
                        resetValue = Convert.ToString(channel.getAgeLimit());
                    }
                    txtBox.Text = resetValue;
                }

                // Setting Text above raises the matching change handler first, so clearing the
                // message here overrides whatever that handler set.
                error = string.Empty;
                UpdateMessage(error);
            }
        }

        /// <summary>
        /// Copies form values into ch without checking them again. int.Parse throws on text it
        /// cannot parse, and FeedsPreferenceDialog.PerformAction catches that and rolls back.
        /// Numeric boxes are read only when their checkbox is checked.
        /// </summary>
        public void ReadInput(Channel ch)
        {
            ch.setTitle(tbox_title.Text);
            ch.setUrl(tbox_link.Text);

            if (checkbox_auto_update.IsChecked == true)
            {
                ch.IsAutoUpdate = true;
                // Stored negated, so 300 in the box becomes -300.
                ch.setUpdateInterval((int.Parse(tbox_update_interval.Text)) * -1);
            }
            else
            {
                ch.IsAutoUpdate = false;
            }

            // Load on startup and explicit refresh are always set as opposites.
            if (checkbox_refresh.IsChecked == true)
            {
                ch.IsLoadOnStartup = true;
                ch.setExplicitRefresh(false);
            }
            else
            {
                ch.IsLoadOnStartup = false;
                ch.setExplicitRefresh(true);
            }

            // When a limit checkbox is unchecked, only the flag changes; the previous numeric
            // limit stays on the channel.
            if (checkbox_limit_items.IsChecked == true)
            {
                ch.IsLimitItem = true;
                ch.setItemLimit(int.Parse(tbox_max_items.Text));
            }
            else
            {
                ch.IsLimitItem = false;
            }

            if (checkbox_limit_age.IsChecked == true)
            {
                ch.IsLimitAge = true;
                ch.setAgeLimit(int.Parse(tbox_max_age.Text));
            }
            else
            {
                ch.IsLimitAge = false;
            }

            if (checkbox_need_authentication.IsChecked == true)
            {
                ch.ExternalAuthenticationNeeded = true;
                ch.Username = tbox_username.Text;
                ch.Password = tbox_password.Password;
            }
            else
            {
                ch.ExternalAuthenticationNeeded = false;
            }
            // Afterwards the username is never null, and an empty username or a null password
            // leaves the password empty.
            ch.Username = ch.Username ?? string.Empty;
            if (string.IsNullOrEmpty(ch.Username) || ch.Password == null)
            {
                ch.Password = string.Empty;
            }


            // Written back even if the picker was never opened; it then still holds the channel's
            // color from PaintColorPickerButton.
            Color oldColor = colorPicker.Color;
            ch.setColor(oldColor);
        }

        private void UpdateMessage(string message)
        {
            ErrorMessage.Text = message;
            if (string.IsNullOrEmpty(ErrorMessage.Text))
            {
                EnableActionButton(true);
            }
            else
            {
                EnableActionButton(false);
            }
        }

        private bool ValidateInputUpdateInterval(int interval)
        {
            // The bound is inclusive: 180 is accepted and 179 is not.
            if (interval < MIN_INTERVAL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports whether the new limits let in items the old ones excluded, meaning an age or
        /// item limit was turned off or raised while it stayed on. For example, raising an item
        /// limit from 50 to 100 returns true, and lowering it to 20 returns false.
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
