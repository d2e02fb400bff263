/*
 * Edits one name/value custom attribute bound to the given data object. An empty name means a new
 * attribute: the name box is editable and focused and the add title is used; otherwise the name is
 * fixed and the value box gets focus. While the dialog is open, every property change of the data
 * re-checks OK, which is enabled only for a non-empty name, and the subscription is removed on
 * close.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for CustomAttributeDialog.xaml
    /// </summary>
    public partial class CustomAttributeDialog : Window
    {
        private CustomAttributeData data;

        public CustomAttributeDialog(DependencyObject parent, CustomAttributeData data)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.data = data;
            this.DataContext = data;
            RegisterSubscriptions();
            nameTextBox.IsEnabled = string.IsNullOrEmpty(data.Name);
            if (nameTextBox.IsEnabled)
            {
                nameTextBox.Focus();
                this.Title = SCMUILibraryResources.ADD_CUSTOM_ATTRIBUTE;
            }
            else
            {
                valueTextBox.Focus();
            }
        }
        /// <summary>
        /// Unsubscribing here stops the data object from keeping this closed window alive through
        /// its PropertyChanged handler.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            RemoveSubscriptions();
        }
        private void RegisterSubscriptions()
        {
            data.PropertyChanged += new PropertyChangedEventHandler(CustomAttributeDataChanged);
        }
        private void RemoveSubscriptions()
        {
            data.PropertyChanged -= new PropertyChangedEventHandler(CustomAttributeDataChanged);
        }
        private void CustomAttributeDataChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckEnablement();
        }
        private void CheckEnablement()
        {
            Button_OK.IsEnabled = data.Name != null && data.Name.Length > 0;
        }
        private void OnFinish(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // For a modal window, setting DialogResult also closes it, so no Close call follows.
            DialogResult = false;
        }
    }
}
