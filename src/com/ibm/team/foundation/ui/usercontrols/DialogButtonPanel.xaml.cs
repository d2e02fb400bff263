/*
 * Provides the OK and Cancel buttons of a dialog and forwards their clicks to a replaceable
 * IDialogAction. Both buttons use the panel itself as DataContext, so the enable flags and labels
 * can be bound from the markup, and each setter announces its change through PropertyChanged. The
 * constructor installs a default handler; callers swap it with SetActionHandler, and every later
 * click goes to whichever handler is current at that moment.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DialogButtonPanel.xaml
    /// </summary>
    public partial class DialogButtonPanel : UserControl, INotifyPropertyChanged
    {
		IDialogAction dialogActionHandler;
        bool enableActionButton;
        bool enableCancelButton;
        string performActionLabel;
        string cancelActionLabel;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one listener is attached; every property
        /// setter routes through here with its own name.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public bool EnableActionButton
        {
            get { return this.enableActionButton; }
            // Notifies on every assignment, even when the new value equals the old one.
            set { this.enableActionButton = value; this.Notify("EnableActionButton"); }
        }

        public bool EnableCancelButton
        {
            get { return this.enableCancelButton; }
            set { this.enableCancelButton = value; this.Notify("EnableCancelButton"); }
        }

        [Localizability(LocalizationCategory.Button)]
        public string PerformActionLabel
        {
            get { return this.performActionLabel; }
            set { this.performActionLabel = value; this.Notify("PerformActionLabel"); }
        }

        [Localizability(LocalizationCategory.Button)]
        public string CancelActionLabel
        {
            get { return this.cancelActionLabel; }
            set { this.cancelActionLabel = value; this.Notify("CancelActionLabel"); }
        }

        public DialogButtonPanel()
        {
            InitializeComponent();

            // Each button's bindings resolve against this panel's properties rather than a
            // DataContext inherited from the host.
            _Button_OK.DataContext = this;
            _Button_Cancel.DataContext = this;
			this.dialogActionHandler = new NoOpPerformActionHandler();
        }

		public void SetActionHandler(IDialogAction handler)
		{
			this.dialogActionHandler = handler;
		}

        private void OnClickOKButton(object sender, RoutedEventArgs e)
        {
			this.dialogActionHandler.PerformAction();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
			this.dialogActionHandler.CancelAction();
        }
    }
}
