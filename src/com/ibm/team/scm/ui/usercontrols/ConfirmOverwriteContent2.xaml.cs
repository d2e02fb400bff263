/*
 * A content panel with select-all and deselect-all buttons that only forward their clicks as the
 * OnSelectAll and OnDeSelectAll events, leaving the actual selection to whoever subscribes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ConfirmOverwriteContent2.xaml
    /// </summary>
    public partial class ConfirmOverwriteContent2 : System.Windows.Controls.UserControl
    {
        public ConfirmOverwriteContent2()
        {
            this.InitializeComponent();
        }

        private void OnClickDeselectAllButton(object sender, RoutedEventArgs e)
        {
            // Null when nothing has subscribed, in which case the click is ignored.
            if(OnDeSelectAll != null)
            {
                OnDeSelectAll(sender, e);
            }
        }

        private void OnClickSelectAllButton(object sender, RoutedEventArgs e)
        {
            if(OnSelectAll !=null)
            {
                OnSelectAll(sender, e);
            }
        }

        public event EventHandler<EventArgs> OnSelectAll;

        public event EventHandler<EventArgs> OnDeSelectAll;
    }
}
