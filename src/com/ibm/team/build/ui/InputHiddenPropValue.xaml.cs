/*
 * Password-box dialog for entering a hidden property value. When a value already exists, the box
 * opens with a fixed mask that is cleared on its first focus, so the mask is not handed back as
 * the new value. SetDirty enables OK once the password changes or the mask is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for InputHiddenPropValue.xaml
    /// </summary>

    public partial class InputHiddenPropValue
    {

        /// <summary>
        /// Ensures the mask is cleared only once; the handler also unsubscribes itself.
        /// </summary>
        private bool firstTimeFocus = true;

        public InputHiddenPropValue(DependencyObject parent, bool startEmpty)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            if (!startEmpty)
            {
                HiddenPropValue.Password = "*****";
                HiddenPropValue.GotFocus += new RoutedEventHandler(HiddenPropValue_GotFocus);

            }
            // Subscribed after the mask is set, so filling in the mask does not count as a change.
            HiddenPropValue.PasswordChanged += new RoutedEventHandler(HiddenPropValue_PasswordChanged);
        }

        void HiddenPropValue_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SetDirty();
        }

        void HiddenPropValue_GotFocus(object sender, RoutedEventArgs e)
        {
            if (firstTimeFocus)
            {
                firstTimeFocus = false;
                HiddenPropValue.Password = "";
                SetDirty();
                HiddenPropValue.GotFocus -= new RoutedEventHandler(HiddenPropValue_GotFocus);
            }
        }
        private void SetDirty()
        {
            okButton.IsEnabled = true;
        }

        public string GetHiddenPropertyValue()
        {
            return HiddenPropValue.Password;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

    }
}
