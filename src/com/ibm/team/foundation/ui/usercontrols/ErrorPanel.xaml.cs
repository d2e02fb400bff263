/*
 * Shows one error message whose text comes from ErrorText; the text block's DataContext is the
 * panel, and each assignment raises PropertyChanged so a binding on it picks up the new message.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ErrorPanel.xaml
    /// </summary>
    public partial class ErrorPanel : UserControl, INotifyPropertyChanged
    {
        string errorText;

        public ErrorPanel()
        {
            InitializeComponent();
            _Text_Block_Error.DataContext = this;
        }

        [Localizability(LocalizationCategory.Text)]
        public string ErrorText
        {
            get
            {
                return this.errorText;
            }

            // Notifies on every set, including an empty string, which is how TopPanel.ClearError
            // blanks the message.
            set
            {
                this.errorText = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ErrorText"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
