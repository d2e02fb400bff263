/*
 * A run button hosted in the query editor; each click calls the controller's RunQuery.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// Interaction logic for QueryItemEditorRunButtonControl.xaml
    /// </summary>
    public partial class QueryItemEditorRunButtonControl : UserControl
    {
        readonly QueryItemEditViewController queryEditorController;

        public QueryItemEditorRunButtonControl(QueryItemEditViewController controller)
        {
            this.InitializeComponent();
            this.queryEditorController = controller;
        }

        private void OnRunbuttonclick(object sender, RoutedEventArgs e)
        {
            // The controller is set once in the constructor and never replaced.
            queryEditorController.RunQuery();
        }
    }
}
