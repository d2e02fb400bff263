/*
 * Broadcasts repository lifecycle events to subscribed listeners, forwards login and logout to a
 * remote repository service, and saves and restores repository connection settings in a user
 * preferences file. TeamRepositoryEventMediator and RepositoryClientProxy are each created lazily
 * as a single shared instance behind a lock. TeamRepositoryPersistenceManager is built per client
 * and holds one preferences object loaded at construction. The mediator's raising methods call
 * each listener on its own and trace and swallow its exceptions so later listeners still run. For
 * the login events, the mediator stops passing the event on once the repository's error state
 * leaves NONE. The persistence manager writes each repository as one preference entry keyed by its
 * URI, with secrets encrypted, and reads those entries back into connection info, skipping any
 * entry whose stored values fail to parse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.repository.service;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl
{
    /// <summary>
    /// Turns repository lifecycle calls from elsewhere in the client into .NET events. Each raising
    /// method builds a fresh event-args object for every listener call, so listeners never share
    /// one args instance.
    /// </summary>
    public class TeamRepositoryEventMediator : com.ibm.team.repository.common.ITeamRepositoryEventMediator
    {
        /// <summary>
        /// Created on the first read of DefaultInstance and then kept for the life of the process;
        /// nothing here resets it.
        /// </summary>
        private static TeamRepositoryEventMediator instance = null;
        /// <summary>
        /// Serialises first-time creation in DefaultInstance so only one instance is ever built.
        /// </summary>
        private static object lockInstance = new object();

        /// <summary>
        /// Private so that DefaultInstance is the only way to obtain the mediator.
        /// </summary>
        private TeamRepositoryEventMediator()
        {
        }
        
        /// <summary>
        /// Takes the lock on every read, not only the first, so two threads racing on first access
        /// both receive the same object.
        /// </summary>
        public static TeamRepositoryEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TeamRepositoryEventMediator();
                    }
                    return TeamRepositoryEventMediator.instance;
                }
            }
        }

        /// <summary>
        /// The repository events all carry the affected repository in RepositoryOperationEventArgs;
        /// only KerberosConfigurationChanged and ServerRenamed use other argument types.
        /// </summary>
        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryAdded;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryIdChanged;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryRemoved;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLoggingIn;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLogInPhase1;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLoggedIn;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLoginError;
        
        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLoginCanceled;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryAboutToLogout;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryLoggedOut;

        public event EventHandler<com.ibm.team.repository.common.RepositoryOperationEventArgs> RepositoryConnectionPropertiesChanged;

        /// <summary>
        /// Raised with a plain EventArgs, so listeners learn only that the configuration changed
        /// and get no repository.
        /// </summary>
        public event EventHandler KerberosConfigurationChanged;

        public event EventHandler<com.ibm.team.repository.common.ServerRenamedEventArgs> ServerRenamed;

        /// <summary>
        /// Public, unlike the other raising methods. It first traces repository.ServerInfo.StateId,
        /// so the repository and its ServerInfo must be non-null before any listener runs.
        /// </summary>
        public void RaiseServerRenamedError(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::RaiseServerRenamedError: new state id is " + repository.ServerInfo.StateId);
            // Set when any listener throws; it only suppresses the closing completion trace and
            // never stops later listeners or reaches the caller.
            bool error = false;
            // With no subscribers the event field is null and nothing is invoked; error stays
            // false, so the completion trace is still written.
            if (this.ServerRenamed != null)
            {
                // Calling each delegate of the invocation list separately, rather than raising the
                // event once, lets the catch below contain one listener's exception and go on with
                // the rest, in subscription order.
                foreach (Delegate repoListener in ServerRenamed.GetInvocationList())
                {
                    try
                    {
                        // DynamicInvoke passes the array as sender and event args, so the element
                        // types must match the ServerRenamed handler signature.
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.ServerRenamedEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::RaiseServerRenamedError: Error responding to server rename : " + e.Message);
                    }
                }
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::RaiseServerRenamedError:Completed server rename");
            }
        }

        /// <summary>
        /// Follows the same per-listener pattern as the others but writes no start or completion
        /// trace; listener failures only appear as warnings.
        /// </summary>
        internal void OnRepositoryLoggingIn(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (this.RepositoryLoggingIn != null)
            {
                foreach (Delegate repoListener in RepositoryLoggingIn.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoggingIn:Error responding to repository logging in : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the RepositoryLogInPhase1 listeners as one unit of tracked progress and stops
        /// handing the event on once a listener moves the repository out of the NONE error state.
        /// The repository's ConnectionInfo is read for tracing, so it must be non-null.
        /// </summary>
        internal void OnRepositoryLoginPhase1(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in phase 1event for " + repository.ConnectionInfo.RepositoryURI);
            bool error = false;
            if (this.RepositoryLogInPhase1 != null)
            {
                // The listener list is read once; its length becomes the total work. Example: 4
                // listeners give BeginWork a total of 4, and each listener gets 1 unit.
                Delegate[] repoListeners = RepositoryLogInPhase1.GetInvocationList();
                // The monitor variable is replaced by what BeginWork returns, and all later
                // sub-monitors and the final Done use that returned monitor.
                monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.repository.client.resources.RepositoryClientResources.REPOSITORY_LOGIN_MESSAGE, repoListeners.Length);
                try
                {
                    foreach (Delegate repoListener in repoListeners)
                    {
                        try
                        {
                            // skip listeners after repository login is canceled
                            if (repository.ErrorState == com.ibm.team.repository.common.TeamRepositoryErrorState.NONE)
                            {
                                // Each listener receives its own 1-unit SubProgressMonitor of the
                                // shared monitor, so overall progress advances one step per
                                // listener.
                                com.ibm.team.repository.common.RepositoryOperationEventArgs eventArgs = new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                                repoListener.DynamicInvoke(new object[] { this, eventArgs });
                                // Checked right after the listener returns. If it set an error
                                // state, for example by canceling the login, the loop ends.
                                // Example: with listeners A, B and C where B sets the state, C
                                // never runs. The check before each call also skips every listener
                                // when the state was already off NONE on entry.
                                if (repository.ErrorState != com.ibm.team.repository.common.TeamRepositoryErrorState.NONE)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A thrown exception does not end the loop; the next listener still
                            // runs as long as the error state is NONE.
                            error = true;
                            RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1: Error responding to repository login : " + e.Message);
                        }
                    }
                }
                finally
                {
                    // In finally so the monitor is finished on every exit from the loop, including
                    // the break above.
                    monitor.Done();
                }
            }
            // The completion trace depends only on exceptions, so it is still written when the
            // loop stopped early because of an error state.
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Raises RepositoryLoggedIn with the same error-state gate as phase 1 but without a break.
        /// The state is re-checked before every listener, so once one listener sets an error state,
        /// each later one is skipped in turn.
        /// </summary>
        internal void OnRepositoryLogin(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in event for " + repository.ConnectionInfo.RepositoryURI);
            bool error = false;
            if (this.RepositoryLoggedIn != null)
            {
                foreach (Delegate repoListener in RepositoryLoggedIn.GetInvocationList())
                {
                    try
                    {
                        // skip listeners after repository login is canceled
                        if (repository.ErrorState == com.ibm.team.repository.common.TeamRepositoryErrorState.NONE)
                        {
                            repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                        }
                    }
                    catch (Exception e)
                    {
                        // Only affects the completion trace; later listeners are still called if
                        // the error state is NONE.
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogin: Error responding to repository login : " + e.Message);
                    }
                }
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Calls every RepositoryLoginError listener regardless of the repository's error state and
        /// writes only warning traces on failure.
        /// </summary>
        internal void OnRepositoryLoginError(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (this.RepositoryLoginError != null)
            {
                foreach (Delegate repoListener in RepositoryLoginError.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginError:Error responding to repository login error : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Calls every RepositoryLoginCanceled listener regardless of the repository's error state;
        /// a listener exception is traced and the next listener still runs.
        /// </summary>
        internal void OnRepositoryLoginCanceled(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (this.RepositoryLoginCanceled != null)
            {
                foreach (Delegate repoListener in RepositoryLoginCanceled.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginCanceled:Error responding to repository login cancel : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raises RepositoryAboutToLogout with no start or completion trace; listener failures are
        /// traced as warnings and do not stop the loop.
        /// </summary>
        internal void OnRepositoryAboutToLogout(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (this.RepositoryAboutToLogout != null)
            {
                foreach (Delegate repoListener in RepositoryAboutToLogout.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning,"TeamRepositoryEventMediator::OnRepositoryAboutToLogout:Error responding to repository about to log out : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raises RepositoryLoggedOut. The repository's ConnectionInfo is read for the traces
        /// before and after, so it must be non-null even when nobody is subscribed.
        /// </summary>
        internal void OnRepositoryLogout(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogout: Repository logout for " + repository.ConnectionInfo.RepositoryURI);
            bool error = false;
            if (this.RepositoryLoggedOut != null)
            {
                
                foreach (Delegate repoListener in RepositoryLoggedOut.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogout: Error responding to repository log out : " + e.Message);
                    }
                }
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogout: Repository logout completed for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Raises RepositoryAdded with start and completion traces around the listener loop; the
        /// completion trace is dropped if any listener threw.
        /// </summary>
        internal void OnRepositoryAdded(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryAdded: Repository added with URI " + repository.ConnectionInfo.RepositoryURI);
            bool error = false;
            if (this.RepositoryAdded != null)
            {
                foreach (Delegate repoListener in RepositoryAdded.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryAdded: Error responding to repository add : " + e.Message);
                    }
                }                
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryAdded:Completed repository add with URI " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Raises RepositoryRemoved using the same trace-and-flag pattern as OnRepositoryAdded.
        /// </summary>
        internal void OnRepositoryRemoved(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryRemoved: Repository removed with URI " + repository.ConnectionInfo.RepositoryURI);
            bool error = false;
            if (this.RepositoryRemoved != null)
            {
                foreach (Delegate repoListener in RepositoryRemoved.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryRemoved: Error responding to repository remove : " + e.Message);
                    }                    
                }
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryRemoved: Repository removed with URI " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Raises RepositoryConnectionPropertiesChanged; failures are traced as warnings and the
        /// remaining listeners still run.
        /// </summary>
        internal void OnRepositoryConnectionPropertiesChanged(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (this.RepositoryConnectionPropertiesChanged != null)
            {
                foreach (Delegate repoListener in RepositoryConnectionPropertiesChanged.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to repository properties change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sender is the mediator and each listener gets its own new EventArgs; no repository is
        /// involved.
        /// </summary>
        internal void OnKerberosConfigurationChanged()
        {
            if (this.KerberosConfigurationChanged != null)
            {
                foreach (Delegate kerberosChangedListener in KerberosConfigurationChanged.GetInvocationList())
                {
                    try
                    {
                        kerberosChangedListener.DynamicInvoke(new object[] { this, new EventArgs() });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to kerberos configuration change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Traces repository.RepositoryId before and after the listeners, so if a listener changes
        /// the id, the two trace lines can show different values.
        /// </summary>
        internal void OnRepositoryIdChanged(com.ibm.team.repository.common.ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryIdChanged: Repository ID changed to " +repository.RepositoryId);
            bool error = false;
            if (this.RepositoryIdChanged != null)
            {
                foreach (Delegate repoListener in RepositoryIdChanged.GetInvocationList())
                {
                    try
                    {
                        repoListener.DynamicInvoke(new object[] { this, new com.ibm.team.repository.common.RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception e)
                    {
                        error = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryIdChanged: Error responding to repository ID change : " + e.Message);
                    }
                }
            }
            if (!error)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryIdChanged:Completed repository ID Change to ID " + repository.RepositoryId);
            }
        }
    }

    /// <summary>
    /// Shared entry point that forwards login and logout to the repository remote service obtained
    /// once when the instance is created.
    /// </summary>
    public class RepositoryClientProxy
    {
        private static RepositoryClientProxy instance = null;
        private static readonly object lockInstance = new object();
        /// <summary>
        /// Assigned only in the constructor; each forwarding method checks it for null and throws
        /// rather than silently doing nothing.
        /// </summary>
        private IRepositoryRemoteService repositoryService;

        private RepositoryClientProxy()
        {
            // Runs during the first DefaultInstance read, inside that lock, so the REST proxy's
            // own DefaultInstance is first read at that point.
            repositoryService = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance;
        }

        /// <summary>
        /// Same lock-on-every-read lazy creation as the mediator's DefaultInstance.
        /// </summary>
        public static RepositoryClientProxy DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new RepositoryClientProxy();
                    }
                    return RepositoryClientProxy.instance;
                }
            }
        }

        /// <summary>
        /// Same as the two-argument overload with a null progress monitor.
        /// </summary>
        public void Login(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (repositoryService != null)
            {
                repositoryService.Login(repository, null);
            }
            else
            {
                // The exception carries a message from the client resources, so callers see a
                // TeamRepositoryException rather than a null reference.
                throw new TeamRepositoryException(com.ibm.team.repository.client.resources.RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }
        public void Login(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            if (repositoryService != null)
            {
                repositoryService.Login(repository, monitor);
            }
            else
            {
                throw new TeamRepositoryException(com.ibm.team.repository.client.resources.RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }

        /// <summary>
        /// There is no monitor overload for logout; the call goes straight to the service.
        /// </summary>
        public void Logout(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (repositoryService != null)
            {
                repositoryService.Logout(repository);
            }
            else
            {
                throw new TeamRepositoryException(com.ibm.team.repository.client.resources.RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }
    }

    /// <summary>
    /// Reads and writes repository connection settings as preference entries in one preferences
    /// file. Each repository is one entry in the repository group, whose Id is the repository URI
    /// and whose keys are the string fields below.
    /// </summary>
    public class TeamRepositoryPersistenceManager
    {
        /// <summary>
        /// File name handed to UserPreferences.GetCurrentPreferences; set by either constructor
        /// before preferences are loaded.
        /// </summary>
        string fileName;
        /// <summary>
        /// Loaded once at construction. Every read and write goes through this object, and the
        /// changes are only written out when Save is called.
        /// </summary>
        com.ibm.team.foundation.core.preferences.UserPreferences repositoryPreferences;
        /// <summary>
        /// Used by LoadRepositoriesFromPreferences to build repository objects from the restored
        /// connection info.
        /// </summary>
        TeamRepositoryClient repositoryClient;

        /// <summary>
        /// File name used by the internal constructor when no file is given.
        /// </summary>
        string DEFAULT_REPOSITORY_PREFS = "repository.prefs";
        /// <summary>
        /// Group name shared by all repository entries; lookups pair it with the repository URI.
        /// </summary>
        string REPOSITORY = "repository";
        /// <summary>
        /// Keys inside an entry. Flags and numbers are stored as their ToString text, AUTHTYPE as
        /// the enum's integer value, and secrets as EncryptRijndael output.
        /// </summary>
        string SAVEPASSWORD = "savepassword";
        string AUTOLOGIN = "autologin";
        string CONNECTIONTIMEOUT = "connectiontimeout";
        string NAME = "name";
        string PASSWORD = "password";
        string USERNAME = "username";
        string UUID = "uuid";
        // Authentication Information
        string AUTHTYPE = "authtype";
        /// <summary>
        /// Stored as plain text and read back whether or not passwords are saved.
        /// </summary>
        string CERTIFICATE_LOCATION = "certificatelocation"; 
        /// <summary>
        /// Stored encrypted and only while SavePassword is true.
        /// </summary>
        string CERTIFICATE_PASSWORD = "certificatepassword";

        // Smart Card Information
        string SMARTCARDALIAS = "smartcardalias";
        /// <summary>
        /// Holds the encrypted smart card display name; Load falls back to the alias when it
        /// decrypts to empty.
        /// </summary>
        string SMARTCARDISPLAYNAME = "smartcardname";
        /// <summary>
        /// Holds the key bytes as base64 text that is then encrypted; Load decrypts first and
        /// decodes second.
        /// </summary>
        string SMARTCARDPUBLICKEY = "smartcardkey";

        // Kerberos Information
        string KERBEROSREALM = "kerberosrealm";
        string KERBEROSKDC = "kerberoskdc";
        string KERBEROSCONFIGFILE = "kerberosconfigfile";

        /// <summary>
        /// Uses the default preferences file name.
        /// </summary>
        internal TeamRepositoryPersistenceManager(TeamRepositoryClient client)
        {
            fileName = DEFAULT_REPOSITORY_PREFS;
            repositoryClient = client;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Replaces repositoryPreferences with the preferences for the given file; both
        /// constructors call it after setting their fields.
        /// </summary>
        void InitializePreferences(string fileName)
        {
            repositoryPreferences = com.ibm.team.foundation.core.preferences.UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Lets a caller keep repositories in a preferences file other than the default.
        /// </summary>
        public TeamRepositoryPersistenceManager(string fileName, TeamRepositoryClient client)
        {
            this.fileName = fileName;
            repositoryClient = client;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Rebuilds one repository per stored entry. An entry with a missing or malformed flag,
        /// number, enum or base64 value is traced and skipped, and the rest are still restored.
        /// </summary>
        internal com.ibm.team.repository.common.ITeamRepository[] LoadRepositoriesFromPreferences()
        {
            // All entries in the repository group; with none, the loop does not run and an empty
            // array is returned.
            com.ibm.team.foundation.core.preferences.UserPreference[] repositoriesPreferences = repositoryPreferences.GetPreferences(REPOSITORY);
            List<com.ibm.team.repository.common.ITeamRepository> l = new List<com.ibm.team.repository.common.ITeamRepository>(repositoriesPreferences.Length);
            for (int i = 0; i < repositoriesPreferences.Length; ++i)
            {
                try
                {
                    com.ibm.team.repository.common.TeamRepositoryConnectionInfo info = new com.ibm.team.repository.common.TeamRepositoryConnectionInfo();
                    // Boolean.Parse takes "True" or "False" in any case. A missing key gives null
                    // and an ArgumentNullException, which is an ArgumentException, and other text
                    // gives a FormatException; either one skips this entry.
                    info.AutoLogin = Boolean.Parse(repositoriesPreferences[i].Get(AUTOLOGIN));
                    info.SavePassword = Boolean.Parse(repositoriesPreferences[i].Get(SAVEPASSWORD));
                    // Non-numeric text throws FormatException and a value outside the int range
                    // throws OverflowException; both are caught below and skip the entry.
                    info.ConnectionTimeout = int.Parse(repositoriesPreferences[i].Get(CONNECTIONTIMEOUT));
                    info.Name = repositoriesPreferences[i].Get(NAME);

                    // Entries written without an AUTHTYPE key are treated as username and
                    // password.
                    String authType = repositoriesPreferences[i].Get(AUTHTYPE);
                    if (authType != null)
                    {
                        // The cast accepts any integer, including one the enum does not define.
                        // Such a value matches none of the branches below, so only the common
                        // fields and URI are set.
                        info.AuthType = (com.ibm.team.repository.common.ConnectionInformation.AuthenticationType) int.Parse(authType);
                    }
                    else
                    {
                        info.AuthType = com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.USERNAME_PASSWORD;
                    }

                    if (info.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.USERNAME_PASSWORD)
                    {
                        // The password is only read when SavePassword is true; a stored PASSWORD
                        // key is ignored otherwise.
                        if (info.SavePassword)
                        {
                            // Reverses the EncryptRijndael call in StoreRepository.
                            info.Password = com.ibm.team.foundation.core.encryption.DataEncryption.DecryptRijndael(repositoriesPreferences[i].Get(PASSWORD));
                        }
                        // For this type the username is set even when it is null or empty,
                        // matching StoreRepository, which always writes it.
                        info.LoginDisplayName = repositoriesPreferences[i].Get(USERNAME);
                    }
                    else if (info.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.CERTIFICATE)
                    {
                        if (info.SavePassword)
                        {
                            info.CertificatePassword = com.ibm.team.foundation.core.encryption.DataEncryption.DecryptRijndael(repositoriesPreferences[i].Get(CERTIFICATE_PASSWORD));
                        }
                        // Read whether or not passwords are saved, because StoreRepository writes
                        // it in both cases.
                        info.CertificateLocation = repositoriesPreferences[i].Get(CERTIFICATE_LOCATION);

                        String loginDisplayName = repositoriesPreferences[i].Get(USERNAME);
                        if (!String.IsNullOrEmpty(loginDisplayName))
                        {
                            info.LoginDisplayName = loginDisplayName;
                        }
                    }
                    else if (info.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.SMART_CARD)
                    {
                        // Smart card details are only rebuilt when SavePassword is true; otherwise
                        // ConnectionSmartCardInfo keeps whatever TeamRepositoryConnectionInfo
                        // starts with.
                        if (info.SavePassword)
                        {
                            // StoreRepository writes an empty string when there is no alias, so an
                            // empty stored value leaves the alias as empty and it is never
                            // decrypted.
                            String alias = string.Empty;
                            // Smart card alias could be null
                            if (!String.IsNullOrEmpty(repositoriesPreferences[i].Get(SMARTCARDALIAS)))
                            {
                                alias = com.ibm.team.foundation.core.encryption.DataEncryption.DecryptRijndael(repositoriesPreferences[i].Get(SMARTCARDALIAS));
                            }
                    
                            // Example: if the stored display name decrypts to an empty string and
                            // the alias is "x", the display name becomes "x".
                            String displayName = com.ibm.team.foundation.core.encryption.DataEncryption.DecryptRijndael(repositoriesPreferences[i].Get(SMARTCARDISPLAYNAME));
                            if(String.IsNullOrEmpty(displayName))
    						{
    							displayName = alias;
    						}
                            
                            // The Public Key could be null if the Smart Card being used is a Device.  (PTD, Smart Card Reader)
                            byte[] publicKey = null;
                            String base64 = repositoriesPreferences[i].Get(SMARTCARDPUBLICKEY);
                            if(!String.IsNullOrEmpty(base64))
                            {
                                // Undoes StoreRepository in reverse order: decrypt, then
                                // base64-decode. Malformed base64 throws FormatException, which
                                // skips the whole entry.
                                publicKey = Convert.FromBase64String(com.ibm.team.foundation.core.encryption.DataEncryption.DecryptRijndael(base64));
                            }
                            
                            info.ConnectionSmartCardInfo = com.ibm.team.repository.common.data.SmartCardInfo.Create(alias, displayName, publicKey);
                        }

                        String loginDisplayName = repositoriesPreferences[i].Get(USERNAME);
                        if (!String.IsNullOrEmpty(loginDisplayName))
                        {
                            info.LoginDisplayName = loginDisplayName;
                        }
                    }
                    else if (info.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.KERBEROS ||
                             info.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED)
                    {
                        String loginDisplayName = repositoriesPreferences[i].Get(USERNAME);
                        if (!String.IsNullOrEmpty(loginDisplayName))
                        {
                            info.LoginDisplayName = loginDisplayName;
                        }
                    }
                    // The URI comes from the entry's Id, not from a key inside it.
                    info.RepositoryURI = repositoriesPreferences[i].Id;
                    String uuid = repositoriesPreferences[i].Get(UUID);
                    // Entries written while the repository id was empty have no UUID key, so they
                    // get TeamRepository.UNKNOWN_UUID.
                    if (uuid == null)
                    {
                        uuid = TeamRepository.UNKNOWN_UUID;
                    }
                    // Built through the client. An exception other than the three types caught
                    // below leaves the method, so no array is returned even for entries already
                    // built.
                    com.ibm.team.repository.common.ITeamRepository client = repositoryClient.CreateSharedTeamRepositoryFromPreferences(uuid, info);
                    l.Add(client);
                }
                catch (FormatException e)
                {
                    // don't restore repository but contine restoring the rest
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not restore repository {0}: {1}", repositoriesPreferences[i].Id, e));
                }
                catch (ArgumentException e)
                {
                    // don't restore repository but contine restoring the rest
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not restore repository {0}: {1}", repositoriesPreferences[i].Id, e));
                }
                catch (OverflowException e)
                {
                    // don't restore repository but contine restoring the rest
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Could not restore repository {0}: {1}", repositoriesPreferences[i].Id, e));
                }
            }
            // Entries keep the order GetPreferences returned them in, and skipped entries leave no
            // gap.
            return l.ToArray();
        }

        /// <summary>
        /// Reads one stored flag for the URI. There is no catch here, so a missing or malformed
        /// value throws to the caller.
        /// </summary>
        public bool GetSavePassword(String repositoryURI)
        {
            return Boolean.Parse(repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI).Get(SAVEPASSWORD));
        }

        /// <summary>
        /// Like GetSavePassword, but for the auto-login flag.
        /// </summary>
        public bool GetAutoLogin(String repositoryURI)
        {
            return Boolean.Parse(repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI).Get(AUTOLOGIN));
        }


        /// <summary>
        /// Writes or overwrites the entry for the repository URI and saves it to disk right away.
        /// Keys not written in this call keep the values they had before, except a password that
        /// is no longer to be saved, which is removed.
        /// </summary>
        public void StoreRepository(com.ibm.team.repository.common.ITeamRepository repository)
        {
            com.ibm.team.repository.common.ConnectionInformation connInfo = repository.ConnectionInfo;

            // Reusing an existing entry is what keeps keys that this call does not write.
            com.ibm.team.foundation.core.preferences.UserPreference preference = repositoryPreferences.GetPreferences(REPOSITORY, connInfo.RepositoryURI);
            if (preference == null)
            {
                // A URI that has not been stored before gets a new entry in the repository group.
                preference = new com.ibm.team.foundation.core.preferences.UserPreference(REPOSITORY, connInfo.RepositoryURI);
            }
            // Boolean ToString writes "True" or "False", which Boolean.Parse reads back on load.
            preference.Put(AUTOLOGIN, connInfo.AutoLogin.ToString());
            preference.Put(SAVEPASSWORD, connInfo.SavePassword.ToString());
            preference.Put(CONNECTIONTIMEOUT, connInfo.ConnectionTimeout.ToString());
            preference.Put(NAME, connInfo.Name);
            // Written as integer text so that Load can read it back with int.Parse and a cast.
            preference.Put(AUTHTYPE, ((int)connInfo.AuthType)+"");

            if (connInfo.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.USERNAME_PASSWORD)
            {
                if (connInfo.SavePassword)
                {
                    string encrypted = com.ibm.team.foundation.core.encryption.DataEncryption.EncryptRijndael(connInfo.Password);
                    // The PASSWORD key is only written when encryption returns a non-null value.
                    if (encrypted != null)
                    {
                        preference.Put(PASSWORD, encrypted);
                    }
                }
                else
                {
                    // Removed so that no encrypted password stays in the file once saving is
                    // turned off.
                    preference.Remove(PASSWORD);
                }
                // Written even when null or empty; Load sets it back for this type without
                // checking.
                preference.Put(USERNAME, connInfo.LoginDisplayName);
            }
            else if (connInfo.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.CERTIFICATE)
            {
                if (connInfo.SavePassword)
                {
                    string encrypted = com.ibm.team.foundation.core.encryption.DataEncryption.EncryptRijndael(connInfo.CertificatePassword);
                    if (encrypted != null)
                    {
                        preference.Put(CERTIFICATE_PASSWORD, encrypted);
                    }
                }
                else
                {
                    preference.Remove(CERTIFICATE_PASSWORD);
                }
                // Written whether or not passwords are saved, so Load can always restore it.
                preference.Put(CERTIFICATE_LOCATION, connInfo.CertificateLocation);

                // Add the username and derived display name to preferences if it is not null.
                if (!String.IsNullOrEmpty(connInfo.LoginDisplayName))
                {
                    preference.Put(USERNAME, connInfo.LoginDisplayName);
                }
            }
            else if (connInfo.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.SMART_CARD)
            {
                // When SavePassword is false, no smart card key is written or removed here.
                if (connInfo.SavePassword)
                {
                    // Smart card alias could be null
                    if (!String.IsNullOrEmpty(connInfo.ConnectionSmartCardInfo.Alias))
                    {
                        string encrypted = com.ibm.team.foundation.core.encryption.DataEncryption.EncryptRijndael(connInfo.ConnectionSmartCardInfo.Alias);
                        if (encrypted != null)
                        {
                            preference.Put(SMARTCARDALIAS, encrypted);
                        }
                    }
                    else
                    {
                        // An empty string marks "no alias"; Load checks for empty before
                        // decrypting, so this value never reaches DecryptRijndael.
                        preference.Put(SMARTCARDALIAS, string.Empty);
                    }
                    // The display name is encrypted whenever passwords are saved; Load always
                    // decrypts this key.
                    string nickname = com.ibm.team.foundation.core.encryption.DataEncryption.EncryptRijndael(connInfo.ConnectionSmartCardInfo.DisplayName);
                    if (nickname != null)
                    {
                        preference.Put(SMARTCARDISPLAYNAME, nickname);
                    }

                    // The Public Key could be null if the Smart Card being used is a Device.  (PTD, Smart Card Reader)
                    if (connInfo.ConnectionSmartCardInfo.PublicKey != null)
                    {
                        // Converted to base64 before encrypting so that encryption works on text;
                        // Load reverses both steps.
                        string encodedPublicKey = com.ibm.team.foundation.core.encryption.DataEncryption.EncryptRijndael(System.Convert.ToBase64String(connInfo.ConnectionSmartCardInfo.PublicKey));
                        if (encodedPublicKey != null)
                        {   
                            preference.Put(SMARTCARDPUBLICKEY, encodedPublicKey);
                        }
                    }
                }

                // Add the username and derived display name to preferences if it is not null.
                if (!String.IsNullOrEmpty(connInfo.LoginDisplayName))
                {
                    preference.Put(USERNAME, connInfo.LoginDisplayName);
                }
            }
            else if (connInfo.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.KERBEROS ||
                     connInfo.AuthType == com.ibm.team.repository.common.ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED)
            {
                // Add the username and derived display name to preferences if it is not null.
                if (!String.IsNullOrEmpty(connInfo.LoginDisplayName))
                {
                    preference.Put(USERNAME, connInfo.LoginDisplayName);
                }
            }
            // Only stored when the repository id is known; Load substitutes UNKNOWN_UUID when the
            // key is absent.
            if (!String.IsNullOrEmpty(repository.RepositoryId))
            {
                preference.Put(UUID, repository.RepositoryId);
            }

            // Merges the entry into the in-memory preferences; Save then writes it out, so the
            // order of these two calls matters.
            repositoryPreferences.UpdatePreference(preference);
            repositoryPreferences.Save();

        }

        /// <summary>
        /// Only ConnectionInfo.RepositoryURI is used: the entry with that Id is removed and the
        /// preferences are saved at once.
        /// </summary>
        public void RemoveRepository(com.ibm.team.repository.common.ITeamRepository repository)
        {
            com.ibm.team.repository.common.ConnectionInformation connInfo = repository.ConnectionInfo;

            repositoryPreferences.RemovePreference(REPOSITORY, connInfo.RepositoryURI);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Calls UserPreferences.DeletePreferences and then Save, so the result is written as part
        /// of the same call.
        /// </summary>
        public void DeletePreferences()
        {
            repositoryPreferences.DeletePreferences();
            repositoryPreferences.Save();
        }
    }
}
