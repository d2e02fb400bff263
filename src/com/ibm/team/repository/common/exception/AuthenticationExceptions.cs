/*
 * Defines four connection exceptions for login and proxy credential failures, all built on
 * RepositoryConnectionException with no inner exception. Each type has one constructor that
 * formats a resource message from the repository and one that takes a ready message. The proxy
 * types put the proxy host in the message when the connection has a proxy enabled. Otherwise they
 * use the repository URI.
 */
using System;
using com.ibm.team.repository.common.resources;

namespace com.ibm.team.repository.common.exception
{
    [System.Serializable]
    public class AuthenticationFailedException:RepositoryConnectionException
    { 
        /// <summary>
        /// Reads repository.ConnectionInfo before the base constructor runs, so a null repository
        /// or null connection info throws NullReferenceException instead of building this
        /// exception.
        /// </summary>
        public AuthenticationFailedException(ITeamRepository repository) : this(String.Format(RepositoryCommonResources.AuthenticationFailed, repository.ConnectionInfo.RepositoryURI), repository){}
      
        /// <summary>
        /// The inner exception is always null, so callers cannot chain an underlying cause through
        /// these types.
        /// </summary>
        public AuthenticationFailedException(String message, ITeamRepository repository):base(message, repository, null){}
    }

    [System.Serializable]
    public class AuthenticationRequiredException : RepositoryConnectionException
    {
        /// <summary>
        /// Uses the AuthenticationRequired text with the repository URI in place of {0}.
        /// </summary>
        public AuthenticationRequiredException(ITeamRepository repository) : this(String.Format(RepositoryCommonResources.AuthenticationRequired, repository.ConnectionInfo.RepositoryURI), repository) { }

        public AuthenticationRequiredException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }

    [System.Serializable]
    public class ProxyAuthenticationFailedException : RepositoryConnectionException
    {
        /// <summary>
        /// The message names the proxy host when a proxy is enabled, otherwise the repository URI.
        /// </summary>
        public ProxyAuthenticationFailedException(ITeamRepository repository)
            : this(String.Format(RepositoryCommonResources.AuthenticationFailed, repository.ConnectionInfo.IsProxyEnabled ? repository.ConnectionInfo.ProxyHost : repository.ConnectionInfo.RepositoryURI), repository) { }

        public ProxyAuthenticationFailedException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }

    [System.Serializable]
    public class ProxyAuthenticationRequiredException : RepositoryConnectionException
    {
        /// <summary>
        /// Picks the proxy host or the repository URI in the same way as
        /// ProxyAuthenticationFailedException, but uses the AuthenticationRequired text.
        /// </summary>
        public ProxyAuthenticationRequiredException(ITeamRepository repository)
            : this(String.Format(RepositoryCommonResources.AuthenticationRequired, repository.ConnectionInfo.IsProxyEnabled ? repository.ConnectionInfo.ProxyHost : repository.ConnectionInfo.RepositoryURI), repository) { }

        public ProxyAuthenticationRequiredException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }
}
