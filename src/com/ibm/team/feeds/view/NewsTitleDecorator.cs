/*
 * Supplies the title icon for the news items page: a progress icon while the assigned channel is
 * loading, otherwise the feed title icon. It listens to the shared mediator's ChannelStatusChanged
 * and raises PropertyChanged for Icon only when the event concerns its own channel, so a bound
 * image reads Icon again. Both icon URIs are looked up once, in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.events;

namespace com.ibm.team.feeds.view
{
  /// <summary>
  /// Decorator for the News Items Page Title
  /// </summary>
  class NewsTitleDecorator : System.ComponentModel.INotifyPropertyChanged
  {

    private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
    
    public NewsTitleDecorator()
    {
      mediator.ChannelStatusChanged += new EventHandler<ChannelEventArgs>(OnChannelStatusChanged);
      progressIcon = FeedImagePool.GetImageUri(FeedImagePool.PROGRESS_ICON);
      newsIcon = FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);
    }

    public Channel Channel 
    {
      get { return fChannel; }
      set { fChannel = value; }
    }

    private Channel fChannel;

    private Uri progressIcon;
    
    private Uri newsIcon;

    public Uri Icon
    { 
      get
      {
        // Reading Icon needs Channel to be set first; LoadFeed sets it before binding this
        // decorator to the title image.
        if (fChannel.isLoading())
        {
          return progressIcon;
        }
        else
        {  
          return newsIcon;
        }
      }
    }

    #region Event Handlers
  
    private void OnChannelStatusChanged(object sender, ChannelEventArgs e)
    {
      // Events about other channels, or any event before a channel is assigned, are ignored.
      if (fChannel != null && fChannel.Equals(e.Channel))
      {
        OnPropertyChanged("Icon");
      }
    }
    #endregion

    #region Property Changed
  
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

  }
}
