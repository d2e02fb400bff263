/*
 * Code-behind for a XAML resource dictionary; the constructor loads its markup through the
 * generated InitializeComponent.
 */
namespace com.ibm.team.foundation.ui {
    using System.Windows;
    using System.Windows.Controls;


    public partial class CheckboxTreeItemResourceDictionary : ResourceDictionary {

        public CheckboxTreeItemResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
