/*
 * Dialog for editing one build property, prefilled from a BuildPropertyData and returning a new
 * one marked Changed. Name, description and the hidden flag are read-only, so only the value can
 * change: it is either typed directly or, for workspace and hidden properties, set through a
 * separate editor that writes internalPropertyValue while the text box stays read-only. OK starts
 * disabled and is enabled by SetDirty, which runs on text edits and after a successful external
 * edit. GetEditedProperty builds the result from the current controls.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.menucontributions;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for EditBuildProperty.xaml
    /// </summary>
    
    public partial class EditBuildProperty
    {
        /// <summary>
        /// Value carried into the result: for workspace properties the ID chosen in the picker, for
        /// hidden ones the text typed in InputHiddenPropValue, otherwise the display text.
        /// </summary>
        private String internalPropertyValue;
        private readonly BuildPropertyData bpData;
        private readonly ITeamRepository repository;
        /// <summary>
        /// True when a workspace or hidden editor was wired up; it decides whether
        /// GetEditedProperty overwrites internalPropertyValue with the display text.
        /// </summary>
        private readonly bool externalEditorExists;

        public EditBuildProperty(DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            this.repository = repository;
            this.bpData = bpData;

            initializePropertyName();
            initializePropertyValue();
            initializePropertyDescription();
            initializeHiddenAttribute();
            // Reset before the editor setup below, which may replace it: workspace properties
            // start from bpData.InternalValue, hidden strings from an empty string.
            this.internalPropertyValue = null;

            // External editors are available for workspace and hidden properties.
            // The end result is an edited internal value that is used
            //   when submitting the build request
            bool isWorkspaceProperty = (repository != null) &&
                            BuildPropertyData.WORKSPACE_KIND.Equals(bpData.Kind) &&
                            RequestBuildProvider.BuildProvider.IsProprtyRichEditable(bpData.Kind);

            // The two flags never both hold: a hidden workspace property takes the workspace path,
            // so at most one editor is attached.
            bool isHiddenStringProperty = bpData.Hidden && !isWorkspaceProperty;
            if (isWorkspaceProperty)
            {
                initializeEditorForWorkspaceProperty();
            }
            if (isHiddenStringProperty)
            {
                initializeEditorForHiddenStringProperty();
            }

            this.externalEditorExists = (isHiddenStringProperty || isWorkspaceProperty);
            FocusManager.SetFocusedElement(this, this.buildPropertyCtrl.propValueText);
            // Subscribed only after the initial value is shown, so filling the box does not enable
            // OK; OK is then disabled last.
            this.buildPropertyCtrl.propValueText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(Text_TextChanged);
            this.okButton.IsEnabled = false;
        }

        private void initializeEditorForHiddenStringProperty()
        {
            this.internalPropertyValue = string.Empty;
            this.buildPropertyCtrl.propValueText.IsReadOnly = true;
            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            this.buildPropertyCtrl.SetEditValueButtonActionHandler(EditHiddenProperty);
        }

        private void initializeEditorForWorkspaceProperty()
        {
            this.internalPropertyValue = bpData.InternalValue;
            this.buildPropertyCtrl.propValueText.IsReadOnly = true;
            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            this.buildPropertyCtrl.SetEditValueButtonActionHandler(EditWorkspaceProperty);
        }

        private void initializeHiddenAttribute()
        {
            this.buildPropertyCtrl.propHidden.IsChecked = bpData.Hidden;
            this.buildPropertyCtrl.propHidden.IsEnabled = false;
        }

        private void initializePropertyName()
        {
            this.buildPropertyCtrl.propNameText.IsReadOnly = true;
            setPropertyName(bpData.Name);
        }

        private void initializePropertyValue()
        {
            setPropertyValue(bpData.Value, bpData.Hidden);
        }

        private void initializePropertyDescription()
        {
            this.buildPropertyCtrl.propDescriptionText.IsReadOnly = true;
            setPropertyDescription(bpData.Description);
        }

        private void setPropertyDescription(string description)
        {
            this.buildPropertyCtrl.propDescriptionText.Text = description;
        }

        private void setPropertyValue(string value, bool isHidden)
        {
            // The box shows DEFAULT_HIDDEN_VALUE instead of a hidden value, so a hidden value only
            // travels in internalPropertyValue.
            if (isHidden)
            {
                this.buildPropertyCtrl.propValueText.Text = BuildPropertyData.DEFAULT_HIDDEN_VALUE;
                return;
            }
            this.buildPropertyCtrl.propValueText.Text = value;
        }

        private void setPropertyName(string name)
        {
            this.buildPropertyCtrl.propNameText.Text = name;
        }

        private void EditWorkspaceProperty(object sender, RoutedEventArgs e)
        {
            String editedID, editedName;
            RequestBuildProvider.BuildProvider.GetPropertyFromUser(this, repository, out editedID, out editedName);
            // If either out value is null, the dialog state is left unchanged.
            if (editedID != null && editedName != null)
            {
                this.internalPropertyValue = editedID;
                // Setting the text also raises TextChanged, so SetDirty runs twice; for a hidden
                // workspace property the display stays DEFAULT_HIDDEN_VALUE.
                setPropertyValue(editedName, bpData.Hidden);
                SetDirty();
            }
        }

        private void EditHiddenProperty(object sender, RoutedEventArgs e)
        {
            // startEmpty is true on the first edit, when the internal value is empty, and false
            // once a value has been entered, in which case the input dialog opens with a mask.
            InputHiddenPropValue ihpv = new InputHiddenPropValue(this, String.IsNullOrEmpty(this.internalPropertyValue));
            WPFUtil.ShowModalDialog(ihpv);
            // DialogResult is a nullable bool; only an explicit true keeps the entered value.
            if (ihpv.DialogResult != null && ((bool)ihpv.DialogResult))
            {
                this.internalPropertyValue = ihpv.GetHiddenPropertyValue();
                SetDirty();
            }
        }

        private void SetDirty()
        {
            // Enables OK whenever the value box holds non-null text, an empty string included.
            this.okButton.IsEnabled = buildPropertyCtrl.propValueText.Text != null;
        }

        private void Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetDirty();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public override BuildPropertyData GetEditedProperty()
        {
            // Set the value of value Internal to the display value as it is not edited
            if (!externalEditorExists)
            {
                // For plain properties the internal and display values are the same text.
                this.internalPropertyValue = this.buildPropertyCtrl.propValueText.Text;
            }
            return new BuildPropertyData(this.buildPropertyCtrl.propNameText.Text, this.buildPropertyCtrl.propValueText.Text,
                this.internalPropertyValue, this.buildPropertyCtrl.propDescriptionText.Text, bpData.Hidden, bpData.Kind)
                {Status = BuildPropertyStatus.Changed};
        }
    } 
}
