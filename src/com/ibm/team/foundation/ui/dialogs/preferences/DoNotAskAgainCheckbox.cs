using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.ui.dialogs.preferences
{
    /// <summary>
    /// The "do not ask again" check box of a prompt, remembered in a preferences file: the
    /// preference of the store's type holds under its key "True" once the box was ticked.
    /// DoNotShowAgain tells whether to skip the prompt; CreateDialogContent gives the box for the
    /// prompt, and ticking or clearing it is saved at once. Without a file and key given, the
    /// store name is the key and the file is the dialog store.
    /// </summary>
    public class DoNotAskAgainCheckbox
    {
        private const string DIALOG_STORE_FILE = "dialogstore.prefs";

        private readonly string storeName;
        private readonly string label;
        private readonly string preferencesFileName;
        private readonly string key;
        private readonly string initialValue;

        public DoNotAskAgainCheckbox(string storeName, string label)
            : this(storeName, label, DIALOG_STORE_FILE, storeName, string.Empty)
        {
        }

        public DoNotAskAgainCheckbox(string storeName, string label, string preferencesFileName, string key, string initialValue)
        {
            this.storeName = storeName;
            this.label = label;
            this.preferencesFileName = preferencesFileName;
            this.key = key;
            this.initialValue = initialValue;
        }

        public bool DoNotShowAgain()
        {
            UserPreferences preferences = UserPreferences.GetCurrentPreferences(preferencesFileName);
            UserPreference preference = UserPreferences.GetPreference(preferences, storeName, key, initialValue);
            bool doNotShow;
            return bool.TryParse(preference.Get(key), out doNotShow) && doNotShow;
        }

        public UIElement CreateDialogContent()
        {
            CheckBox checkBox = new CheckBox { Content = label, IsChecked = DoNotShowAgain(), Margin = new Thickness(0, 8, 0, 0) };
            checkBox.Checked += delegate { Save(true); };
            checkBox.Unchecked += delegate { Save(false); };
            return checkBox;
        }

        private void Save(bool doNotShow)
        {
            UserPreferences preferences = UserPreferences.GetCurrentPreferences(preferencesFileName);
            UserPreferences.SetPreference(preferences, storeName, key, doNotShow.ToString());
        }
    }
}
