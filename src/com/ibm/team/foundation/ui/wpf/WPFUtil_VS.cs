/*
 * Helpers that show WPF dialogs modally inside the Visual Studio shell and find the tool window
 * pane hosting a WPF element.
 */
namespace com.ibm.team.foundation.ui.wpf
{
    using System.Windows;
    using Microsoft.VisualStudio.Shell;
    using System.Windows.Interop;
    using Microsoft.VisualStudio.Shell.Interop;
    using com.ibm.team.RTC.NET.diagnostic;
    using System.Windows.Controls;

    public static class WPFUtil_VS
    {
        private static void EnableModeless( int fEnable )
        {
            IVsUIShell shell =
                (IVsUIShell)Package.GetGlobalService( typeof( IVsUIShell ) );
            if ( shell != null )
            {
                shell.EnableModeless( fEnable );
            }
        }

        public static bool? EnableModelessAndShowDialog( System.Windows.Window window )
        {           
            try
            {                
                // Modeless IDE windows stay disabled while the dialog is open, and the finally
                // block re-enables them even if ShowDialog throws.
                EnableModeless( 0 );
                return window.ShowDialog(  );
            }
            finally
            {
                EnableModeless( 1 );
            }
        }

        public static ToolWindowPane GetParentToolWindowPane( DependencyObject elem )
        {
            // Walks up logical parents until it finds an IEmbeddedWPFControl. A
            // non-FrameworkElement or a null parent ends the walk and yields null.
            while( elem is FrameworkElement && !( elem is IEmbeddedWPFControl ) )
            {
                elem = ( (FrameworkElement)elem ).Parent;
            }
            if( elem is IEmbeddedWPFControl )
            {
                return ( (IEmbeddedWPFControl)elem ).ParentToolWindowPane;
            }           
            return null;            
        }
    }
}
