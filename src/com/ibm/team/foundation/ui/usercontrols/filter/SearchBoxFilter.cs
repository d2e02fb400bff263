/*
 * A key-driven search box that reports to callbacks supplied by its owner. It wraps one TextBox
 * and responds only to Enter and Escape: Enter runs the search callback with the current text, or
 * the clear callback if the text is empty, and Escape empties the box and then runs the clear
 * callback.
 */
namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// The text box of a DropdownWithSearchbox: Enter applies the text as filter (an empty text
    /// clears it), Escape clears the text and the filter.
    /// </summary>
    public class SearchBoxFilter : UserControl
    {
        private readonly DropdownWithSearchbox.PerformSearchActionHandler performSearch;
        private readonly DropdownWithSearchbox.ClearSearchActionHandler clearSearch;
        private readonly TextBox searchText;

        public SearchBoxFilter(DropdownWithSearchbox.PerformSearchActionHandler performSearch, DropdownWithSearchbox.ClearSearchActionHandler clearSearch)
        {
            this.performSearch = performSearch;
            this.clearSearch = clearSearch;
            searchText = new TextBox { MinWidth = 120 };
            searchText.KeyDown += OnKeyDown;
            Content = searchText;
        }

        public string FilterText
        {
            get { return searchText.Text; }
        }

        /// <summary>
        /// Its signature matches an event handler, so it can also be attached to events; the text
        /// is emptied before the callback runs, so the callback sees an empty FilterText.
        /// </summary>
        public void ClearSearch(object sender, EventArgs args)
        {
            searchText.Text = string.Empty;
            clearSearch(sender, args);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(searchText.Text))
                {
                    clearSearch(this, e);
                }
                else
                {
                    performSearch(this, e, searchText.Text);
                }
                // Marking the key as handled stops Enter and Escape from travelling further, for
                // example to a default or cancel button.
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                ClearSearch(this, e);
                e.Handled = true;
            }
        }
    }
}
