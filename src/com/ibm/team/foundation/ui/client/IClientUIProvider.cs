using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// What the hosting application provides to the UI: status viewers for operations, the owner
    /// of dialogs and the way windows are shown (the IDE disables its own windows while a dialog
    /// is modal).
    /// </summary>
    public interface IClientUIProvider
    {
        IProgressViewer GetStatusViewer(Dispatcher parent, string title);

        IProgressViewer GetStatusViewer(DependencyObject parent, string title);

        IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, TextBlock statusMessageBar);

        IntPtr GetDialogOwnerHwnd();

        void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle);

        void ParentToWin32Window(DependencyObject parent, Window target);

        bool? ShowModalDialog(Window window);

        void ShowWindow(Window window);

        bool? ShowModalDialogOverridableByChildren(Window window);

        bool? ShowProgressModalDialogOverridableByChildren(Window window);

        bool SupportsMultiThreadedUI();

        bool EnableShareFile { get; }

        bool OpenGraphicalBaselineInternally { get; }
    }
}
