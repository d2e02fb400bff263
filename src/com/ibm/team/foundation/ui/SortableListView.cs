/*
 * Extends ListView so that clicking a GridView column header sorts the items by the property named
 * in that column's SortPropertyName attached property. The constructor registers a handler for
 * button clicks that bubble up from the headers. The handler picks the sort direction from which
 * header was clicked last, then Sort replaces the sort descriptions on the default collection view
 * and calls the optional PostSortHandler. The last header clicked and the last direction are the
 * only state kept between clicks.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Data;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Implements a ListView supporting column header clicks for sorting
    /// </summary>
    public class SortableListView : ListView
    {
        // these attached properties are used to store the elements to use 
        // to enable sorting by column
        public static readonly DependencyProperty SortPropertyNameProperty =
            DependencyProperty.RegisterAttached(
            "SortPropertyName", typeof(string), typeof(SortableListView));
        public static readonly DependencyProperty SortFieldTypeProperty =
            DependencyProperty.RegisterAttached(
            "SortFieldType", typeof(string), typeof(SortableListView));


        // this stores which column header was last clicked so we know to
        // reverse the sort or not
        private GridViewColumnHeader _lastHeaderClicked = null;
        /// <summary>
        /// Read only when the same header is clicked again; the first click on any header always
        /// sorts ascending.
        /// </summary>
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Optional callback run after a sort succeeds, passed the applied SortDescription; its
        /// bool result is ignored.
        /// </summary>
        public Func<SortDescription, bool> PostSortHandler;

        public SortableListView()
        {
            PostSortHandler = null;
            // Header clicks arrive as ButtonBase.Click routed events, so any button inside the
            // list reaches the handler, which filters them by OriginalSource.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
        }

        protected virtual void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorting acts on the default view of ItemsSource, which every control bound to the
            // same source shares, so they reorder too.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(ItemsSource);

            if (dataView != null)
            {
                try
                {
                    // Clearing first keeps a single sort key, so each click sorts by that column
                    // alone instead of adding a tie-breaker.
                    dataView.SortDescriptions.Clear();
                    SortDescription sort = new SortDescription(sortBy, direction);
                    dataView.SortDescriptions.Add(sort);
                    dataView.Refresh();

                    if (PostSortHandler != null)
                    {
                        PostSortHandler(sort);
                    }
                }
                catch (Exception e)
                {
                    // Failures while sorting or inside PostSortHandler are logged as warnings and
                    // not rethrown.
                    RTCTrace.Msg(TraceLevel.Warning, "Error Registering Sort Description for property" + sortBy);
                    RTCTrace.Msg(TraceLevel.Warning, e);
                }
            }
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource
                as GridViewColumnHeader;
            // The Padding header is the filler to the right of the last column and has no column
            // to sort by.
            if (headerClicked != null &&
                headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;
                string sortPropertyName = GetSortPropertyName(headerClicked.Column);
                // Columns without a SortPropertyName do not sort, and the last-click state stays
                // unchanged.
                if (!string.IsNullOrEmpty(sortPropertyName))
                {
                    // Example: clicking Name gives ascending, clicking Name again gives
                    // descending, and a third click gives ascending; switching to another header
                    // resets to ascending.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    Sort(sortPropertyName, direction);
                    // Recorded after Sort, so the next click on this header flips from this
                    // direction.
                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        public static string GetSortPropertyName(GridViewColumn obj)
        {
            return (string)obj.GetValue(SortPropertyNameProperty);
        }

        public static void SetSortPropertyName(GridViewColumn obj, string value)
        {
            obj.SetValue(SortPropertyNameProperty, value);
        }

        public static string GetSortFieldType(GridViewColumn obj)
        {
            return (string)obj.GetValue(SortFieldTypeProperty);
        }

        public static void SetSortFieldType(GridViewColumn obj, string value)
        {
            obj.SetValue(SortFieldTypeProperty, value);
        }

    }
}
