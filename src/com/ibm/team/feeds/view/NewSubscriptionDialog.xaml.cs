/*
 * Collects a new feed subscription in a dialog. The constructor builds a blank channel with preset
 * defaults and hands it to a FeedPreferenceUserControl placed in ParentGrid; that control turns
 * the action button on or off through the EnableActionButton callback. When the action runs, the
 * control writes the user's input into that same channel, and callers then read it back with
 * GetNewSubscriptionFeed. A failure while reading input is reported, but the action still
 * completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.feeds.view
{
  /// <summary>
  /// Interaction logic for NewSubscriptionDialog.xaml
  /// </summary>
  public partial class NewSubscriptionDialog : RTCDialog
  {
    private Channel  fChannel;

    private FeedPreferenceUserControl preferenceControl;

    internal NewSubscriptionDialog(DependencyObject parent)
      : base()
    {
      InitializeComponent();
      buttonPanel.SetActionHandler(this);
      // The channel has to exist before the preference control is built, because the control is
      // given it and edits it in place.
      fChannel = CreateTemporaryFeed();
      // The delegate lets the preference control switch the dialog's action button as the user's
      // input changes.
      preferenceControl = new FeedPreferenceUserControl(parent, fChannel, new FeedPreferenceUserControl.EnableButtonPanel(EnableActionButton));
      ParentGrid.Children.Add(preferenceControl);
      this.Title = FeedsResources.AddFeedSubscription;
      WPFUtil.ParentToWin32Window(parent, this);
    }

    public Channel GetNewSubscriptionFeed()
    {
      return fChannel;
    }

    public override void PerformAction()
    {
       try
       {
         // ReadInput fills the same channel object that GetNewSubscriptionFeed returns, so the
         // caller sees the entered values.
         preferenceControl.ReadInput(fChannel);
       }
       catch (Exception e)
       {
         ExceptionHandler.Handle(FeedsResources.Feed_Error_Dialog_Title, FeedsResources.Error_Saving_Properties, e);
       }
       // This runs even after an exception has been handled, so the dialog carries on with
       // whatever the channel held at that point.
       base.PerformAction();
    }

    public override void CancelAction()
    {
      base.CancelAction();
    }

    #region Helper Methods
  
    private void EnableActionButton(bool isEnabled)
    {
      buttonPanel.EnableActionButton = isEnabled;
    }

    private Channel CreateTemporaryFeed()
    {
      // Starts from empty URL, title and description, with item limiting on at 400 items and age
      // limiting off, and marks the channel as an external, customized feed.
      Channel f = FeedFactory.DefaultInstance().CreateChannel();
      f.setUrl(string.Empty);
      f.setTitle(string.Empty);
      f.setDescription(string.Empty);
      f.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);
      f.setUpdateInterval(3);
      f.IsAutoUpdate = false;
      f.IsLoadOnStartup = false;
      f.IsLimitItem = true;
      f.IsLimitAge = false;
      f.setItemLimit(400);
      f.setAgeLimit(0L);
      f.Info.Level = Level.CUSTOMIZED;
      f.IsExternalFeed = true;
      return f;
    }

    #endregion
  }
}
