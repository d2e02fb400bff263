/*
 * Window that hosts the standalone history view. It loads its XAML, takes its icon from the image
 * pool when the URI resolves, and cancels closing so the window is only hidden and can be shown
 * again as the same instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>
    /// Interaction logic for TabbedWindow.xaml
    /// </summary>
    public partial class TabbedWindow : Window
    {
        public TabbedWindow()
        {
            InitializeComponent();
            Uri imageURI = ImagePool.GetImageUri("historyview.gif", "EnabledIcons/");
            if (imageURI != null)
            {
                Icon = System.Windows.Media.Imaging.BitmapFrame.Create(imageURI);
            }

        }

        void Window_Closing(Object sender, CancelEventArgs e)
        {
            // keep window open and just hide it
            e.Cancel = true;
            Hide();
        }
        

    }
}
