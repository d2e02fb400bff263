/*
 * Hosts one SandboxExplorerControl as the content of a Visual Studio tool window pane, created in
 * the constructor and linked back to the pane. GetSandboxExplorerUserControl sets the sandbox to
 * show and then returns that same control, and the control's setter may start an explore.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.util;
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    [Guid("D11CB1DC-48F0-4aa9-9069-F77959F5B9D1")]
    public class SandboxExplorerToolWindow : WpfToolWindowPane
    {
        public string Sandbox { get; set; }

        private SandboxExplorerControl m_control = null;
        private ElementHost m_host = null;

        public SandboxExplorerToolWindow()
            : base(null)
        {
            this.Caption = SandboxExplorerResources.SandboxExplorerToolWindow;

            this.BitmapResourceID = 500;    
            this.BitmapIndex = 10;  

            m_control = new SandboxExplorerControl();
            m_control.ParentToolWindowPane = this;
            base.Content = m_control;
        }

        public SandboxExplorerControl GetSandboxExplorerUserControl(SandboxWorkingCopy sandbox)
        {
            if (m_control == null)
            {
                return null;
            }

            // Assigning a sandbox with the same display name starts no new explore, because the
            // control reloads only when the name changes.
            m_control.Sandbox = sandbox;
            return m_control;
        }
    }
}
