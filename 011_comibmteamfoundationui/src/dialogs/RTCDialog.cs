using System.Windows;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Base of the modal dialogs: a window without a taskbar entry, sized to its content, on the
    /// system control background. Subclasses hand themselves to their DialogButtonPanel
    /// (SetActionHandler(this)); PerformAction closes the dialog with true, CancelAction with false.
    /// </summary>
    public class RTCDialog : Window, IDialogAction
    {
        public RTCDialog()
        {
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetResourceReference(BackgroundProperty, SystemColors.ControlBrushKey);
            SnapsToDevicePixels = true;
        }

        public virtual void PerformAction()
        {
            DialogResult = true;
        }

        public virtual void CancelAction()
        {
            DialogResult = false;
        }
    }
}
