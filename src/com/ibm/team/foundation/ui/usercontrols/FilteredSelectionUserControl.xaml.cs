/*
 * Pairs a filter text box with a single-selection SelectionListBoxControl built from the given
 * items. Each text change installs FilterItem on the default collection view of the list's items,
 * so only labels that begin with the typed text stay visible. Pressing Down in the text box moves
 * focus into the list, and GetSelectedItem reads the chosen item back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for FilteredSelectionUserControl.xaml
    /// </summary>
    public partial class FilteredSelectionUserControl : UserControl
    {
        public SelectionListBoxControl selectionListBoxControl;

        public FilteredSelectionUserControl(String filterLabel, List<SelectionListItem> itemsToDisplay)
        {
            InitializeComponent();
            InitializeControls(filterLabel, itemsToDisplay);
        }

        private void InitializeControls(String label, List<SelectionListItem> itemsToDisplay)
        {
            this.filterLabel.Content = label;
            // The false argument makes the list single-selection, which matches GetSelectedItem
            // returning just one item.
            selectionListBoxControl = new SelectionListBoxControl(itemsToDisplay, false);
            this.selectionListBoxGrid.Children.Add(selectionListBoxControl);
        }

        private void OnFilterText_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Down))
            {
                selectionListBoxControl.Focus();
            }
        }

        private void OnFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            //refresh the view to show deta of the filtering
            ICollectionView cvTasks = CollectionViewSource.GetDefaultView(selectionListBoxControl.GetItemsSource());
            if (cvTasks != null)
            {
                // Assigning Filter makes the view re-run the predicate over every item, so
                // reassigning it on each keystroke refreshes the list with the current text.
                cvTasks.Filter = new Predicate<object>(FilterItem);
            }
        }

        private bool FilterItem(object item)
        {
            SelectionListItem itm = (SelectionListItem)item;
            if (itm == null)
            {
                return false;
            }

            // Case-insensitive prefix match in the current culture: typing "ab" keeps "Abc" but
            // not "Cab", and an empty box keeps every item.
            return (itm.Label.StartsWith(this.filterTextBox.Text, true, CultureInfo.CurrentCulture));
        }

        public SelectionListItem GetSelectedItem()
        {
            return selectionListBoxControl.GetSelectedItem();
        }

        /// <summary>
        /// Set the initial focus on the filter control.
        /// </summary>
        public void SetInitialFocus()
        {
            this.filterTextBox.Focus();
        }

        public ListBox GetListBox()
        {
            return this.selectionListBoxControl.listBox;
        }
    }
}
