/*
 * Publishes repository lifecycle notifications: adding and removing a repository, id changes, each
 * login stage from logging in through phase 1 to logged in, login errors and cancellation, logout
 * before and after, and connection property changes. Every event passes
 * RepositoryOperationEventArgs except ServerRenamed, which passes ServerRenamedEventArgs.
 */
using System;

namespace com.ibm.team.repository.common
{
    
    public interface ITeamRepositoryEventMediator
    {
        event EventHandler<RepositoryOperationEventArgs> RepositoryAdded;
        event EventHandler<RepositoryOperationEventArgs> RepositoryIdChanged;
        event EventHandler<RepositoryOperationEventArgs> RepositoryRemoved;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggingIn;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLogInPhase1;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedIn;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoginError;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoginCanceled;
        event EventHandler<RepositoryOperationEventArgs> RepositoryAboutToLogout;
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedOut;
        event EventHandler<RepositoryOperationEventArgs> RepositoryConnectionPropertiesChanged;
        event EventHandler<ServerRenamedEventArgs> ServerRenamed;
    }
}
