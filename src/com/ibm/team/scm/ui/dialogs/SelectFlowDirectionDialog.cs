/*
 * A dialog that asks for a flow direction: incoming, outgoing, or both. The constructor turns
 * "both" or "neither" into both, and the radio handlers keep two flags in step with the chosen
 * button. The caller reads the flags through getIncoming and getOutgoing.
 */
using com.ibm.team.foundation.ui.dialogs;
using System.Windows;
using System.Windows.Controls;
namespace com.ibm.team.scm.ui.dialogs
{
    public partial class SelectFlowDirectionDialog :  RTCDialog
    {        
        public SelectFlowDirectionDialog(DependencyObject parent, string title, string description, bool incoming, bool outgoing)
        {
            InitializeComponent();

            foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);
            this.Title = title;
            ChooseDirectionDescription.Text = description;
            ButtonPanel.SetActionHandler(this);        
            
            // Asking for neither direction is treated the same as asking for both, so at least one
            // flag is always true.
            if((incoming && outgoing) || (!incoming && !outgoing))
            {
                this.incoming = true;
                this.outgoing = true;
                RadioButton_Both.IsChecked = true;
            }
            else
            {
                this.incoming = incoming;
                this.outgoing = outgoing;
                RadioButton_Incoming.IsChecked = incoming;
                RadioButton_Outgoing.IsChecked = outgoing;
            }
        }
        /// <summary>
        /// Returns the flags as last set by the constructor or a radio click, including after the
        /// dialog closes.
        /// </summary>
        public bool getIncoming()
        {
            return this.incoming;
        }
        
        public bool getOutgoing()
        {
            return this.outgoing;
        }
                
        private void OnIncomingClicked(object sender, RoutedEventArgs e)
        {
            incoming = true;
            outgoing = false;
        }

        private void OnOutgoingClicked(object sender, RoutedEventArgs e)
        {
            outgoing = true;
            incoming = false;
        }

        private void OnBothClicked(object sender, RoutedEventArgs e)
        {
            incoming = true;
            outgoing = true;
        }

        private bool incoming;

        private bool outgoing;
    }
}
