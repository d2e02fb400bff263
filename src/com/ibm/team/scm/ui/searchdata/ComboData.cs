/*
 * Base for the combo-box item classes in this namespace; it holds an icon path and raises
 * PropertyChanged when that path is set.
 */
using System.ComponentModel;

using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.scm.ui.searchdata {
    public class ComboData : INotifyPropertyChanged {

        private string icon;

        /// <summary>
        /// Declared protected so subclasses can raise it through OnPropertyChanged, while outside
        /// code subscribes only through the explicit INotifyPropertyChanged implementation below.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Icon {
            get { return icon; }
            // Raises the Icon notification on every set, even when the value is unchanged.
            set {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string DisplayName {
            // The subclasses here declare their own DisplayName, which hides this one instead of
            // overriding it. Code holding a ComboData reference therefore gets the ToString text.
            get { return ToString(); }
        }
    }
}
