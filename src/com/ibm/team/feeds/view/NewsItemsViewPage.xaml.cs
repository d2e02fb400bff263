/*
 * Shows one feed channel's items in an embedded web browser and lets the user narrow them with
 * filters. LoadFeed swaps in a new channel under a lock: it disposes the old ItemViewer, resets
 * the channel's FilterManager to the registry defaults, rebuilds the filter controls, applies the
 * filters and builds a fresh ItemViewer with the channel's label provider. Checkbox, radio button
 * and search box events change a filter's status in that FilterManager, then re-apply every filter
 * and refresh the viewer. Typing in the search box is held back by a 700 ms timer. When the shared
 * mediator reports that the shown channel was removed, the viewer is disposed under the same lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using com.ibm.team.feeds.filters;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.feeds.view.helper;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.viewers;
using com.ibm.team.feeds.events;
using System.Windows.Threading;
using com.ibm.team.feeds.model;


namespace com.ibm.team.feeds.view
{	
	/// <summary>
	/// Interaction logic for NewsItemsViewPage.xaml
	/// </summary>
	public partial class NewsItemsViewPage : UserControl, INotifyPropertyChanged
	{
		
		#region Members
    
    /// <summary>
    /// This is a shared instance; the constructor subscribes to its ChannelRemoved event for the
    /// lifetime of the page.
    /// </summary>
    private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;

    private ItemViewer itemviewer;

    private NewsTitleDecorator titleDecorator;

    private Channel fChannel;

    /// <summary>
    /// Stays null until the first LoadFeed. Every filter handler checks for null, so toggles made
    /// before a feed is loaded change nothing.
    /// </summary>
    FeedFilterManager filterManager;

    /// <summary>
    /// Points at the search filter kept in the global registry. The timer tick changes the
    /// SearchText of its inner TextToSearchFilter in place.
    /// </summary>
    private ItemViewerFilter textFilter;

    /// <summary>
    /// Used as a debounce timer: each keystroke restarts it, and it fires once the user has paused
    /// typing.
    /// </summary>
    private DispatcherTimer delayTimer;

    /// <summary>
    /// The registry's scope filters as of the last initFilters call. The scope and All handlers
    /// walk this list to turn each entry on or off.
    /// </summary>
    private List<ItemViewerFilter> scopeLevelFilters;

    /// <summary>
    /// Guards the swap of itemviewer and fChannel between LoadFeed and OnChannelRemoved.
    /// </summary>
    private object lockobject = new Object();

    private Visibility filterVisibility;

    private Color fontColor = Colors.RoyalBlue;

    #endregion

    #region Constructor

    /// <summary>
    /// Filter controls are built from the global registry, not per channel. LoadFeed seeds each
    /// channel's filter status at the defaults and builds the controls again to match.
    /// </summary>
    public NewsItemsViewPage()
    {
      InitializeComponent();
      // Turns off the browser's own context menu inside the item view.
      this.webcontrol.webBrowser.IsWebBrowserContextMenuEnabled = false;
      ScriptingMediatorObject scriptingHelper = new ScriptingMediatorObject(this);
      // Gives scripts in the rendered page an object they can call back into, tied to this page.
      this.webcontrol.webBrowser.ObjectForScripting = scriptingHelper;
      mediator.ChannelRemoved += new EventHandler<ChannelEventArgs>(OnChannelRemoved);
      titleDecorator = new NewsTitleDecorator();
  
      delayTimer = new DispatcherTimer();
      delayTimer.Interval = TimeSpan.FromMilliseconds(700);
      delayTimer.Tick += delayTimer_Tick;
      AllFiltersPanel.DataContext = this;
      // Controls are built here even before any channel exists; their events are ignored until
      // LoadFeed sets filterManager.
      initFilters();
    }

    #endregion

    #region Properties
    
    public ItemViewer ItemViewer
    {
      get { return itemviewer; }
    }
 
    public Color FontColor
    {
      get { return fontColor; }
    }

    #endregion

    #region Operations

    public void LoadFeed(Channel channel)
    {
      lock (lockobject)
      {
        if (itemviewer != null)
        {
          // The old viewer is disposed before a new one replaces it, so only one viewer stays
          // bound to the web control.
          itemviewer.Dispose();
        }

        fChannel = channel;
        filterManager = channel.FilterManager;
        // Status for every registered filter is seeded at its default before the first
        // ApplyFilter, so the new channel starts from default filter state; the filter controls
        // and the search box are set back to match.
        InitFilterStatus();
        // Rebuilding the controls brings every checkbox and radio button back to its default,
        // matching the status just seeded.
        initFilters();
        this.tbox_search.Text = string.Empty;
        // Filters are applied before the viewer is built, so its first refresh already shows the
        // filtered items.
        filterManager.ApplyFilter();

        if(titleDecorator!=null)
        {
          titleDecorator.Channel = channel;
        }
        
        this.tblock.Text = fChannel.getTitle();
        itemviewer = new ItemViewer(fChannel, 1, webcontrol, this);
        // If no label provider is registered for this feed type, the default provider is used
        // instead.
        ILabelProvider provider = FeedManager.getDefault().GetLabelProvider(fChannel.FeedType);
        if (provider == null)
        {
          provider = new DefaultItemViewerLabelProvider();
        }

        itemviewer.setLabelProvider(provider);
        itemviewer.refresh();
        // Binds the web control to the new viewer so the viewer's output takes the place of the
        // previous channel's.
        this.webcontrol.DataContext = itemviewer;
        this.title_icon.DataContext = titleDecorator;
      }
    }
    
    public Visibility FilterVisibility
    {
      get { return filterVisibility; }
      // PropertyChanged is raised only when the value actually changes, so bindings are not
      // updated for nothing.
      set { if (filterVisibility != value)
          {
            filterVisibility = value;
            OnPropertyChanged("FilterVisibility");
          }
      }
    }

    public void ShowFiltersPanel(bool show)
    {
      if (show)
        FilterVisibility = Visibility.Visible;
      else
        FilterVisibility = Visibility.Collapsed;
    }

    private void RefreshView()
    {
      if (itemviewer != null)
      {
        itemviewer.refresh();
      }
    }

    #endregion

    #region Filter Construction Helpers

    private void initFilters()
    {
      // Clears every child first, so calling this again, as LoadFeed does, doesn't add a second
      // set of controls.
      FilterPanel.Children.Clear();
      //Init Search Filter
      textFilter = FeedsFilterRegistry.INSTANCE.GetFilterById("com.ibm.team.feed.ui.internal.itemview.SearchTextFilter", ItemViewerFilter.GROUP_SEARCH);
      // The search filter is looked up by id and created and registered only if it is missing, so
      // every page shares one registered instance.
      if (textFilter == null)
      {
        textFilter = CreateSearchTextFilter();
        FeedsFilterRegistry.INSTANCE.AddFilter(textFilter);
      }

      //Init Predefined Filters
      List<ItemViewerFilter> inclusionFilters = FeedsFilterRegistry.INSTANCE.InclusionFilters;
      List<ItemViewerFilter> exclusionFilters = FeedsFilterRegistry.INSTANCE.ExclusionFilters;
      scopeLevelFilters = FeedsFilterRegistry.INSTANCE.ScopeFilters;
      // The scope header is added only if scope filters exist, and the All button only if there
      // are two or more, since a single scope option needs no All choice.
      if (scopeLevelFilters.Count > 0)
      {
        AddScopeFilterLabel();
        if (scopeLevelFilters.Count > 1)
        {
          AddUIControlForScopeButtonAll(scopeLevelFilters);
        }
        AddUIControlsForFilters(scopeLevelFilters);
      }
      
      if (inclusionFilters.Count > 0)
      {
        // Show and hide filters are sorted by Name before their controls are added, so they appear
        // in alphabetical order.
        SortFiltersOnLabel(inclusionFilters);
        AddShowFilterLabel();
        AddUIControlsForFilters(inclusionFilters);
      }

      if (exclusionFilters.Count > 0)
      {
        SortFiltersOnLabel(exclusionFilters);
        AddHideFilterLabel();
        AddUIControlsForFilters(exclusionFilters);
      }
    }

    private void AddScopeFilterLabel()
    {
      Label label = new Label();
      label.Content = FeedsResources.ScopeFilterLabel;
      label.Foreground = new SolidColorBrush(FontColor);
      label.IsEnabled = false;
      label.FontWeight = FontWeights.Bold;
      label.Margin = new Thickness(0, 10, 0, 0);
      FilterPanel.Children.Add(label);
    }

    private void AddShowFilterLabel()
    {
      Label label = new Label();
      label.Content = FeedsResources.ShowFilterLabel;
      label.Foreground = new SolidColorBrush(FontColor);
      label.IsEnabled = false;
      label.FontWeight = FontWeights.Bold;
      label.Margin = new Thickness(0, 10, 0, 0);
      FilterPanel.Children.Add(label);
    }

    private void AddHideFilterLabel()
    {
      Label label = new Label();
      label.Content = FeedsResources.HideFilterLabel;
      label.Foreground = new SolidColorBrush(FontColor);
      label.IsEnabled = false;
      label.FontWeight = FontWeights.Bold;
      label.Margin = new Thickness(0, 10, 0, 0);
      FilterPanel.Children.Add(label);
    }

    private void InitFilterStatus()
    {
      // Each registered filter's status is set to its IsEnabledByDefault value in the current
      // channel's FilterManager.
      foreach (ItemViewerFilter filter in FeedsFilterRegistry.INSTANCE.ScopeFilters)
      {
        filterManager.AddFilterStatus(filter, filter.IsEnabledByDefault);
      }

      foreach (ItemViewerFilter filter in FeedsFilterRegistry.INSTANCE.InclusionFilters)
      {
        filterManager.AddFilterStatus(filter, filter.IsEnabledByDefault);
      }

      foreach (ItemViewerFilter filter in FeedsFilterRegistry.INSTANCE.ExclusionFilters)
      {
        filterManager.AddFilterStatus(filter, filter.IsEnabledByDefault);
      }
    }

    private void AddUIControlForScopeButtonAll(List<ItemViewerFilter> filters)
    {
      // All starts checked only when no scope filter is on by default. For example, with three
      // scope filters and one of them on by default, All starts unchecked and that filter's button
      // starts checked.
      bool isChecked = true;
      foreach (ItemViewerFilter filter in filters)
      {
        if (filter.IsEnabledByDefault)
        {
          isChecked = false;
        }
      }

      StackPanel panel = new StackPanel();
      panel.Orientation = Orientation.Horizontal;
      
      RadioButton allRadioButton = new RadioButton()
      {
        Margin = new Thickness(6, 0, 0, 0),
        IsChecked = isChecked
      };
      allRadioButton.Checked += OnAllButtonChecked;
      Label label = new Label();
      label.Content = FeedsResources.LabelFilterAll;
      label.Margin = new Thickness(1, 0, 1, 1);
      allRadioButton.Content = label;
      // The All button is added straight to FilterPanel, next to the scope radio buttons, so WPF
      // groups them by their shared parent and only one can be checked at a time.
      FilterPanel.Children.Add(allRadioButton);
    }

    private void SortFiltersOnLabel(List<ItemViewerFilter> filters)
    {
       if (filters != null)
       {
          filters.Sort(delegate(ItemViewerFilter filter1, ItemViewerFilter filter2)
          {
             // A null entry compares as equal to anything, so it never stops the sort.
             if ((filter1 == null) || (filter2 == null))
             {
                return 0;
             }
             return filter1.Name.CompareTo(filter2.Name);
          });
       }
    }

    private void AddUIControlsForFilters(List<ItemViewerFilter> filters)
    {
      foreach (ItemViewerFilter filter in filters)
      {
        StackPanel panel = new StackPanel();
        panel.Orientation = Orientation.Horizontal;
        Control control = CreateUIControlForFilter(filter);
        Image image = CreateImageForFilter(filter);
        Label label = CreateLabelForFilter(filter);
        // A filter whose group has no control type gets no row at all.
        if (control != null)
        {
          // Scope radio buttons already carry their label as content, so they go into the panel
          // directly; other filters get a horizontal row with the checkbox, an optional 16 px icon
          // and the label.
          if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
          {
            FilterPanel.Children.Add(control);
          }
          else
          {
            panel.Children.Add(control);
            if (image != null)
            {
              image.Width = 16;
              image.Height = 16;
              panel.Children.Add(image);
            }
            panel.Children.Add(label);
            FilterPanel.Children.Add(panel);
          }
        }
      }
    }

    private Control CreateUIControlForFilter(ItemViewerFilter filter)
    {
      // Display and hide filters both get a checkbox that carries the filter in Tag; the check
      // handlers read the filter back from Tag.
      if (filter.Group == ItemViewerFilter.GROUP_DISPLAY)
      {
        CheckBox checkBox = new CheckBox()
        {
          Margin = new Thickness(7, 4, 3, 0),
          IsChecked = filter.IsEnabledByDefault,
          Tag = filter
        };
        checkBox.Checked += OnFilterChecked;
        checkBox.Unchecked += OnFilterUnchecked;  
        return  checkBox;
      }
      else if (filter.Group == ItemViewerFilter.GROUP_HIDE)
      {
        CheckBox checkBox = new CheckBox()
        {
          Margin = new Thickness(7, 4, 3, 0),
          IsChecked = filter.IsEnabledByDefault,
          Tag = filter
        };
        checkBox.Checked += OnFilterChecked;
        checkBox.Unchecked += OnFilterUnchecked;
        return checkBox;
      }
      else if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
      {
        RadioButton radioButton = new RadioButton()
        {
          Content = CreateLabelForFilter(filter),
          Margin = new Thickness(6,0,0,0),
          IsChecked = filter.IsEnabledByDefault,
          Tag = filter
        };
        // Only Checked is handled: choosing another scope button checks it, and its handler resets
        // every scope filter.
        radioButton.Checked += OnScopeFilterSelectionChange;    
        return radioButton; 
      }

      return null;
    }

    private Image CreateImageForFilter(ItemViewerFilter filter)
    {
      // Returns null when the pool has no image for the filter's URI, and the row is then built
      // without an icon.
      ImageSource src = FeedImagePool.GetImageSource(filter.ImageUri);
      Image image = new Image();
      if (src != null)
      {
        image.Source = src;
        image.Height = 16;
        image.Width = 16;
        image.Margin = new Thickness(4, 0, 2, 1);
        return image;
      }
      return null;
    }

    private Label CreateLabelForFilter(ItemViewerFilter filter)
    {
      Label label = new Label()
        {
          Content = filter.Name,
          Margin = new Thickness(1, 0, 1, 0)
        };

      return label; 
    }

    private ItemViewerFilter CreateSearchTextFilter()
    {
      TextToSearchFilter filter = new TextToSearchFilter();
      filter.SearchText = string.Empty;
      // The search filter is an exclusion filter that is off by default; the timer tick turns it
      // on only while the search text is non-empty.
      ItemViewerFilter searchfilter = new ItemViewerFilter(filter, "com.ibm.team.feed.ui.internal.itemview.SearchTextFilter",
             FeedsResources.SearchFilterText, ItemViewerFilter.GROUP_SEARCH,
                 false, null)
      {
        IsExclusionFilter = true,
        IsEnabledByDefault = false,
      };
      return searchfilter;
    }

    #endregion

    #region Filter Action

    /// <summary>
    /// Once a feed is loaded, each toggle re-applies the whole filter set and re-renders the viewer.
    /// </summary>
    private void OnFilterChecked(object sender, RoutedEventArgs e)
    {
      if (sender is CheckBox && filterManager != null)
      {
        CheckBox checkbox = sender as CheckBox;
        // Only checkboxes built by CreateUIControlForFilter carry an ItemViewerFilter tag;
        // anything else is ignored.
        if ((checkbox.Tag != null) && (checkbox.Tag is ItemViewerFilter))
        {
          ItemViewerFilter filter = (ItemViewerFilter)checkbox.Tag;
          filterManager.EnableFilter(filter, true);
          filterManager.ApplyFilter();
          RefreshView();
        }
      }
    }

    private void OnScopeFilterSelectionChange(object sender, RoutedEventArgs e)
    {
      if (sender is RadioButton && filterManager != null)
      {
        RadioButton radioButton = sender as RadioButton;
        if ((radioButton.Tag != null) && (radioButton.Tag is ItemViewerFilter))
        {
          ItemViewerFilter filter = (ItemViewerFilter)radioButton.Tag;
          // Selecting one scope filter turns it on and turns every other scope filter off, so
          // exactly one of them applies.
          foreach (ItemViewerFilter scopeFilter in scopeLevelFilters)
          {
            if (scopeFilter.Equals(filter))
            {
              filterManager.EnableFilter(scopeFilter, true);
            }
            else
            {
              filterManager.EnableFilter(scopeFilter, false);
            }
          }
          filterManager.ApplyFilter();
          RefreshView();
        }
      }
    }

    private void OnAllButtonChecked(object sender, RoutedEventArgs e)
    {
      if (sender is RadioButton && filterManager != null)
      {
        // All turns off every scope filter, so none of them applies.
        foreach (ItemViewerFilter filter in scopeLevelFilters)
        {
          filterManager.EnableFilter(filter, false);
        }
        filterManager.ApplyFilter();
        RefreshView();
      }
    }

    private void OnFilterUnchecked(object sender, RoutedEventArgs e)
    {
      if (sender is CheckBox && filterManager != null)
      {
        CheckBox checkbox = sender as CheckBox;
        if ((checkbox.Tag != null) && (checkbox.Tag is ItemViewerFilter))
        {
          ItemViewerFilter filter = (ItemViewerFilter)checkbox.Tag;
          filterManager.EnableFilter(filter, false);
          filterManager.ApplyFilter();
          RefreshView();
        }
      }
    }
 
    #endregion

    #region Helper And Event Action

    private void OnChannelRemoved(object sender, ChannelEventArgs e)
    {
      // Reacts only when the removed channel is the one shown. Clearing fChannel makes the refresh
      // and mark-all-read buttons do nothing.
      if (this.fChannel != null && this.fChannel.Equals(e.Channel))
      {
        lock (lockobject)
        {
          this.itemviewer.Dispose();
          this.fChannel = null;
        }
      }
    }

    #endregion
    
    #region Title Decoration

    public Uri Icon
    {
      get
      {
        return FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON);
      }
    }
  
    #endregion
  
    #region Search Text
   
    void delayTimer_Tick(object sender, EventArgs e)
    {
      // The timer is stopped first, so each pause in typing produces one tick.
      delayTimer.Stop();
      string searchText = this.tbox_search.Text;
      TextToSearchFilter filter = (TextToSearchFilter)this.textFilter.Filter;
      // The text is stored on the shared filter even when no feed is loaded, so it is ready once a
      // feed is.
      filter.SearchText = this.tbox_search.Text;
      if (filterManager == null)
      {
        return;
      }
      // if there is a search filter then add it to the list
      if (!string.IsNullOrEmpty(searchText))
      {
        // The search filter is on only for non-empty text, so clearing the box brings back every
        // item the other filters allow.
        filterManager.AddFilterStatus(this.textFilter, true);
      }
      else
      {
        filterManager.AddFilterStatus(this.textFilter, false);
      }
      filterManager.ApplyFilter();
      RefreshView();
    }

    private void OnTextChange(object sender, TextChangedEventArgs e)
    {
      // Each keystroke restarts the 700 ms wait. For example, typing three letters 200 ms apart
      // gives one tick about 700 ms after the last letter.
      if (!this.delayTimer.IsEnabled)
      {
        this.delayTimer.Start();
      }
      else
      {
        this.delayTimer.Stop();
        this.delayTimer.Start();
      }
    }
  
    #endregion

    #region Filter
    /// <summary>
    /// Lets outside callers re-run the filters; the view is refreshed even when no feed is loaded.
    /// </summary>
    public void ApplyFilter()
    {
      if (this.filterManager != null)
      {
        filterManager.ApplyFilter();
      }
      this.RefreshView();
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

    private void OnRefreshClick(object sender, RoutedEventArgs e)
    {
      if (fChannel != null)
      {
        FeedHelper.RefreshFeed(fChannel);
      }
    }

    private void OnMarkAllReadClick(object sender, RoutedEventArgs e)
    {
      if (fChannel != null)
      {
        FeedHelper.MarkAllNewsRead(fChannel);
      }
      // After items are marked read the filters are re-applied, so filters that depend on read
      // state are evaluated again.
      if (filterManager != null)
      {
        filterManager.ApplyFilter();
      }
    }

  }
}
