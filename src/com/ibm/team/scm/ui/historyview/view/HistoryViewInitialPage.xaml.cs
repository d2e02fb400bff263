/*
 * Hosts the history view's initial page, keeping a reference to the owning view and merging the
 * client theme's resources into the page after its XAML components are created.
 */
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using System.Windows;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    ///     Interaction logic for HistoryViewInitialPage.xaml
    /// </summary>
    public partial class HistoryViewInitialPage : UserControl
    {
        private readonly HistoryView historyView;

        public HistoryViewInitialPage(HistoryView historyView)
        {
            this.historyView = historyView;
            InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
        }
    }
}
