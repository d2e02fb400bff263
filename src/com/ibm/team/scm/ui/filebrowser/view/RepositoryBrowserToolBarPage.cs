/*
 * Provides the file browser's toolbar with help, refresh and a pin toggle. Refresh calls back into
 * the owning RepositoryBrowserView. The pin state lives here in isPinned, which the view reads
 * through IsPagePinned to report its own IsPinned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.filebrowser.resources;

namespace com.ibm.team.scm.ui.filebrowser.view
{
    public partial class RepositoryBrowserToolBarPage : UserControl
    {
        private readonly RepositoryBrowserView rfbView;
        private Boolean isPinned = false;
        public RepositoryBrowserToolBarPage(RepositoryBrowserView rfbView)
        {
            this.rfbView = rfbView;
            // The tooltips are set after InitializeComponent because the named buttons exist only
            // once the XAML has loaded.
            this.InitializeComponent();
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            refreshButton.ToolTip = RepositoryBrowserResources.Refresh;
            PinInputButton.ToolTip = RepositoryBrowserResources.Tooltip_PinRepositoryBrowserView;
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.MAIN_PAGE);
        }

        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            rfbView.RefreshView();
        }

        public Boolean IsPagePinned()
        {
            return isPinned;
        }

        private void PinInputButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit true pins; false or null unpins,
            // and the tooltip switches to describe the opposite action.
            if (PinInputButton.IsChecked == true)
            {
                isPinned = true;
                PinInputButton.ToolTip = RepositoryBrowserResources.Tooltip_UnPinRepositoryBrowserView;
            }
            else
            {
                isPinned = false;
                PinInputButton.ToolTip = RepositoryBrowserResources.Tooltip_PinRepositoryBrowserView;
            }
        }
    }
}
