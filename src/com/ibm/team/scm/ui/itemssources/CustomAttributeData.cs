/*
 * Holds one editable name/value custom attribute, built from two strings or from a
 * ScmCustomAttributeFilter's name and string value, and raises PropertyChanged so bound views
 * refresh. Setting Value also announces ValueForTable, because that read-only form is computed
 * from the same field.
 */
using System;
using com.ibm.team.scm.rich.rest.dto;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.itemssources {
    public class CustomAttributeData : INotifyPropertyChanged {
        private string name;
        private string value;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CustomAttributeData(string name, string value) {
            Name = name;
            Value = value;
        }

        public CustomAttributeData(ScmCustomAttributeFilter filter) {
            Name = filter.Name;
            Value = filter.StringValue;
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value {
            get {
                return value;
            }
            set {
                this.value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueForTable");
            }
        }

        public string ValueForTable {
            get {
                string tbValue = value;
                // Windows line breaks are replaced before bare ones so each break becomes one
                // space: "a\r\nb\nc" gives "a b c", whereas doing "\n" first would leave "a\r b".
                // A lone "\r" is kept, and null or empty is returned as is.
                if (!String.IsNullOrEmpty(tbValue)) {
                    tbValue = tbValue.Replace("\r\n", " ");
                    tbValue = tbValue.Replace("\n", " ");
                }
                return tbValue;
            }
        }
    }
}
