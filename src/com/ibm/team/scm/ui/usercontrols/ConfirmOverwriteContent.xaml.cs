/*
 * Code-behind for a content control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
    public partial class ConfirmOverwriteContent : UserControl
    {
        public ConfirmOverwriteContent()
        {
            InitializeComponent();
        }
    }
}
