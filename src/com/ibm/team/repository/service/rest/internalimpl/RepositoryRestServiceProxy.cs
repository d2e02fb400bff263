/*
 * A process-wide singleton that logs repositories in over HTTP, keeps one session per repository
 * and hands out one service interface manager per repository. Sessions live in two dictionaries
 * keyed by the repository object, one for virtual endpoints and one for ordinary repositories, and
 * each dictionary is locked on itself. Login reuses a cached session when the repository has no
 * recorded error and otherwise builds a new one, then posts credentials when initialization asked
 * for authentication. For ordinary repositories it then reads the UUID, caches the session, and
 * reconciles server information and the state id to detect a renamed server. Managers get their
 * cookies through ProvideCookieContainer, which succeeds only once Login has cached a session and
 * the state is logged in or login phase 1.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.transport.http;
using System.Net;
using com.ibm.team.repository.service.resources;
using com.ibm.team.repository.common.exception;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// The only state is the three dictionaries below; every access to them takes a lock on the
    /// dictionary itself.
    /// </summary>
    public class RepositoryRestServiceProxy : IRepositoryRemoteService, SRepositoryRemoteService, IRestTransportService, SRestTransportService, IRepositoryRestServiceProxy
    {
        /// <summary>
        /// Relative URIs passed to the session's send methods, and the form field names used in the
        /// credential post.
        /// </summary>
        private static class RequestData 
        {
            /// <summary>
            /// Requested first when a session is initialized; the AuthRequired flag of its response
            /// decides whether Login sends the credential post.
            /// </summary>
            internal static string INITIALIZE = "secure/service/com.ibm.team.repository.service.internal.webuiInitializer.IWebUIInitializerRestService/initializationData?";
            /// <summary>
            /// Target of the form post that carries the user name and password.
            /// </summary>
            internal static string AUTHENTICATE = "j_security_check?";
            internal static string USER_NAME_PARAM = "j_username";
            internal static string PASSWORD_PARAM = "j_password";
            /// <summary>
            /// Returns the repository UUID as plain text, which Login compares with the stored
            /// RepositoryId.
            /// </summary>
            internal static string GETUUID = "repo/repositoryId";
        }

        /// <summary>
        /// Sessions for repositories that are not virtual endpoints; Login adds one only after the
        /// UUID read has succeeded.
        /// </summary>
        private Dictionary<ITeamRepository, RepositoryHttpSession> repositorySessions;

        /// <summary>
        /// Sessions for virtual-endpoint repositories; Login caches these straight after
        /// authentication, with no UUID or server-information steps.
        /// </summary>
        private Dictionary<ITeamRepository, RepositoryHttpSession> virtualSessions;

        /// <summary>
        /// Holds one manager per repository. Managers are created on demand and nothing here
        /// removes them, not even Logout.
        /// </summary>
        private Dictionary<ITeamRepository, ServiceInterfaceManager> serviceInterfaceManagers;

        private RepositoryRestServiceProxy()
        {
            repositorySessions = new Dictionary<ITeamRepository, RepositoryHttpSession>();
            virtualSessions = new Dictionary<ITeamRepository, RepositoryHttpSession>();
            serviceInterfaceManagers = new Dictionary<ITeamRepository, ServiceInterfaceManager>();
        }

        /// <summary>
        /// Created eagerly during type initialization, so DefaultInstance needs no locking.
        /// </summary>
        private static RepositoryRestServiceProxy instance = new RepositoryRestServiceProxy();
        public static RepositoryRestServiceProxy DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Looks up the session in whichever dictionary matches the repository's VirtualEndpoint
        /// flag. When no session is found, the repository is reset to a clean logged-out state and
        /// AuthenticationRequiredException is thrown, so the caller must log in again.
        /// </summary>
        public RepositoryHttpSession GetCurrentSessionForRepository(ITeamRepository repository)
        {
            RepositoryHttpSession s;
            bool retrieved = false;
            if (repository.VirtualEndpoint)
            {
                lock (virtualSessions)
                {
                    retrieved = virtualSessions.TryGetValue(repository,out s);
                }
            } else {
                lock (repositorySessions)
                {
                    retrieved = repositorySessions.TryGetValue(repository, out s);
                }
            }

            if (retrieved)
            {
                return s;
            }
            else
            {
                // The error fields are cleared before throwing, so the repository shows a plain
                // logged-out state rather than an old error.
                repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_NONE;            
                repository.ErrorMessage = string.Empty;
                repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                throw new AuthenticationRequiredException(repository);
            }
        }

        /// <summary>
        /// Creates the manager for a repository on first request and returns the same instance
        /// after that. The whole check-and-add runs under the lock, so concurrent callers cannot
        /// create two managers. Each manager receives ProvideCookieContainer, so its requests fail
        /// until Login has cached a session.
        /// </summary>
        public ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository)
        {
            lock (serviceInterfaceManagers)
            {
                if (serviceInterfaceManagers.ContainsKey(repository))
                {
                    return serviceInterfaceManagers[repository];
                }
                else
                {
                    ServiceInterfaceManager serviceInterfaceManager = new ServiceInterfaceManager(repository, ProvideCookieContainer);
                    serviceInterfaceManagers[repository] = serviceInterfaceManager;
                    return serviceInterfaceManager;
                }
            }
        }

        /// <summary>
        /// Supplies the cookie container of the repository's cached session. It throws
        /// AuthenticationRequiredException when the state is neither logged in nor login phase 1,
        /// or when no session is cached. Accepting phase 1 lets a repository that is still logging
        /// in make service calls such as GetServerInformation.
        /// </summary>
        private CookieContainer ProvideCookieContainer(ITeamRepository repository)
        {
            if ((repository.State != TeamRepositoryState.STATE_LOGGED_IN) && (repository.State != TeamRepositoryState.STATE_LOGIN_PHASE_1))
            {
                throw new AuthenticationRequiredException(repository);
            }

            RepositoryHttpSession session;
            if (repository.VirtualEndpoint)
            {
                lock (virtualSessions)
                {
                    virtualSessions.TryGetValue(repository, out session);
                }
            } 
            else
            {
                lock (repositorySessions)
                {
                    repositorySessions.TryGetValue(repository, out session);
                }
            }

            // TryGetValue leaves session null when the key is missing.
            if (session == null)
            {
                throw new AuthenticationRequiredException(repository);
            }

            return session.CC;
        }

        /// <summary>
        /// Authenticates the repository and caches its session, reporting 15 units of progress. The
        /// result is recorded on the repository itself. Most failure paths set State to logged out
        /// and set an ErrorState before throwing. On success State is login phase 1, not logged in.
        /// </summary>
        public void Login(ITeamRepository repository, IProgressMonitor monitor)
        {
            // BeginWork returns the monitor to use from here on. Sub-monitors take 2 units for
            // initialization, 8 for the credential post and 2 for server information, while the
            // UUID read gets the whole monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryServiceResources.LoggingIn, 15);
            try
            {
                RepositoryHttpSession session = null;

                bool sessionRetrieved = false;
                try
                {
                    // Only a repository with no recorded error may reuse its cached session; after
                    // any error a new session is built. A lookup failure that surfaces as
                    // RepositoryConnectionException is swallowed, and a new session is then
                    // initialized.
                    if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_NONE)
                    {
                        session = GetCurrentSessionForRepository(repository);
                        sessionRetrieved = true;
                    }

                }
                catch (RepositoryConnectionException) { }

                ServerResponse serverResponse = null;

                try
                {

                    // A reused session never passes through InitializeJazzSession, so this stays
                    // true and the credential post is sent whenever the auth type matches.
                    bool securityCheckNeeded = true;

                    if (!sessionRetrieved)
                    {
                        session = InitializeJazzSession(repository, out securityCheckNeeded, new SubProgressMonitor(monitor, 2));
                    }
                    //Send the security check, if initialize needed it.

                    if (securityCheckNeeded &&
                        (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.USERNAME_PASSWORD) ||
                        repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.KERBEROS) ||
                        repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED)))
                    {
                        // Posts the user name and password only for the password, Kerberos and
                        // Windows-integrated auth types; every other type skips this step.
                        string relativeUri = RepositoryRestServiceProxy.RequestData.AUTHENTICATE;
                        RequestParameter[] parameters = new RequestParameter[2];
                        parameters[0] = new RequestParameter(RepositoryRestServiceProxy.RequestData.USER_NAME_PARAM, repository.ConnectionInfo.LoginDisplayName);
                        parameters[1] = new RequestParameter(RepositoryRestServiceProxy.RequestData.PASSWORD_PARAM, repository.ConnectionInfo.Password);
                        // The configured value is multiplied by 1000, so a setting of 30 is passed
                        // as 30000.
                        int connectionTimeout = repository.ConnectionInfo.ConnectionTimeout * 1000;
                        // The boolean argument is true unless the connection uses OIDC.
                        // InitializeJazzSession passes its mayBeJavaLogin flag in the same
                        // position.
                        serverResponse = session.SendPostRequest(repository, relativeUri, parameters, connectionTimeout, ResponseFormat.HTML, !repository.ConnectionInfo.IsOidcAuthentication,
                            new SubProgressMonitor(monitor, 8));
                    }
                }
                catch (ProxyAuthenticationRequiredException e)
                {
                    // Each catch records its own ErrorState along with the exception message,
                    // marks the repository logged out and rethrows. Failures inside
                    // InitializeJazzSession also pass through these catches.
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_PROXY_AUTH;            
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    throw e;
                }
                catch (AuthenticationFailedException e)
                {
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    throw e;
                }
                catch (RepositoryConnectionException e)
                {
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_IO;                
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    repository.ErrorMessage = e.Message;
                    throw e;
                } 
                
                // A response that still reports AuthRequired after the credential post fails the
                // login with ERROR_STATE_AUTH.
                if ((serverResponse != null) && serverResponse.AuthRequired)
                {
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    throw new AuthenticationRequiredException(repository);
                }

                // Cache the current session
                if (repository.VirtualEndpoint)
                {
                    // Virtual endpoints stop here. Their session is cached and their state is set
                    // to phase 1, with no UUID check and no server-information refresh.
                    repository.State = TeamRepositoryState.STATE_LOGIN_PHASE_1;
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_NONE;
                    repository.ErrorMessage = string.Empty;
                    lock (virtualSessions)
                    {
                        if (virtualSessions.ContainsKey(repository))
                            virtualSessions[repository] = session;
                        else
                            virtualSessions.Add(repository, session);
                    }
                    return;
                }

                //Mark the repository connected and update it's internal server information.


                bool serverRenamed = false; 
                // State is set to phase 1 before the UUID read and the server-information fetch.
                // Because ProvideCookieContainer accepts phase 1, the manager used by
                // GetServerInformation can get its cookies.
                repository.State = TeamRepositoryState.STATE_LOGIN_PHASE_1;
                repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_NONE;
                repository.ErrorMessage = string.Empty;

                ServerInformation information;
                try
                {
                    serverResponse = session.SendGetRequest(RepositoryRestServiceProxy.RequestData.GETUUID, 0, ResponseFormat.TEXT, !repository.ConnectionInfo.IsOidcAuthentication, monitor);
                    RTCTrace.Msg(TraceLevel.Info, "UUID is " + serverResponse.Payload);
                    String uuid = serverResponse.Payload;
                    // If ErrorState reads INVALID_RENAMED after RepositoryId is assigned, the
                    // rename is remembered in serverRenamed and ErrorState is restored to the
                    // value read just before the assignment. The exception itself is raised later,
                    // after the server information has been applied.
                    if (!String.Equals(repository.RepositoryId, uuid))
                    {
                        TeamRepositoryErrorState prior = repository.ErrorState;
                        repository.RepositoryId = uuid;
                        if (repository.ErrorState == TeamRepositoryErrorState.INVALID_RENAMED)
                        {
                            serverRenamed = true;
                            repository.ErrorState = prior;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure reading the UUID is traced, marks the repository logged out and
                    // is rethrown. This happens before the session is cached below.
                    RTCTrace.Msg(TraceLevel.Error, "Error reading UUID " + e);
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_IO;                
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    throw e;
                }

                // The session must be cached before GetServerInformation runs. That call obtains
                // cookies through ProvideCookieContainer, which throws when no session is cached.
                lock (repositorySessions)
                {
                    if (repositorySessions.ContainsKey(repository))
                        repositorySessions[repository] = session;
                    else
                        repositorySessions.Add(repository, session);
                }

                // A failure to fetch server information is traced but does not fail the login.
                information = null;
                try
                {
                    information = GetServerInformation(repository, new SubProgressMonitor(monitor, 2));
                } catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error getting server information " + e);
                }

                // GetServerInformation catches its own errors and returns a new object, so this
                // block also runs after a failed fetch; that object has none of its fields filled
                // in.
                if (information != null)
                {
                    repository.ServerInfo.BuildId = information.BuildId; //Sets server version
                    repository.ServerInfo.IsDatabaseAvailable = information.IsDatabaseAvailable;
                    repository.ServerInfo.PublicUri = information.PublicUri;
                    repository.ServerInfo.Version = information.Version;
                    // On a first login with no saved state id, the repository adopts the server's
                    // id. When the server gives none, a local timestamp in yyyyMMdd-HHmmss:fff
                    // form is used instead.
                    if (string.IsNullOrEmpty(repository.ServerInfo.StateId))
                    {
                        if (String.IsNullOrEmpty(information.StateId))
                        {
                            String timestamp = DateTime.Now.ToString("yyyyMMdd-HHmmss:fff");
                            repository.ServerInfo.StateId = timestamp;
                        }
                        else
                        {
                            repository.ServerInfo.StateId = information.StateId;
                            // The server's rename message is stored now; when the server sends
                            // none, the shared default message is stored instead.
                            if (!String.IsNullOrEmpty(information.ServerRenamedMessage))
                            {
                                repository.ServerInfo.ServerRenamedMessage = information.ServerRenamedMessage;
                            }
                            else
                            {
                                repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
                            }
                        }
                    }  // If we have a saved id, but the server wasn't renamed
                    else if (!string.IsNullOrEmpty(information.StateId) && !String.Equals(repository.ServerInfo.StateId, information.StateId))
                    {
                        // Reached when a state id is already saved and the server reports a
                        // different, non-empty one. For example, saved A and server B raises the
                        // rename, while an empty server id is ignored.
                        ThrowServerRenamedException(repository, information);
                    }
                    // A rename detected from the UUID change is raised here, after the ServerInfo
                    // fields have been refreshed.
                    if (serverRenamed)
                    {
                        ThrowServerRenamedException(repository, information);
                    }
                }




            }
            finally
            {
                // Runs on every exit, including the early return for virtual endpoints and every
                // rethrow.
                monitor.Done();
            }
        }

        /// <summary>
        /// Marks the repository INVALID_RENAMED, saves the server's state id, and always throws
        /// ServerRenamedException. ErrorMessage takes the server's message as given, possibly
        /// empty, while ServerInfo falls back to the default message. State stays at phase 1 and
        /// the cached session is left in place.
        /// </summary>
        private void ThrowServerRenamedException(ITeamRepository repository, ServerInformation info)
        {
            repository.ErrorState = TeamRepositoryErrorState.INVALID_RENAMED;
            repository.ErrorMessage = info.ServerRenamedMessage;
            repository.ServerInfo.StateId = info.StateId;
            if (!string.IsNullOrEmpty(info.ServerRenamedMessage))
            {
                repository.ServerInfo.ServerRenamedMessage = info.ServerRenamedMessage;
            }
            else
            {
                repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
            }

            throw new ServerRenamedException(repository.ServerInfo.ServerRenamedMessage, repository);
        }

        /// <summary>
        /// Removes the cached session from the dictionary that matches VirtualEndpoint;
        /// Dictionary.Remove returns false rather than throwing when the key is missing. The
        /// manager and the repository's state are not touched, but ProvideCookieContainer throws
        /// for this repository from then on.
        /// </summary>
        public void Logout(ITeamRepository repository)
        {
            if (repository.VirtualEndpoint)
            {
                lock (virtualSessions)
                {
                    // Don't guard by contains check.  This is simpler and 2 synch accesses.  
                    virtualSessions.Remove(repository);
                }
            } else {
                lock (repositorySessions)
                {
                    // Don't guard by contains check.  This is simpler and 2 synch accesses.  
                    repositorySessions.Remove(repository);
                }
            }
        }


        /// <summary>
        /// Builds a new session and sends the initialization request, reporting 20 units of
        /// progress. For auth types other than Kerberos and Windows-integrated it first calls
        /// Challenge, whose result records whether the connection uses OIDC. securityCheckNeeded is
        /// set from the initialization response's AuthRequired flag; it only needs a value on
        /// success, because every failure rethrows.
        /// </summary>
        private RepositoryHttpSession InitializeJazzSession(ITeamRepository repository, out bool securityCheckNeeded, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 20);
            try
            {
                RepositoryHttpSession session = new RepositoryHttpSession(repository);
                ServerResponse serverResponse = null;
                try
                {
                    bool mayBeJavaLogin = true; 

                    if (repository.ConnectionInfo.AuthType != ConnectionInformation.AuthenticationType.KERBEROS && repository.ConnectionInfo.AuthType != ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED)
                    {
                        
                        bool oidcRequired = session.Challenge(repository, new SubProgressMonitor(monitor, 10));
                        // For Kerberos and Windows-integrated, which skip the challenge,
                        // mayBeJavaLogin stays true and IsOidcAuthentication keeps whatever value
                        // it already had.
                        mayBeJavaLogin = !oidcRequired;
                        repository.ConnectionInfo.IsOidcAuthentication = oidcRequired;
                    }

                    serverResponse = session.SendGetRequest(RepositoryRestServiceProxy.RequestData.INITIALIZE, 0, ResponseFormat.HTML, mayBeJavaLogin, new SubProgressMonitor(monitor, 10));
                    securityCheckNeeded = serverResponse.AuthRequired;
                    ProgressMonitorUtil.CheckCancel(monitor);

                }
                catch (AuthenticationFailedException e)
                {
                    // Each failure sets the repository's error fields, traces a warning and
                    // rethrows; Login's matching catch then sets the same fields again.
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    session = null;
                    RTCTrace.Msg(TraceLevel.Warning,"RepositoryHttpSession: Repository connection failed " + e.ToString());
                    throw e;
                }
                catch (RepositoryConnectionException e)
                {
                    repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_IO;
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.STATE_LOGGED_OUT;
                    session = null;
                    RTCTrace.Msg(TraceLevel.Warning, "RepositoryHttpSession: Repository connection failed " + e.ToString());
                    throw e;
                }

                return session;
            } finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the modeled server status service for server information and copies it only when
        /// the database is reported as available. In every other case, including any exception
        /// inside the try, the returned object keeps its defaults. Exceptions are traced as
        /// warnings and not rethrown, so the caller gets an object back.
        /// </summary>
        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            ServerInformation serverInformation = new ServerInformation();
            
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryServiceResources.Fetching_Server_Information, 10);
                // This goes through the repository's manager, whose cookies come from
                // ProvideCookieContainer. Without a cached session the call fails, and the failure
                // is caught below.
                IServerStatusRestService serverStatusRestService = GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IServerStatusRestService>();
                if (serverStatusRestService != null)
                {
                    ServerInfoDTO serverInfo = serverStatusRestService.getServerInfo(new SubProgressMonitor(monitor, 5));

                    if (serverInfo.DatabaseAvailable)
                    {
                        serverInformation.BuildId = serverInfo.BuildId;
                        serverInformation.IsDatabaseAvailable = serverInfo.DatabaseAvailable;
                        serverInformation.Version = serverInfo.Version;
                        serverInformation.PublicUri = serverInfo.PublicURI;
                        // The state id and rename message are taken only when ServerState is
                        // present. Otherwise they stay unset, and Login treats that as the server
                        // giving no state id.
                        if (serverInfo.ServerState != null)
                        {
                            serverInformation.StateId = serverInfo.ServerState.ServerStateId;
                            serverInformation.ServerRenamedMessage = serverInfo.ServerState.LastStateChangeMessage;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return serverInformation;
        }
    }
}
