using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Interaction logic for ExpanderDataTemplateWithFilterButton.xaml
    /// </summary>
    public partial class ExpanderDataTemplateWithFilterButton
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExpanderDataTemplateWithFilterButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event Handler for expanding the menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpanderButton_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Event Handler for collapsing the menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpanderButton_Collapsed(object sender, RoutedEventArgs e)
        {
        }

    }
}
