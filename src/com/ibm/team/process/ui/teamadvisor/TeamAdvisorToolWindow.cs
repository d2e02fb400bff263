/*
 * Hosts the team advisor view in a tool window pane. The constructor sets the caption and icon,
 * creates one TeamAdvisorUserControl and makes it the pane content. GetTeamAdvisorView hands out
 * that same instance, so callers can refresh or clear the view the pane displays.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamadvisor.resources;
using com.ibm.team.process.ui.teamadvisor.view;

namespace com.ibm.team.process.ui.teamadvisor
{
    [Guid("978833FE-7087-49CB-90D1-0FD5E0809A70")]
    public class TeamAdvisorToolWindow : WpfToolWindowPane
    {
        private ElementHost host;

        private TeamAdvisorUserControl control;

        public TeamAdvisorToolWindow() : base(null)
        {

            Caption = TeamAdvisorResources.ToolWindowTitle;

            // These two properties pick the pane's icon as an entry within a bitmap resource
            // strip, by resource id and by index in that strip.
            BitmapResourceID = 301;
            BitmapIndex = 7;
           
            control = new TeamAdvisorUserControl();

            Content = control;
        }

        /// <summary>
        /// Returns the view hosted in this tool window
        /// </summary>
        /// <returns></returns>
        public TeamAdvisorUserControl GetTeamAdvisorView()
        {
            if (control != null)
            {
                return control;
            }
            return null;
        }
    }
} // namespace
