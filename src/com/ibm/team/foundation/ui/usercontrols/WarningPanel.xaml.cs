/*
 * Shows one warning message whose text comes from WarningText; the text block uses the panel as
 * DataContext, and every set raises PropertyChanged so a binding on it shows the new text.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for WarningPanel.xaml
    /// </summary>
    public partial class WarningPanel : UserControl, INotifyPropertyChanged
    {
        string warningText;

        public WarningPanel()
        {
            InitializeComponent();
            // Binds the text block to this panel rather than to a DataContext inherited from the
            // host.
            _Text_Block_Warning.DataContext = this;
        }

        [Localizability(LocalizationCategory.Label)]
        public string WarningText
        {
            get
            {
                return this.warningText;
            }

            set
            {
                this.warningText = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("WarningText"));
                }
            }
        }         
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
