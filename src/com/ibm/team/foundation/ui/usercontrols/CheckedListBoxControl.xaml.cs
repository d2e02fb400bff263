using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// This is the code behind for the CheckedListBox control.
    /// </summary>
    public partial class CheckedListBoxControl : UserControl
    {
        /// <summary>
        /// Event handler for tracking the list's selection changed event.
        /// </summary>
        public event EventHandler<EventArgs> OnSelectionChanged_CheckedListBox;

        /// <summary>
        /// Event handler for tracking the list's mouse double click event.
        /// </summary>
        public event EventHandler<EventArgs> OnMouseDoubleClick_CheckedListBox;

        /// <summary>
        /// Event handler for tracking the Select All button within this control.
        /// </summary>
        public event EventHandler<EventArgs> OnSelectAll_CheckedListBox;

        /// <summary>
        /// Event handler for tracking the De-select All button within this control.
        /// </summary>
        public event EventHandler<EventArgs> OnDeselectAll_CheckedListBox;


        /// <summary>
        /// Constructor for this control.
        /// </summary>
        public CheckedListBoxControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Method to get a list of objects that are currently selected.
        /// </summary>
        public List<object> GetSelectedItems()
        {
            // Copies the selection into a snapshot, in selection order rather than list order.
            int selectedItemsCount = CheckedListBox.SelectedItems.Count;
            List<object> selectedItems = new List<object>(selectedItemsCount);

            for (int i = 0; i < selectedItemsCount; i++)
            {
                object item = CheckedListBox.SelectedItems[i];
                selectedItems.Add(item);
            }

            return selectedItems;
        }
        /// <summary>
        /// Method to get the number of objects that are currently selected.
        /// </summary>
        public int GetSelectedItemsCount()
        {
            return CheckedListBox.SelectedItems.Count;
        }

        /// <summary>
        /// Method to get a list of objects that are currently deselected.
        /// </summary>
        public List<object> GetDeselectedItems()
        {
            int totalItems = CheckedListBox.Items.Count;
            // The capacity is only a hint, worked out from the counts at the time of the call.
            List<object> deselectedItems = new List<object>(totalItems - CheckedListBox.SelectedItems.Count);
            
            // Generate a deselected list
            for (int i = 0; i < totalItems; i++)
			{
                // Contains uses item equality, so equal duplicate items in the list are all
                // treated as selected when any one of them is.
                if (!CheckedListBox.SelectedItems.Contains(CheckedListBox.Items[i]))
                {
                    deselectedItems.Add(CheckedListBox.Items[i]);
                }
			}

            return deselectedItems;
        }

        /// <summary>
        /// Method to get the number of objects that are currently deselected.
        /// </summary>
        public int GetDeselectedItemsCount()
        {
            // Assumes every selected item is also in Items, which holds for a ListBox bound to its
            // own items.
            return CheckedListBox.Items.Count - CheckedListBox.SelectedItems.Count;
        }

        /// <summary>
        /// Simple event handler that will make a call to select all items within the checked list box.
        /// </summary>
        /// <param name="sender">Sender object (unused)</param>
        /// <param name="e">Event Args for the event. (unused)</param>
        private void OnSelectAll(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }

        /// <summary>
        /// Programmatically trigger a select all operation. Also notify event listeners
        /// that have registered to listen to this event.
        /// </summary>
        public void SelectAll()
        {
            // Selecting changes IsSelected, and the bound checkboxes follow it; SelectionChanged
            // also fires before the select-all event.
            CheckedListBox.SelectAll();
            // Call the select all event handler if not null
            if (OnSelectAll_CheckedListBox != null)
            {
                // Listeners get null EventArgs, so handlers must not read the argument.
                OnSelectAll_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// Simple event handler that will make a call to deselect all items within the checked list box.
        /// </summary>
        /// <param name="sender">Sender object (unused)</param>
        /// <param name="e">Event Args for the event. (unused)</param>
        private void OnDeselectAll(object sender, RoutedEventArgs e)
        {
            this.DeselectAll();
        }

        /// <summary>
        /// Programmatically trigger a de-select all operation. Also notify event listeners
        /// that have registered to listen to this event.
        /// </summary>
        public void DeselectAll()
        {
            // UnselectAll clears every checkbox through the IsSelected binding before listeners
            // are told.
            CheckedListBox.UnselectAll();
            // Call the de-select all event handler if not null
            if (OnDeselectAll_CheckedListBox != null)
            {
                OnDeselectAll_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// Simple event handler for the checked list box's double click operation.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args for the event. (unused)</param>
        private void CheckedListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Call the checked list box double click event handler if not null.
            if (OnMouseDoubleClick_CheckedListBox != null)
            {
                // Passes this control as the sender instead of the inner ListBox, and the mouse
                // arguments are dropped.
                OnMouseDoubleClick_CheckedListBox(this, null);
            }
        }

        /// <summary>
        /// Simple event handler for the checked list box's selection changed
        /// operation
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args for the event. (unused)</param>
        private void CheckedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Call the checked list box selection changed event handler if not null.
            if (OnSelectionChanged_CheckedListBox != null)
            {
                // Fires for every selection change, including those caused by SelectAll,
                // DeselectAll and a checkbox click.
                OnSelectionChanged_CheckedListBox(this, null);
            }
        }
    }
}
