namespace com.ibm.team.process.ui.teamadvisor
{
    /// <summary>
    /// Gives the Team Advisor tool window; the package offers it as the STeamAdvisor service.
    /// </summary>
    public interface ITeamAdvisor
    {
        TeamAdvisorToolWindow GetToolWindow(bool bringToView);
    }
}
