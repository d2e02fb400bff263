/*
 * Shows the placeholder page that the search view displays when there are no results, holding a
 * single message line. Building it resets the owning view's label to the plain caption before the
 * XAML loads, then shows the default no-results text. LoadResults ignores its input and only
 * resets the label and clears the refresh timestamp.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchViewInitialPage.xaml
    /// </summary>
    public partial class SearchViewInitialPage : SearchResultUserControl
    {
        private readonly SearchView searchView;

        public SearchViewInitialPage(SearchView searchView)
        {
            this.searchView = searchView;
            searchView.SetLabelContent(string.Empty);
            InitializeComponent();
            Resources.MergedDictionaries[0].Source = ClientEnvironment.ThemeManager.GetResourceDictionaryUri();
            SetMessage();
            
        }

        public void SetMessage()
        {
            SetMessage(UiUtilsResources.NoSearchElements);
        }

        public void SetMessage(string message)
        {
            // Clearing first keeps a single message; without it, each call would append another
            // run.
            searchViewMessage.Inlines.Clear();
            Run run = new Run(message);
            searchViewMessage.Inlines.Add(run);
        }

        public void LoadResults(ISearchInput input)
        {
            
            searchView.SetLabelContent(string.Empty);
            searchView.ClearRefreshTimeStamp();
        }

        public override void Dispose()
        {
            
        }
    }
}
