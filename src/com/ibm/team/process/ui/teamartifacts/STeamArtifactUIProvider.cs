namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// Service type under which the package registers its ITeamArtifactUIProvider.
    /// </summary>
    public interface STeamArtifactUIProvider
    {
    }
}
