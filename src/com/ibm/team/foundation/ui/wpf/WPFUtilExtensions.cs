using System.Windows;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// WPFUtil's modal-dialog helpers in the call form several parts use
    /// (<code>dialog.ShowModalDialog()</code>, <code>parent.ParentToWin32Window(window)</code>).
    /// </summary>
    public static class WPFUtilExtensions
    {
        public static bool? ShowModalDialog(this Window window)
        {
            return WPFUtil.ShowModalDialog(window);
        }

        public static void ParentToWin32Window(this DependencyObject parent, Window target)
        {
            WPFUtil.ParentToWin32Window(parent, target);
        }
    }
}
