using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.font;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.foundation.ui.wpf
{
    //a wrapper for WPFApplication.ShowModalDialog This should be used to replace all calls to 
    //ShowModalDialog whenever possible as ShowModalDialog does not call Activate() on the window

    public static class WPFUtil
    {

        /// <summary>
        /// Menu flags and the system command used to grey out the Close item of the window menu.
        /// </summary>
        private const uint MF_BYCOMMAND = 0x00000000;
        private const uint MF_GRAYED = 0x00000001;
        private const uint SC_CLOSE = 0xF060;

        /// <summary>
        /// The Win32 API call SetParent
        /// </summary>
        /// <param name="hWnd">
        /// The handle to the child window that will be reparented.
        /// </param>
        /// <param name="hParent">
        /// The handle to the new parent for the window
        /// </param>
        /// <returns>
        /// The handle to the original parent of the window if SetParent
        /// is successful, NULL if an error occurred.
        /// </returns>
        [DllImport("User32.dll")]
        private static extern System.IntPtr SetParent(System.IntPtr hWnd,
                                                      System.IntPtr hParent);

        /// <summary>
        /// This function retrieves the handle to the ancestor of the
        /// given window
        /// </summary>
        /// <param name="hwnd">Dialog reference</param>
        /// <param name="gaFlags">We just want the GA_ROOT flag</param>
        /// <returns>Return HWND of parent</returns>
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetAncestor(System.IntPtr hwnd, uint gaFlags);


        /// <summary>
        /// The Win32 API GetSystemMenu allows access to the window menu.
        /// </summary>
        /// <param name="hWnd">
        ///  Handle to the window that contains the menu.
        /// </param>
        /// <param name="bRevert">
        /// Revert to default or get copy for modification
        /// </param>
        /// <returns>
        /// Returns the window menu if successful, null otherwise
        /// </returns>
        [DllImport("user32.dll")]
        private static extern System.IntPtr GetSystemMenu(System.IntPtr hWnd, bool bRevert);

        /// <summary>
        /// The Win32 API called EnableMenuItem. This allows the menu item
        /// to be disabled (grayed-out), enabled, or unchanged. 
        /// See WinUser.h for more details.
        /// </summary>
        /// <param name="hMenu">Windows menu containing the menu item</param>
        /// <param name="uIDEnableItem">Identifier for the menu item to be 
        /// changed.</param>
        /// <param name="uEnable">Enable (0x00000000), disable (0x00000001),
        /// gray (0x00000002)</param>
        /// <returns>
        /// True if the item was successfully disabled, false if there was
        /// an error
        /// </returns>
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// Delegates to the current client UI provider. The member is marked obsolete, so the
        /// warning is suppressed around the call.
        /// </summary>
        public static bool? ShowModalDialog(System.Windows.Window window)
        {
#pragma warning disable 618            
            return ClientUIEnvironment.CurrentClientUIProvider.ShowModalDialog(window);
#pragma warning restore 618 
        }

        public static void ShowWindow(System.Windows.Window window)
        {
#pragma warning disable 618            
            ClientUIEnvironment.CurrentClientUIProvider.ShowWindow(window);
#pragma warning restore 618  
        }

        public static bool? ShowModalDialogOverridableByChildren(System.Windows.Window window)
        {
#pragma warning disable 618            
            return ClientUIEnvironment.CurrentClientUIProvider.ShowModalDialogOverridableByChildren(window);
#pragma warning restore 618 
        }

        public static bool? ShowProgressModalDialogOverridableByChildren(System.Windows.Window window)
        {
#pragma warning disable 618            
            return ClientUIEnvironment.CurrentClientUIProvider.ShowProgressModalDialogOverridableByChildren(window);
#pragma warning restore 618 
        }

        /// <summary>
        /// Set a window's parnet by Win32 HWND Parent and a Window Child
        /// The right way is to parent to an HWND, because you want
        /// modality without lona dependency. So the right solution is to pass
        /// in here the HWND of the dialog over which we are displaying the activity center.
        /// </summary>
        /// <param name="parent">HWND of intended parent window</param>
        /// <param name="child">WPF window that needs to specify a parent</param>
        public static void ParentToWin32Window(System.IntPtr parent, Window child)
        {
            // A zero handle means there is no parent, and the child is left unparented.
            if (parent != null && !parent.Equals(IntPtr.Zero))
            {
                WindowInteropHelper mineHelper = new WindowInteropHelper(child);
                // The child's handle is created here if it does not exist yet, since
                // WindowInteropHelper.Handle is zero before the window's source is created.
                SetParent(mineHelper.EnsureHandle(), parent);
            }
        }

        /// <summary>
        ///  Setting the owner to the win32 window instead to keep it on top.
        /// </summary>
        /// <param name="parent">HWND of intended parent window</param>
        /// <param name="child">WPF window that needs to specify an owner</param>
        public static void SetOwnerToWin32Window(System.IntPtr parent, Window child)
        {
            // A zero handle leaves the owner unset.
            if (parent != null && !parent.Equals(IntPtr.Zero))
            {
                WindowInteropHelper mineHelper = new WindowInteropHelper(child);
                // An owner keeps the child above the native window and minimized with it, without
                // making it a child window.
                mineHelper.Owner = parent;
            }
        }

        /// <summary>
        /// A new API for 2.0 which was not present in 1.0.
        /// </summary>
        /// <param name="parent">A client needing a dialog can pass
        /// in a parent. Currently this is used to get the right 
        /// ActivityContainer. We needed this in order to get 
        /// the activity center toolbar displayed in the 
        /// right place. </param>
        /// <param name="target">The target window</param>
#pragma warning disable 618
        public static void ParentToWin32Window(DependencyObject parent, Window target)
#pragma warning restore 618
        {
            // The finally block makes centering happen even if the provider throws while
            // parenting.
            try
            {
#pragma warning disable 618                
                ClientUIEnvironment.CurrentClientUIProvider.ParentToWin32Window(parent, target);
#pragma warning restore 618 
            }
            finally
            {
                CenterInParent(target);
            }
        }

        public static void ParentToWin32Window(Window target)
        {
            // A null parent is passed so the provider picks its default parent.
            ParentToWin32Window(null, target);
        }

        private static void CenterInParent(Window w)
        {
            // This applies only while the window has not yet been shown. It centers on the screen,
            // not over the parent.
            w.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        private static System.IntPtr GetDialogOwnerHwnd()
        {
            return ClientUIEnvironment.CurrentClientUIProvider.GetDialogOwnerHwnd();
        }

        public static void DisableWindowCloseBox(Window window)
        {
            // PresentationSource is null until the window has an HWND. Before the window is shown,
            // nothing happens.
            HwndSource hwndSource = PresentationSource.FromVisual(window) as HwndSource;
            if (hwndSource != null)
            {
                // False returns the live window menu rather than resetting it, so greying the item
                // affects this window's Close command.
                IntPtr hMenu = GetSystemMenu(hwndSource.Handle, false);
                if (hMenu != IntPtr.Zero)
                    EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
            }
        }
        public static void ApplyEnvironmentFont(Control control)
        {
            // Without an environment dialog font, the control keeps its WPF defaults.
            System.Drawing.Font font = EnvironmentFontService.GetDialogFont();
            if (font != null)
            {
                control.FontFamily = new FontFamily(font.Name);
                // The Forms font size is assigned directly as WPF device-independent units, with
                // no point-to-pixel conversion.
                control.FontSize = font.Size;
                control.FontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
                control.FontWeight = font.Bold ? FontWeights.Bold : FontWeights.Normal;
            }
        }
    }
}
