/*
 * Provides the search view's toolbar: it wires the rerun button to the shared rerun routed
 * command, shows or hides a last-refreshed label, and tracks whether the user has pinned the view.
 * The rerun button targets this control, so the command routes up from here to the binding that
 * the owning SearchView adds on its grid. The pin state is held only in a private flag, which the
 * pin button's click handler sets and IsPagePinned reads.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.search.Commands;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchToolBarPage.xaml
    /// </summary>
    public partial class SearchToolBarPage : UserControl
    {
        private readonly SearchView searchView;
        private bool isPinned;

        public SearchToolBarPage(SearchView searchView)
        {
            InitializeComponent();
            Resources.MergedDictionaries[0].Source = ClientEnvironment.ThemeManager.GetResourceDictionaryUri();
            this.searchView = searchView;

            //Hovertext
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            PinInputButton.ToolTip = UiUtilsResources.Tooltip_PinSearchView;
            SetCommandBindings();

        }

        private void SetCommandBindings()
        {
            rerunSearch.Command = SearchCommands.RerunSearch;
            // Making this control the target starts the routing here, so CanExecute and Executed
            // reach the ancestor's binding whatever element has keyboard focus.
            rerunSearch.CommandTarget = this;
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.SEARCH);
        }

        /// <summary>
        /// A null message hides the label and clears its text; any other value is placed into the
        /// localized timestamp format and shown.
        /// </summary>
        public void UpdateLastRefreshMessage(string message)
        {
            if (message != null)
            {
                tblock_lastUpdated.Text = string.Format(UiUtilsResources.LastRefreshedTimeStampMessage, message);
                tblock_lastUpdated.Visibility = Visibility.Visible;
            }
            else
            {
                tblock_lastUpdated.Text = null;
                tblock_lastUpdated.Visibility = Visibility.Collapsed;
            }
        }

        public bool IsPagePinned()
        {
            return isPinned;
        }

        private void PinInputButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing it to true treats null the same as
            // unchecked.
            if (true == PinInputButton.IsChecked)
            {
                isPinned = true;
                PinInputButton.ToolTip = UiUtilsResources.Tooltip_UnPinSearchView;
            }
            else
            {
                isPinned = false;
                PinInputButton.ToolTip = UiUtilsResources.Tooltip_PinSearchView;
                
            }
            
        }
    }
}
