/*
 * Dialog for entering a new build property. Typing in the name or value box re-evaluates whether
 * OK is enabled. Checking the hidden box swaps the value box for a read-only placeholder. While
 * hidden, the real value lives in internalPropertyValue and changes only through a modal
 * sub-dialog opened from the control's edit button, and unchecking puts it back into the box.
 * After OK closes the dialog, GetAddedProperty builds the result from the control fields and that
 * stored value.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.build.ui
{
    using com.ibm.team.foundation.ui.wpf;

    using UIResources = com.ibm.team.build.resources.BuildUIResources;


    /// <summary>
    /// Interaction logic for AddBuildProperty.xaml
    /// </summary>
    public partial class AddBuildProperty : Window
    {
        /// <summary>
        /// Real value while the property is hidden, since the value box then shows only the
        /// placeholder. It is filled from the box when hidden is checked, from the sub-dialog after
        /// an edit, and from the box in GetAddedProperty when not hidden.
        /// </summary>
        private string internalPropertyValue;
        public AddBuildProperty(DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            // OK stays disabled until SetDirty first runs, after a text change or a hidden-value
            // edit.
            this.okButton.IsEnabled = false;
            System.Windows.Input.FocusManager.SetFocusedElement(this, this.buildPropertyCtrl.propNameText);
            this.buildPropertyCtrl.propNameText.TextChanged += new TextChangedEventHandler(Text_TextChanged);
            this.buildPropertyCtrl.propValueText.TextChanged += new TextChangedEventHandler(Text_TextChanged);
            this.buildPropertyCtrl.propHidden.Checked += new RoutedEventHandler(propHidden_Checked);
            this.buildPropertyCtrl.propHidden.Unchecked += new RoutedEventHandler(propHidden_Unchecked);
        }

        private void propHidden_Unchecked(object sender, RoutedEventArgs e)
        {
            disableEditorForHiddenProperty();
        }

        private void propHidden_Checked(object sender, RoutedEventArgs e)
        {
            enableEditorForHiddenStringProperty();
        }        

        private void enableEditorForHiddenStringProperty()
        {
            // Saves what was typed before hiding, so that unchecking restores it and
            // GetAddedProperty returns it if no sub-dialog edit follows.
            internalPropertyValue = this.buildPropertyCtrl.propValueText.Text;
            this.buildPropertyCtrl.propValueText.IsReadOnly = true;
            // Setting Text fires TextChanged, so SetDirty runs here too.
            setPropertyValue(BuildPropertyData.DEFAULT_HIDDEN_VALUE, true);
            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            this.buildPropertyCtrl.SetEditValueButtonActionHandler(new RoutedEventHandler(EditHiddenProperty));
        }

        private void disableEditorForHiddenProperty()
        {
            setPropertyValue(internalPropertyValue, false);
            this.buildPropertyCtrl.propValueText.IsReadOnly = false;
            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Collapsed, false);
            // Delegates compare equal by target and method, so this new instance removes the
            // handler added on checking; otherwise each toggle would stack another click handler.
            this.buildPropertyCtrl.RemoveEditValueButtonActionHandler(new RoutedEventHandler(EditHiddenProperty));
        }

        private void EditHiddenProperty(object sender, RoutedEventArgs e)
        {
            // The flag tells the sub-dialog whether no value is stored yet, e.g. true right after
            // hiding an empty value box.
            InputHiddenPropValue editHiddenPropValueDialog = new InputHiddenPropValue(this, string.IsNullOrEmpty(internalPropertyValue));
            WPFUtil.ShowModalDialog(editHiddenPropValueDialog);
            // A cancelled or closed sub-dialog leaves the stored value unchanged.
            if (editHiddenPropValueDialog.DialogResult != null && editHiddenPropValueDialog.DialogResult == true)
            {
                internalPropertyValue = editHiddenPropValueDialog.GetHiddenPropertyValue();
                setPropertyValue(BuildPropertyData.DEFAULT_HIDDEN_VALUE, true);
                SetDirty();
            }
        }

        private void setPropertyValue(string value, bool isHidden)
        {           
            // With isHidden true the value argument is ignored and the placeholder is shown.
            if (isHidden)
            {
                this.buildPropertyCtrl.propValueText.Text = BuildPropertyData.DEFAULT_HIDDEN_VALUE;
            }
            else
            {
                this.buildPropertyCtrl.propValueText.Text = value;
            }            
        }

        private void SetDirty()
        {
            this.okButton.IsEnabled = this.buildPropertyCtrl.propNameText.Text != null && this.buildPropertyCtrl.propValueText.Text != null;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and reports success to its opener.
            this.DialogResult = true;
        }

        public BuildPropertyData GetAddedProperty()
        {
            // IsChecked can be null for a three-state box; null counts as not hidden.
            bool hiddenValue = this.buildPropertyCtrl.propHidden.IsChecked != null && (bool)this.buildPropertyCtrl.propHidden.IsChecked;
            if (!hiddenValue)
            {
                // Example: typing "abc" and leaving hidden unchecked returns "abc"; typing "abc",
                // checking hidden and never editing also returns "abc" from the saved field.
                internalPropertyValue = this.buildPropertyCtrl.propValueText.Text;
            }
            return
                new BuildPropertyData(this.buildPropertyCtrl.propNameText.Text, internalPropertyValue, this.buildPropertyCtrl.propDescriptionText.Text, hiddenValue)
                    {
                        Status = BuildPropertyStatus.MODIFIED
                    };
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetDirty();
        }
    }
}
