using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// A text box for WPF content hosted in a Win32 dialog (an options page): while it has the
    /// focus it asks the dialog for all keys, so typed characters and arrow keys reach it instead of the
    /// dialog's navigation.
    /// </summary>
    public class HostedTextBox : TextBox
    {
        private const int WM_GETDLGCODE = 0x0087;
        private const int DLGC_WANTARROWS = 0x0001;
        private const int DLGC_WANTALLKEYS = 0x0004;
        private const int DLGC_WANTCHARS = 0x0080;

        private HwndSource hookedSource;

        public HostedTextBox()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null && source != hookedSource)
            {
                source.AddHook(WndProc);
                hookedSource = source;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (hookedSource != null)
            {
                hookedSource.RemoveHook(WndProc);
                hookedSource = null;
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETDLGCODE && IsKeyboardFocusWithin)
            {
                handled = true;
                return new IntPtr(DLGC_WANTARROWS | DLGC_WANTALLKEYS | DLGC_WANTCHARS);
            }
            return IntPtr.Zero;
        }
    }
}
