using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Base of the modal dialogs: a window without a taskbar entry on the system control
    /// background, sized to its content in the dimensions its markup leaves unset. Subclasses
    /// hand themselves to their DialogButtonPanel (SetActionHandler(this)); PerformAction closes
    /// the dialog with true, CancelAction with false.
    /// </summary>
    public class RTCDialog : Window, IDialogAction
    {
        public RTCDialog()
        {
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetResourceReference(BackgroundProperty, SystemColors.ControlBrushKey);
            SnapsToDevicePixels = true;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (SizeToContent == SizeToContent.Manual)
            {
                bool width = double.IsNaN(Width);
                bool height = double.IsNaN(Height);
                SizeToContent = width && height ? SizeToContent.WidthAndHeight
                    : width ? SizeToContent.Width
                    : height ? SizeToContent.Height
                    : SizeToContent.Manual;
            }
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
