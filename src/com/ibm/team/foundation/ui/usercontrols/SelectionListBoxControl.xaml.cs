using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SelectionListBoxControl.xaml
    /// </summary>
    public partial class SelectionListBoxControl : UserControl
    {
        public SelectionListBoxControl(List<SelectionListItem> itemsToDisplay, bool multiSelection)
        {
            this.InitializeComponent();
            // ItemsSource binds to this DataContext, so the list box shows exactly this list.
            this.listBox.DataContext = itemsToDisplay;
            this.listBox.SelectionMode = multiSelection ? SelectionMode.Multiple : SelectionMode.Single;
        }

        /// <summary>
        /// Get the ItemsSource from the DataContext that was set on initialization.
        /// </summary>
        /// <returns>The items in the list, which can be filtered by a derived control.</returns>
        public List<SelectionListItem> GetItemsSource()
        {
            // Returns the same list instance given to the constructor, not a copy.
            return (List<SelectionListItem>)this.listBox.DataContext;
        }

        public List<SelectionListItem> GetSelectedItems()
        {
            // Always returns a new list, which is empty when nothing is selected.
            List<SelectionListItem> selectedList = new List<SelectionListItem>();
            if (this.listBox.SelectedItems != null)
            {
                foreach (Object selectedItem in this.listBox.SelectedItems) {
                    selectedList.Add((SelectionListItem) selectedItem);
                }
            }

            return selectedList;
        }

        public SelectionListItem GetSelectedItem()
        {
            // Null when nothing is selected. In multiple selection, this is the first item
            // selected.
            return (SelectionListItem)this.listBox.SelectedItem;
        }

    }
}
