/*
 * Dialog for choosing a value of a pull-down build property whose allowed values are listed inside
 * the property's own description. The constructor copies name, description and internal value from
 * the BuildPropertyData, then parses the description into list items; selecting an item enables
 * OK, and GetEditedProperty maps the selection back to a property value.
 */
using System;
using System.Windows;
using com.ibm.team.build.resources;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for EditEnumBuildProperty.xaml
    /// </summary>
    public partial class EditEnumBuildProperty : BuildPropertyEditor
    {
        private readonly BuildPropertyData bpData;
        private string _internalValue = string.Empty;
        /// <summary>
        /// Display text standing in for an empty allowed value, so the blank choice can be seen and
        /// picked; it is turned back into an empty string on the way out.
        /// </summary>
        private readonly string _NONE_VALUE = "--None--";

        public EditEnumBuildProperty (DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData)
        {
            InitializeComponent();

            this.bpData = bpData;
            // Property Name initialization
            this.propNameText.Text = bpData.Name;
            // Property Description initialization
            this.propDescriptionText.Text = bpData.Description;
            // Property Revision ID
            _internalValue = bpData.InternalValue;
            // Property Values
            PopulateValues(bpData.Description);
        }

        public override BuildPropertyData GetEditedProperty()
        {
            // SelectedItem is read without a null check; OK is enabled only while an item is
            // selected.
            string tempPropValue = ConvertDisplayToPropValue(this.propValues.SelectedItem.ToString());
            // A stored internal value takes precedence; when it is null or empty, the selected
            // value is used as both value and internal value.
            return new BuildPropertyData(this.propNameText.Text, tempPropValue, String.IsNullOrEmpty(_internalValue) ? tempPropValue : _internalValue, this.propDescriptionText.Text,
                this.bpData.Hidden, this.bpData.Kind);
        }

        private void PopulateValues(string _description)
        {
            _description = _description.Trim();
            int index1 = _description.IndexOf(BuildPropertyData.PULLDOWN_PROPERTY_START_DELIM);
            int index2 = _description.IndexOf(BuildPropertyData.PULLDOWN_PROPERTY_END_DELIM);
            if (index1 == -1 || index2 == -1)
            {
                // if not valid, then just return
                return;
            }
            // Takes the text after the first start delimiter up to the first end delimiter and
            // splits it on the separator; a list holding a, an empty slot and b shows a, --None--
            // and b after trimming.
            string[] propVList = _description.Substring(index1 + 1, index2 - index1 - 1).Trim().Split(BuildPropertyData.PULLDOWN_PROPERTY_SEPARATOR_CHAR);
            
            if (propVList == null)
                return;

            foreach (string s in propVList)
            {
                string displayVal = ConvertPropToDisplayValue(s.Trim());
                this.propValues.Items.Add(displayVal);
            }
        }

        private string ConvertPropToDisplayValue(string propValue)
        {
            if (string.IsNullOrEmpty(propValue))
            {
                return _NONE_VALUE;
            }
            return propValue;
        }

        private string ConvertDisplayToPropValue(string displayValue)
        {
            if (_NONE_VALUE.Equals(displayValue))
            {
                return string.Empty;
            }
            return displayValue;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void propValues_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            okButton.IsEnabled = this.propValues.SelectedItem != null;
        }
    }
}
