/*
 * Hosts a tabbed port editor as a Visual Studio tool window's content and detaches the editor's
 * events when the window is disposed.
 */
using System;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The shell identifies this tool window type by this GUID.
    /// </summary>
    [Guid("ECC3B928-C18D-4579-A14C-CE4459D76559")]
    public class PortEditorToolWindow : WpfToolWindowPane
    {
        
        public PortEditorToolWindow() 
            : base(null)
        {
            this.Caption = FilesystemUIResources.PortEditorToolWindowDefaultTitle;
            this.Content = new TabbedPortEditor();
        }

        /// <summary>
        /// Set to true only by Dispose, so holders of the pane can check whether it has been torn
        /// down.
        /// </summary>
        public bool IsToolWindowDisposed
        {
            get;
            set;
        }

        private void UpdateCaption(object sender, PortCaptionEventArgs args)
        {
            this.Caption = args.Caption;
        }

        public TabbedPortEditor GetPortEditorControl()
        {
            if (this.Content != null)
            {
                // Yields null if Content is anything other than a TabbedPortEditor.
                return this.Content as TabbedPortEditor;
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // Set first, so the flag already reads true during the editor's unsubscription and
            // base disposal.
            this.IsToolWindowDisposed = true;

            TabbedPortEditor portEditor = GetPortEditorControl();

            if (portEditor != null)
            {
                // Runs before base disposal, while the pane and its content are still intact.
                portEditor.UnsubscribeEvents();
            }

            base.Dispose(disposing);
        }

    }
}
