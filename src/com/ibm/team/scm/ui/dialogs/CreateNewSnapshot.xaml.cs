/*
 * Code-behind for a plain window that only loads the layout defined in its markup.
 */
using System.CodeDom.Compiler;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for CreateNewSnapshot.xaml
    /// </summary>
    public partial class CreateNewSnapshot : Window
    {
        public CreateNewSnapshot()
        {
            InitializeComponent();
        }
    }
}
