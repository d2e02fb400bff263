/*
 * Hosts the team dashboard WPF user control as a tool-window pane, with its caption taken from
 * resources and its icon chosen from a bitmap resource. The control is created once in the
 * constructor, set as the pane content, and handed out by GetTeamDashboardView.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.tpexttool;
using com.ibm.team.process.ui.teamdashboard.view;
using com.ibm.team.process.ui.teamdashboard.resources;

namespace com.ibm.team.process.ui.teamdashboard
{
    /// <summary>
    /// The GUID constant identifies this tool-window type.
    /// </summary>
    [Guid(TeamDashboardConstants.TOOLWINDOW_GUID_STRING)]
    public class TeamDashboardToolWindow : WpfToolWindowPane
    {
        private ElementHost host;
        private TeamDashboardUserControl control;

        public TeamDashboardToolWindow()
            : base(null)
        {
            this.Caption = TeamDashboardResources.ToolWindowTitle;
            this.BitmapResourceID = 301;
            this.BitmapIndex = 6;

            // The control is created here, so GetTeamDashboardView returns it non-null once
            // construction finishes.
            control = new TeamDashboardUserControl();
            Content = control;
        }

        public TeamDashboardUserControl GetTeamDashboardView()
        {
            if (control != null)
                return this.control;
            return null;
        }
    }
}
