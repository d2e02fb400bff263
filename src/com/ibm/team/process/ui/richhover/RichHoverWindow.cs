using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.richhover
{
    /// <summary>
    /// Borderless pop-up that shows a link's small preview page next to the mouse; it closes when
    /// it loses focus or when the next hover replaces it.
    /// </summary>
    public class RichHoverWindow : Window
    {
        private readonly WebBrowser browser;

        public RichHoverWindow()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.Manual;
            browser = new WebBrowser();
            Content = browser;
            Deactivated += (sender, e) => CloseHover();
        }

        /// <summary>
        /// Shows the hover's small preview (its title as the window title) at the given screen point.
        /// </summary>
        public void OpenURL(RichHoverData hoverData, Point startUpLoc)
        {
            Title = hoverData.Title;
            Left = startUpLoc.X;
            Top = startUpLoc.Y;
            if (hoverData.SmallSize.Width > 0 && hoverData.SmallSize.Height > 0)
            {
                Width = hoverData.SmallSize.Width;
                Height = hoverData.SmallSize.Height;
            }
            if (!String.IsNullOrEmpty(hoverData.SmallPreview))
            {
                browser.Navigate(new Uri(hoverData.SmallPreview));
            }
            Show();
        }

        public void CloseHover()
        {
            if (IsVisible)
            {
                Close();
            }
        }
    }
}
