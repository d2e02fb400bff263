using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.client
{
    /// <summary>
    /// Static entry point to the application-wide client and event mediator instances.
    /// </summary>
    public class TeamPlatform
    {
        public TeamPlatform() { }

        /// <summary>Get the single team repository client for this application.
        /// </summary>
        /// <returns>the team repository</returns>
        public static ITeamRepositoryClient GetTeamRepositoryClient()
        {
            // Every call returns the same shared instance.
            return TeamRepositoryClient.DefaultInstance;
        }

        /// <summary>Get the singles team repository event mediator for this application.
        /// </summary>
        /// <returns>the ITeamRepositoryEventMediator</returns>
        public static ITeamRepositoryEventMediator GetTeamRepositoryEventMediator()
        {
            // Listeners added here receive login and logout events for all repositories.
            return TeamRepositoryEventMediator.DefaultInstance;
        }
    }
}
