namespace com.ibm.team.process.ui.teamadvisor
{
    /// <summary>
    /// Service type under which the package registers its ITeamAdvisor.
    /// </summary>
    public interface STeamAdvisor
    {
    }
}
