/*
 * Code-behind for a help section user control whose constructor only loads its XAML layout and
 * holds no logic of its own.
 */
namespace com.ibm.team.foundation.ui.help
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SimpleContextHelpSectionTemplate.xaml
    /// </summary>
    public partial class SimpleContextHelpSectionTemplate : UserControl
    {
        public SimpleContextHelpSectionTemplate()
        {
            InitializeComponent();
        }
    }
}
