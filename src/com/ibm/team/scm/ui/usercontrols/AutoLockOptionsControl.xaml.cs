/*
 * Code-behind for an options panel with a notify-before-lock check box and a nested lock-actions
 * control, keeping both in step with their bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for AutoLockOptionsControl.xaml
    /// </summary>
    public partial class AutoLockOptionsControl : UserControl
    {
        public AutoLockOptionsControl()
        {
            InitializeComponent();
        }

        public void InitializeOptions()
        {
			PromptNotifyBeforeLockCheckBox.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateTarget();
            // The nested control gets this control's DataContext before it initializes, so both
            // read the same object.
            _LocksActionControl.DataContext = this.DataContext;
            _LocksActionControl.InitializeOptions();
        }
        public bool UpdateSource()
        {
			// Writes the check box and the nested values back to their source; the method always
			// reports success.
			PromptNotifyBeforeLockCheckBox.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            _LocksActionControl.UpdateSource();
            return true;
        }

        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
			// Defaults: notification on, and the nested control reset.
			PromptNotifyBeforeLockCheckBox.IsChecked = true;
            _LocksActionControl.RestoreDefaults();
        }
    }
}
