using System.Windows;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Base of the windows that close themselves (no DialogButtonPanel): a window without a
    /// taskbar entry on the system control background, owned by the window of the parent given.
    /// </summary>
    public class RTCWindow : Window
    {
        public RTCWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetResourceReference(BackgroundProperty, SystemColors.ControlBrushKey);
            SnapsToDevicePixels = true;
        }

        public RTCWindow(DependencyObject parent) : this()
        {
            WPFUtil.ParentToWin32Window(parent, this);
        }
    }
}
