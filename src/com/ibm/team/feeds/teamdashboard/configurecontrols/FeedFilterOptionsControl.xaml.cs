using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.filters;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// User control which manages the filter option.
    /// </summary>
    public partial class FeedFilterOptionsControl : UserControl
    {
        /// <summary>
        /// Null until SetDataModel is called; InitializeFilters and every handler depend on it.
        /// </summary>
        private FeedListViewDataModel dataModel = null;
        public bool IsModified { get; private set; }

        /// <summary>
        /// Creates the control; the model is set through SetDataModel
        /// </summary>
        public FeedFilterOptionsControl()
        {
            InitializeComponent();
            IsModified = false;
        }

        /// <summary>
        /// Sets the data model for this UI componenet
        /// </summary>
        /// <param name="data"></param>
        public void SetDataModel(FeedListViewDataModel data)
        {
            dataModel = data;
        }

        /// <summary>
        /// Refreshes the data in the channel page.
        /// This will create UI for all the available filters in the scope, show and exclude group.
        /// </summary>
        public void InitializeFilters()
        {
            List<ItemViewerFilter> showFilters = dataModel.ShowFilters;
            List<ItemViewerFilter> hideFilters = dataModel.HideFilters;
            List<ItemViewerFilter> scopeFilters = dataModel.ScopeFilters;

            // The extra All choice is offered only when there are at least two scopes; a single
            // scope gets just its own radio button.
            if (scopeFilters.Count > 0)
            {
                if (scopeFilters.Count > 1)
                {
                    // Added before the individual scopes, so All appears first in the group.
                    AddUIControlForScopeButtonAll(scopeFilters);
                }

                AddUIControlsForFilters(scopeFilters, ScopeStackPanel);
            }
            if (showFilters.Count > 0)
            {
                AddUIControlsForFilters(showFilters, ShowStackPanel);
            }
            if (hideFilters.Count > 0)
            {
                AddUIControlsForFilters(hideFilters, ExcludeStackPanel);
            }
        }

        /// <summary>
        /// The scope dialog has an additional All fileter. This method creates that UI.
        /// </summary>
        /// <param name="filters"></param>
        private void AddUIControlForScopeButtonAll(List<ItemViewerFilter> filters)
        {
            // All starts checked only when no scope filter is enabled; one enabled scope is enough
            // to leave it unchecked.
            bool areAllControlsSelected = true;
            //check if all the scope filters are unchecked. If yes, then check the All radio button.
            foreach (ItemViewerFilter filter in filters)
            {
                if (dataModel.IsFilterEnabled(filter))
                {
                    areAllControlsSelected = false;
                }
            }

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            // No GroupName is set, so exclusivity relies on WPF grouping the radio buttons that
            // share the ScopeStackPanel parent.
            RadioButton radioButton = new RadioButton() { Margin = new Thickness(6, 0, 0, 0), IsChecked = areAllControlsSelected };
            radioButton.Checked += OnAllButtonChecked;
            Label label = new Label();
            label.Content = FeedsResources.LabelFilterAll;
            label.Margin = new Thickness(1, 0, 1, 1);
            radioButton.Content = label;
            // Added straight to the panel; the horizontal stack panel built above is never used.
            ScopeStackPanel.Children.Add(radioButton);
        }

        private void OnAllButtonChecked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                IsModified = true;
                foreach (ItemViewerFilter filter in dataModel.ScopeFilters)
                {
                    // Compares each filter with false, which is never equal, so every scope filter
                    // is disabled and All means no scope restriction.
                    dataModel.AddFilterStatus(filter, filter.Equals(false));
                }
            }
        }

        /// <summary>
        /// Generic method for creating UI filters for all filters. Check the fliter group, creates the control, add events to the control
        /// sets the image and the filter label.
        /// </summary>
        /// <param name="filters">filter group</param>
        /// <param name="stackPanel"> container for the filters, unique for each group</param>
        private void AddUIControlsForFilters(List<ItemViewerFilter> filters, StackPanel stackPanel)
        {
            foreach (ItemViewerFilter filter in filters)
            {
                StackPanel panel = new StackPanel();
                panel.Orientation = Orientation.Horizontal;
                Control filterControl = CreateUIControlForFilter(filter);
                Image filterImage = CreateImageForFilter(filter);
                Label filterLabel = CreateLabelForFilter(filter);

                if (filterControl != null)
                {
                    // Scope radio buttons already carry their label as content, so they are added
                    // alone with no image or extra label.
                    if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
                    {
                        stackPanel.Children.Add(filterControl);
                    }
                    else
                    {
                        panel.Children.Add(filterControl);
                        // Filters without a resolvable image are shown with checkbox and label
                        // only.
                        if (filterImage != null)
                        {
                            //set the image size
                            filterImage.Width = 16;
                            filterImage.Height = 16;
                            panel.Children.Add(filterImage);
                        }
                        panel.Children.Add(filterLabel);
                        stackPanel.Children.Add(panel);
                    }
                }
            }
        }
        /// <summary>
        /// Creates the checkbox for show/hide group and a radio button for scope group.
        /// </summary>
        /// <param name="filter">Group of the filter</param>
        /// <returns>UI Control</returns>
        private Control CreateUIControlForFilter(ItemViewerFilter filter)
        {
            if (filter.Group == ItemViewerFilter.GROUP_DISPLAY || filter.Group == ItemViewerFilter.GROUP_HIDE)
            {
                // The filter is kept in Tag so the shared handlers know which filter to update.
                CheckBox checkBox = new CheckBox() { Margin = new Thickness(7, 4, 3, 0), IsChecked = dataModel.IsFilterEnabled(filter), Tag = filter };
                checkBox.Checked += OnFilterChecked;
                checkBox.Unchecked += OnFilterUnchecked;
                return checkBox;
            }
            else if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
            {
                RadioButton radioButton = new RadioButton() { Content = CreateLabelForFilter(filter), Margin = new Thickness(6, 0, 0, 0), IsChecked = dataModel.IsFilterEnabled(filter), Tag = filter };
                radioButton.Checked += OnScopeFilterSelectionChange;
                return radioButton;
            }
            // Filters of any other group get no control and are skipped by
            // AddUIControlsForFilters.
            return null;
        }

        private void OnScopeFilterSelectionChange(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton button = sender as RadioButton;
                if ((button.Tag != null && button.Tag is ItemViewerFilter))
                {
                    IsModified = true;
                    ItemViewerFilter currentFilter = (ItemViewerFilter)button.Tag;

                    foreach (ItemViewerFilter filter in dataModel.ScopeFilters)
                    {
                        // Exactly one scope filter is left enabled, the one whose button was
                        // checked; all others are disabled.
                        dataModel.AddFilterStatus(filter, filter.Equals(currentFilter));
                    }
                }
            }
        }

        /// <summary>
        /// Creates image for the filters. If the filter does not have an image url, it will return a null
        /// else the image corresponding to the image URL.
        /// </summary>
        /// <param name="filter">Filter</param>
        /// <returns>Image</returns>
        private Image CreateImageForFilter(ItemViewerFilter filter)
        {
            System.Windows.Media.ImageSource image = FeedImagePool.GetImageSource(filter.ImageUri);
            // Created even when no image is found, but then discarded and null returned.
            Image filterImage = new Image();
            if (image != null)
            {
                filterImage.Source = image;
                filterImage.Height = 16;
                filterImage.Width = 16;
                filterImage.Margin = new Thickness(4, 0, 2, 1);
                return filterImage;
            }

            return null;
        }

        /// <summary>
        /// Creates the label for the filter.
        /// </summary>
        /// <param name="filter">Filter</param>
        /// <returns>Label for the filter.</returns>
        private Label CreateLabelForFilter(ItemViewerFilter filter)
        {
            return new Label()
            {
                Content = filter.Name,
                Margin = new Thickness(1, 0, 1, 0),
            };
        }

        private void OnFilterUnchecked(object sender, RoutedEventArgs e)
        {
            IsModified = true;
            // Checks type before casting so an unexpected sender is ignored rather than throwing.
            if (sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox.Tag != null && checkBox.Tag is ItemViewerFilter)
                {
                    ItemViewerFilter currentfilter = (ItemViewerFilter)checkBox.Tag;
                    dataModel.AddFilterStatus(currentfilter, false);
                }
            }
        }

        private void OnFilterChecked(object sender, RoutedEventArgs e)
        {
            IsModified = true;

            if (sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox.Tag != null && checkBox.Tag is ItemViewerFilter)
                {
                    ItemViewerFilter currentFilter = (ItemViewerFilter)checkBox.Tag;
                    dataModel.AddFilterStatus(currentFilter, true);
                }
            }
        }
    }
}
