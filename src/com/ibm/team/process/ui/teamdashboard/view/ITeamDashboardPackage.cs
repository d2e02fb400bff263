namespace com.ibm.team.process.ui.teamdashboard.view
{
    /// <summary>
    /// This interface provides a means for a package that understands the team dashboard a 
    /// mechanism to expose its TeamDashboardUserControl
    /// </summary>
    public interface ITeamDashboardPackage
    {
        /// <summary>
        /// Unlike ITeamDashboardUIProvider, this gives only the view and is not COM visible.
        /// </summary>
        TeamDashboardUserControl GetTeamDashboardView();
    }
}
