/*
 * Defines one callback that asks for network (proxy) credentials for a repository.
 */
namespace com.ibm.team.repository.common
{
    public interface IProxyAuthenticationHandler
    {
        bool ChallengeNetworkUser(ITeamRepository repository);
    }
}
