/*
 * Shows a list of custom attribute name/value pairs with Add, Edit and Remove buttons, bound to a
 * collection the caller supplies. SetData must run before any button handler, because the handlers
 * and FindCustomAttributeByName work on the list source it stores. The list box shows that same
 * collection, so each Remove or Add on it updates the view directly. Add and Edit open a modal
 * dialog on a scratch pair; when the dialog is accepted, the entry is replaced by removing it and
 * adding a new one, and then the view is sorted by Name. Which buttons are enabled depends on
 * IsShowButtons and on how many items are selected.
 */
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols {
    public partial class CustomAttributesUserControl : UserControl {

        // Custom attributes as a list source
        WorkerThreadObservableCollection<CustomAttributeData> CustomAttributesListSource;

        // Show the Buttons
        private Boolean isShowButtons = true;

        // The message to show if the buttons are disabled.
        private string infoMessage;

        #region "Getter/Setter"

        /// <summary>
        /// Setting this does not refresh the buttons; the new value only takes effect at the next
        /// UpdateButtonEnablement call, which happens in SetData or on a selection change.
        /// </summary>
        public Boolean IsShowButtons {
            get { return isShowButtons; }
            set { isShowButtons = value; }
        }

        /// <summary>
        /// Read only by UpdateButtonEnablement, and only when the buttons are turned off, so it
        /// must be set before that call.
        /// </summary>
        public string InfoMessage {
            get { return infoMessage; }
            set { infoMessage = value; }
        }

        #endregion


        public CustomAttributesUserControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the list box to the collection itself rather than a copy of it, so the handlers'
        /// later Add and Remove calls appear without rebinding.
        /// </summary>
        public void SetData(WorkerThreadObservableCollection<CustomAttributeData> data) {
            CustomAttributesListSource = data;
            _ListBox_CustomAttributes.ItemsSource = CustomAttributesListSource;
            UpdateButtonEnablement();
        }

        private void OnSelectCustomAttribute(object sender, RoutedEventArgs e) {
            UpdateButtonEnablement();
        }

        /// <summary>
        /// The next UpdateButtonEnablement call resets Add to isShowButtons, which undoes whatever
        /// this sets.
        /// </summary>
        public void EnableAddButton(bool value) {
            _Button_AddCustomAttribute.IsEnabled = value;
        }

        /// <summary>
        /// With buttons off, all three are disabled and the label shows infoMessage. With buttons
        /// on, Add is enabled, Edit needs exactly one selected item and Remove needs at least one.
        /// For example, with two items selected Remove is enabled and Edit is not.
        /// </summary>
        private void UpdateButtonEnablement() {
            _Button_AddCustomAttribute.IsEnabled = isShowButtons;
            _Button_EditCustomAttribute.IsEnabled = isShowButtons;
            _Button_RemoveCustomAttribute.IsEnabled = isShowButtons;
            if (isShowButtons) {
                if (_ListBox_CustomAttributes.SelectedItems.Count == 0) {
                    _Button_RemoveCustomAttribute.IsEnabled = false;
                    _Button_EditCustomAttribute.IsEnabled = false;
                }
                else if (_ListBox_CustomAttributes.SelectedItems.Count == 1) {
                    _Button_RemoveCustomAttribute.IsEnabled = true;
                    _Button_EditCustomAttribute.IsEnabled = true;
                }
                else {
                    _Button_RemoveCustomAttribute.IsEnabled = true;
                    _Button_EditCustomAttribute.IsEnabled = false; 
                }
                _TextBlock_Info_Label.Visibility = Visibility.Collapsed;
            } else {
                _TextBlock_Info_Label.Text = infoMessage;
                _TextBlock_Info_Label.Visibility = Visibility.Visible;
            }
        }

        private void OnClickAddCustomAttributeButton(object sender, RoutedEventArgs e) {
            // The dialog edits this empty pair in place; its Name and Value are read back only if
            // the dialog is accepted.
            CustomAttributeData attributeToAdd = new CustomAttributeData("", "");

            CustomAttributeDialog childWindow = new CustomAttributeDialog(this.Parent, attributeToAdd);

            WPFUtil.ShowModalDialog(childWindow);
            if (childWindow.DialogResult == true) {
                string Name = attributeToAdd.Name.Trim();
                string Value = attributeToAdd.Value;
                // If the trimmed name already exists, the old entry is replaced instead of
                // duplicated. The match is exact and case-sensitive, so "a " matches "a" but "A"
                // does not.
                CustomAttributeData attribute = FindCustomAttributeByName(Name);
                if (attribute != null) {
                    // remove the attribute that is already present
                    CustomAttributesListSource.Remove(attribute);
                }
                // Now add the new custom attribute 
                attribute = new CustomAttributeData(Name, Value);
                CustomAttributesListSource.Add(attribute);
            }
            // Runs even when the dialog was cancelled.
            Sort(_ListBox_CustomAttributes);
        }

        private void OnClickEditCustomAttributeButton(object sender, RoutedEventArgs e) {
            CustomAttributeData attribute = _ListBox_CustomAttributes.SelectedItem as CustomAttributeData;
            if (attribute == null) {
                return;
            }

            // Editing a copy means that cancelling the dialog leaves the listed attribute
            // unchanged.
            CustomAttributeData dataToEdit = new CustomAttributeData(attribute.Name, attribute.Value);
            // Open the Editor Dialog 
            CustomAttributeDialog childWindow = new CustomAttributeDialog(this.Parent, dataToEdit);

            WPFUtil.ShowModalDialog(childWindow);

            if (childWindow.DialogResult == true) {
                string Name = dataToEdit.Name.Trim();
                string Value = dataToEdit.Value;

                // Renaming onto another existing name shows an error and changes nothing. An
                // unchanged name skips this check, so the entry simply replaces itself.
                if (!Name.Equals(attribute.Name)) {
                    CustomAttributeData nameChangedAttribute = FindCustomAttributeByName(Name);
                    if (nameChangedAttribute != null) { // if CA already available with new name 
                        ErrorDialog errorDialog = new ErrorDialog(new DependencyObject(), SCMUILibraryResources.EditCustomAttributeErrorTitle, new Status(Severity.ERROR, SCMUILibraryResources.EditCustomAttributeError));
                        WPFUtil.ShowModalDialog(errorDialog);
                        return;
                    }
                }

                // remove old attribute 
                CustomAttributesListSource.Remove(attribute);

                // add the changed attributes
                CustomAttributeData attr = new CustomAttributeData(Name, Value);
                CustomAttributesListSource.Add(attr);
                Sort(_ListBox_CustomAttributes);
            }
        }

        private void OnClickRemoveCustomAttributeButton(object sender, RoutedEventArgs e) {
            // Selected items are copied first because removing them from the source also changes
            // the selection being enumerated.
            IList<CustomAttributeData> attributesToBeRemoved = new List<CustomAttributeData>();
            foreach (Object attributeObject in _ListBox_CustomAttributes.SelectedItems) {
                CustomAttributeData attribute = attributeObject as CustomAttributeData;
                attributesToBeRemoved.Add(attribute);
            }

            foreach (CustomAttributeData attribute in attributesToBeRemoved) {
                CustomAttributesListSource.Remove(attribute);
            }
        }

        /// <summary>
        /// Replaces any earlier sort with an ascending sort on the Name property. The view keeps
        /// this setting, so later additions also show in order.
        /// </summary>
        private void Sort(ListBox itemList) {
            SortDescription srtIdDesc = new SortDescription("Name", ListSortDirection.Ascending);
            itemList.Items.SortDescriptions.Clear();
            itemList.Items.SortDescriptions.Add(srtIdDesc);
        }


        /// <summary>
        /// A linear, exact, case-sensitive search that returns the first match or null. It throws
        /// if SetData has not set the list source.
        /// </summary>
        private CustomAttributeData FindCustomAttributeByName(String name) {
            foreach (CustomAttributeData attribute in CustomAttributesListSource) {
                if (attribute.Name.Equals(name)) {
                    return attribute;
                }
            }
            return null;
        }

        private void ListBox_Custom_Attributes_Loaded(object sender, RoutedEventArgs e) {
        }
    }
}
