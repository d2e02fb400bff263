/*
 * Builds a filter dropdown by placing a SearchBoxFilter inside a DropdownWithHeader. The search
 * box's apply and clear callbacks are forwarded to the handlers given at construction.
 */
namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using com.ibm.team.foundation.ui;

    public class DropdownWithSearchbox
    {
        public delegate void PerformSearchActionHandler(object sender, EventArgs args, string filterValue);
        public delegate void ClearSearchActionHandler(object sender, EventArgs args);

        public PerformSearchActionHandler ApplyFilter;
        public ClearSearchActionHandler ClearFilter;

        public string FilterValue { get; set; }

        public object Tag { get; set; }


        public SearchBoxFilter SearchBox { get; private set; }

        public DropdownWithHeader Dropdown { get; private set; }


        public DropdownWithSearchbox(string header, bool showDropdown, PerformSearchActionHandler filterActionHandler, ClearSearchActionHandler clearActionHandler)
        {
            this.ApplyFilter = filterActionHandler;
            this.ClearFilter = clearActionHandler;

            // Private relays are passed instead of the handlers, so callers receive this wrapper,
            // with its Tag and FilterValue, as sender.
            this.SearchBox = new SearchBoxFilter(this.PerformAction, this.ClearAction);

            this.Dropdown = new DropdownWithHeader(header, showDropdown,  this.SearchBox);            
        }

        private void PerformAction(object sender, EventArgs args, string filterText)
        {
            // Calls whichever handler the public field holds at that moment, so the field must be
            // non-null when the search box fires.
            this.ApplyFilter(this, args, filterText);
        }

        private void ClearAction(object sender, EventArgs args)
        {
            this.ClearFilter(this, args);
        }
    }
}
