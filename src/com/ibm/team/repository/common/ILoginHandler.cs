/*
 * Defines the callbacks login code calls for a repository: prompt the user, decide on retries,
 * report errors, and validate credentials, which returns any failure through the out parameter.
 */
using System;

namespace com.ibm.team.repository.common
{
    public interface ILoginHandler
    {
        bool ChallengeUser(ITeamRepository repository);
    
        bool CheckForLoginRetries(ITeamRepository repository);
    
        void OnLoginError(ITeamRepository repository);
    
        bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp);
    }
}
