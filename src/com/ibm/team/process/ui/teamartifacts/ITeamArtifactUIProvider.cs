namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// Lets other packages show the Team Artifacts tool window; the package offers it as the
    /// STeamArtifactUIProvider service.
    /// </summary>
    public interface ITeamArtifactUIProvider
    {
        void ShowTeamArtifactsToolWindow();
    }
}
