/*
 * Supplies the Visual Studio host's UI services: progress viewers that report on the IDE status
 * bar, owner window handles for dialogs, and modal dialogs that suspend the IDE's modeless windows
 * while open. ParentToWin32Window combines GetDialogOwnerHwnd and GetParentHandle to choose an
 * owner. Every modal variant routes through ShowModalDialog.
 */
namespace com.ibm.team.foundation.ui.client
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Shell;
    using com.ibm.team.foundation.ui.resources;

    public class VisualStudioClientUIProvider : IClientUIProvider
    {
        public VisualStudioClientUIProvider()
        {
            // Both flags are read once here from EnvironmentUtil and stay fixed for this instance.
            EnableShareFile = EnvironmentUtil.EnableShareFile;
            OpenGraphicalBaselineInternally = EnvironmentUtil.OpenGraphicalBaselineInternally;
        }

        public IProgressViewer GetStatusViewer( Dispatcher parent, string title )
        {
            return new VsStatusbarProgressViewer( parent, title );
        }

        public IProgressViewer GetStatusViewer( DependencyObject parent, string title )
        {
            return new VsStatusbarProgressViewer( parent, title );
        }

        public IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, TextBlock statusMessageBar)
        {
            // Progress goes to the Visual Studio status bar rather than into statusMessageBar.
            return new VsStatusbarProgressViewer(parent, title);
        }

        public IntPtr GetDialogOwnerHwnd()
        {
            IntPtr owner;
            IVsUIShell shell = (IVsUIShell)Package.GetGlobalService( typeof( IVsUIShell ) );
            if ( shell != null ) 
            {
                shell.GetDialogOwnerHwnd( out owner );
            }
            else
            {
                // Without the shell service there is no owner, so callers get a zero handle.
                owner = System.IntPtr.Zero;
            }
            return owner;
        }

        public void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle)
        {
            ToolWindowPane toolWindow = WPFUtil_VS.GetParentToolWindowPane( parent );
            // When no hosting tool window is found, parentHandle keeps the value the caller passed
            // in.
            if( toolWindow != null && toolWindow.Window != null )
            {
                parentHandle = toolWindow.Window.Handle;
            }
        }

        public void ParentToWin32Window(DependencyObject parent, Window target)
        {
            // Fetched first so it stays the owner when the parent has neither a WPF window nor a
            // hosting tool window.
            IntPtr parentHandle = GetDialogOwnerHwnd();
            if( parent != null )
            {
                Window window = Window.GetWindow( parent );
                if( window != null )
                {
                    // A parent inside a WPF window gives a WPF owner directly, and no Win32 owner
                    // handle is set.
                    target.Owner = window;
                    return;
                }
                // Goes through the current provider, which need not be this instance, to look for
                // the hosting tool window's handle.
                ClientUIEnvironment.CurrentClientUIProvider.GetParentHandle(parent, ref parentHandle );
            }
            WindowInteropHelper helper = new WindowInteropHelper( target );
            helper.Owner = parentHandle;
        }

        public bool? ShowModalDialog( Window window )
        {
            return WPFUtil_VS.EnableModelessAndShowDialog( window );
        }

        public void ShowWindow( Window window )
        {
            window.Show();
        }

        public bool? ShowModalDialogOverridableByChildren(System.Windows.Window window)
        {
            return ShowModalDialog(window);
        }
        
        public bool SupportsMultiThreadedUI()
        {
            return false;
        }

        public bool? ShowProgressModalDialogOverridableByChildren(System.Windows.Window window)
        {
            return ShowModalDialog(window);
        }

        public bool EnableShareFile { get; private set; }

        public bool OpenGraphicalBaselineInternally { get; private set; }


    }
}
