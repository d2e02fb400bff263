using com.ibm.team.process.ui.teamdashboard.view;
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.process.ui.teamdashboard
{
    /// <summary>
    /// This interface provides a means for a package that understands the team dashboard a 
    /// mechanism to expose its TeamDashboardUserControl
    /// </summary>
    [Guid("46D43E23-0C55-41CD-A6DC-70BF369C8AAE")]
    [ComVisible(true)]
    public interface ITeamDashboardUIProvider
    {
        /// <summary>
        /// Exposed through COM under the fixed Guid, so changing these signatures breaks callers
        /// across the COM boundary.
        /// </summary>
        TeamDashboardToolWindow GetToolWindow();
        TeamDashboardUserControl GetTeamDashboardView();
    }
}
