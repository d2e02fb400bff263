/*
 * Provides the property-grid collection editor for a PropertyDictionary of user properties. The
 * dialog from CollectionEditor is retitled and adjusted through reflection on non-public members
 * of its form, and each change is skipped when its member is not found. GetItems turns the
 * dictionary's string pairs into editable entry objects, and SetItems builds a new
 * PropertyDictionary from the edited entries. PropertyDictionaryEntryFactory chooses, from whether
 * the client UI supports multithreaded UI, between entries whose Value uses the drop-down
 * multiline editor and entries that open a modal multiline dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using Label = System.Windows.Forms.Label;
using PropertyGrid = System.Windows.Forms.PropertyGrid;
using com.ibm.team.scm.ui.resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Control = System.Windows.Forms.Control;
using System.Drawing.Design;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.scm.ui.jazzproperties {
    //used to display the editor with a newly formated propertyDictionary
    public class PropertyDictionaryEditor : CollectionEditor {
        public PropertyDictionaryEditor(Type type)
            : base(type) {
        }

        protected override CollectionForm CreateCollectionForm() {
            var collectionForm = base.CreateCollectionForm();
            collectionForm.Text = SCMUILibraryResources.USER_PROPERTIES_TITLE;

            var collectionFormType = collectionForm.GetType();

            //set the collectionEditable property to true in the form so
            //that users are able to delete and reset items in the collection
            var collectionEditableProperty = collectionFormType.GetProperty("CollectionEditable",
                                                                 BindingFlags.Instance | BindingFlags.NonPublic);
            if (collectionEditableProperty != null) {
                collectionEditableProperty.SetValue(collectionForm, true, null);
            }

            // Each member is looked up by its private name and guarded by a null check, so a form
            // class without that member keeps its default look.
            FieldInfo fieldInfo = collectionFormType.GetField("propertyBrowser",
                                                              BindingFlags.Instance | BindingFlags.NonPublic);
            if (fieldInfo != null) {
                var propertyBrowser = (PropertyGrid)fieldInfo.GetValue(collectionForm);
                if (propertyBrowser != null) {
                    //hide the toolbar and set the properties to be sorted in alphabetical order
                    propertyBrowser.ToolbarVisible = false;
                    propertyBrowser.PropertySort = PropertySort.Alphabetical;
                }
            }

            // The label's position is relative to its parent pane, so adding the parent's offset
            // gives form coordinates, which the subtitle needs because it is added to the form
            // itself. The subtitle then takes the pane's child index, placing it in front of the
            // pane in z-order so it is not drawn behind it.
            fieldInfo = collectionFormType.GetField("membersLabel", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fieldInfo != null) {
                var propertiesLabel = (Label)fieldInfo.GetValue(collectionForm);

                Control propertiesPaneParentControl = propertiesLabel.Parent;

                var subtitleLabel = new Label();

                subtitleLabel.Text = SCMUILibraryResources.USER_PROPERTIES_SUBTITLE;
                subtitleLabel.Top = propertiesLabel.Top + propertiesPaneParentControl.Top;
                subtitleLabel.Left = propertiesLabel.Left + propertiesPaneParentControl.Left;
                subtitleLabel.AutoSize = true;

                collectionForm.Controls.Add(subtitleLabel);
                int index = collectionForm.Controls.GetChildIndex(propertiesPaneParentControl);
                collectionForm.Controls.SetChildIndex(subtitleLabel, index);
            }

            fieldInfo = collectionFormType.GetField("propertiesLabel", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fieldInfo != null) {
                var propertiesLabel = (Label)fieldInfo.GetValue(collectionForm);

                //hide the "Selected object" title
                propertiesLabel.Visible = false;
            }

            return collectionForm;
        }

        /// <summary>
        /// Uses the same check as CreateInstance, so the type the editor reports matches the
        /// objects it creates.
        /// </summary>
        protected override Type CreateCollectionItemType() {
            return PropertyDictionaryEntryFactory.GetPropertyDictionaryEntryType();
        }

        protected override object CreateInstance(Type itemType) {
            // New rows start with the placeholder name and value resources rather than blanks.
            return PropertyDictionaryEntryFactory.CreatePropertyDictinaryEntry(SCMUILibraryResources.PROPERTY_NAME,
                                                                             SCMUILibraryResources.PROPERTY_VALUE);
        }

        protected override string GetDisplayText(object value) {
            return base.GetDisplayText(value);
        }

        /// <summary>
        /// A null edit value yields an empty array. Any non-null value that is not an ICollection
        /// throws.
        /// </summary>
        protected override object[] GetItems(object editValue) {
            if (editValue == null) {
                return new object[0];
            }

            var iCollection = editValue as ICollection;

            if (iCollection == null) {
                throw new ArgumentNullException("editValue");
            }

            // Sized from Count; every element must be a KeyValuePair<string, string>, because the
            // foreach casts each one to that type.
            var array = new object[iCollection.Count];
            int i = 0;
            //go through the custom property dictionary that is being edited
            //and create a PropertyDictionaryEntry for each entry
            foreach (KeyValuePair<string, string> pair in iCollection) {
                IPropertyDictionaryEntry dictionaryEntry = PropertyDictionaryEntryFactory.CreatePropertyDictinaryEntry(pair.Key, pair.Value);
                array[i] = dictionaryEntry;
                i++;
            }

            return array;
        }

        protected override object SetItems(object editValue, object[] value) {
            var coll = editValue as PropertyDictionary;

            //create a new property dictionary and add the items to the dictionary
            //as name, value pairs
            coll = new PropertyDictionary();

            // Entries are written through the name indexer in array order, and the fresh
            // dictionary is returned as the edited value.
            foreach (IPropertyDictionaryEntry dl in value) {
                coll[dl.Name] = dl.Value;
            }

            return coll;
        }
    }

    /// <summary>
    /// Plain name/value row shown in the editor's grid; its Value opens the drop-down
    /// MultilineStringEditor.
    /// </summary>
    class PropertyDictionaryEntry : IPropertyDictionaryEntry {
        //holds the two properties of a PropertyDictionaryEntry. One for the name, and one for the value
        protected string name;
        protected string value;

        public PropertyDictionaryEntry(string name, string value) {
            this.name = name;
            this.value = value;
        }

        [GlobalDisplayName("NAME_PROPERTY")]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        [GlobalDisplayName("VALUE_PROPERTY")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public virtual string Value {
            get { return value; }
            set { this.value = value; }
        }
    }

    /// <summary>
    /// Uses the same storage as the base; the override exists only to attach MultiLineModalEditor
    /// to Value.
    /// </summary>
    class PropertyDictionaryEntryModal : PropertyDictionaryEntry {
        public PropertyDictionaryEntryModal(string name, string value) : base(name, value) {
            //nothing to do else
        }

        [GlobalDisplayName("VALUE_PROPERTY")]
        [Editor(typeof(MultiLineModalEditor), typeof(UITypeEditor))]
        public override string Value {
            get { return value; }
            set { this.value = value; }
        }
    }

    class PropertyDictionaryEntryFactory {

        /// <summary>
        /// Multithreaded-UI clients get the modal variant and others get the base entry; both
        /// factory methods apply this same check.
        /// </summary>
        public static Type GetPropertyDictionaryEntryType() {
            if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI()) {
                return typeof(PropertyDictionaryEntryModal);
            }
            return typeof(PropertyDictionaryEntry);
        }

        public static IPropertyDictionaryEntry CreatePropertyDictinaryEntry(string name, string value) {
            if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI()) {
                return new PropertyDictionaryEntryModal(name, value);
            }
            return new PropertyDictionaryEntry(name, value);
        }

    }

    /// <summary>
    /// Edits a string in a modal multiline dialog; the Modal edit style makes the grid show a
    /// button that opens it.
    /// </summary>
    class MultiLineModalEditor : UITypeEditor {

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Without a provider or an editor service, the value is returned unchanged. Only when the
        /// dialog closes with OK does its text replace the value, and a null text keeps the old
        /// value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (provider != null) {
                var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (edSvc != null) {
                    MultiLineTextInputDialog inputDialog = new MultiLineTextInputDialog();

                    string currentValue = value as string;

                    // A non-string value starts the dialog empty.
                    inputDialog.TextValue = currentValue != null ? currentValue : string.Empty;

                    // Blocks until the dialog closes; its result decides whether the text is
                    // taken.
                    DialogResult result = edSvc.ShowDialog(inputDialog);

                    value = result == DialogResult.OK && inputDialog.TextValue != null ? inputDialog.TextValue : value;
                }
            }
            return value;
        }
    }

}
