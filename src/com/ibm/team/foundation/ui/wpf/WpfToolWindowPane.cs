namespace com.ibm.team.foundation.ui.wpf
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Microsoft.VisualStudio.Shell;
	using System.ComponentModel.Design;
	using System.Windows.Interop;
	using System.Windows.Controls;
	using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Forms;
	
	/// <summary>
	/// Base class for a WPF tool window.
	/// 
	/// </summary>
	[ComVisible(true)]
	public abstract class WpfToolWindowPane : ToolWindowPane
	{
    
		/// <summary>
		/// Constructor calls baseclass constructor.
		/// </summary>
		protected WpfToolWindowPane(System.IServiceProvider provider) : base(provider)
		{
		}

        /// <summary>
        /// Win32 message number sent for Shift+F10 or the context-menu key.
        /// </summary>
        private const uint WM_CONTEXTMENU = 0x007B;  // Message number for WM_CONTEXTMENU

        /// <summary>
        /// Needed to handle shift + F10 in child HwmdSourceControls
        /// </summary>
        protected override bool PreProcessMessage(ref Message m)
        {
            // Returning true marks the message as handled, so base pre-processing never sees it.
            if (m.Msg == WM_CONTEXTMENU)
            {
                return true;
            }
            return base.PreProcessMessage(ref m);
        }
	}
}
