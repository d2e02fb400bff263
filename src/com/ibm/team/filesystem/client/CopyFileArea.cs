/*
 * Manages the client side of one local file area's link to a filesystem daemon. It owns a
 * DaemonConnection, relays that connection's connect and disconnect notifications as its own
 * Connected and Disconnecting events, and hands out cached REST proxies to the daemon. On connect
 * it sends the daemon the logins of repositories that are connected or in the first login phase,
 * and on disconnect it asks the daemon to shut down. Login synchronization and proxy lookup each
 * wait on a five-second timed lock on the instance, retried without limit, so they run one at a
 * time. An exception type carrying an external compare options error is defined alongside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.locking;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.data;
using com.ibm.team.repository.common.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    class CopyFileArea
    {
        private readonly String localFileArea;
        /// <summary>
        /// Created in the constructor for this file area. The proxies in serviceInterfaces are
        /// built from it.
        /// </summary>
        private readonly DaemonConnection daemonConnection;
        /// <summary>
        /// Cache of daemon proxies keyed by requested interface type. It is read and filled only
        /// under the timed lock in GetServiceInterface, so each type gets one proxy per instance.
        /// </summary>
        private readonly IDictionary<Type, Object> serviceInterfaces;
        private readonly LogFileProvider logFileProvider;

        public CopyFileArea(String localFileArea)
        {
            this.localFileArea = localFileArea;
            this.serviceInterfaces = new Dictionary<Type, Object>();
            this.daemonConnection = new DaemonConnection(localFileArea);
            // The connection's notifications are forwarded as this object's events. The two
            // handlers below are added before any outside subscriber can be, so login
            // synchronization comes first among Connected handlers and the shutdown request first
            // among Disconnecting handlers.
            this.daemonConnection.Connected += OnDaemonConnected;
            this.daemonConnection.Disconnecting += OnDaemonDisconnecting;
            this.Connected += new ProgressMonitorEventHandler<CfaEventArgs>(SynchronizeLoginStates);
            this.Disconnecting += new ProgressMonitorEventHandler<CfaEventArgs>(this.PostShutdown);
        }

        /** Fired when the copy file area has been initialized */
        public event ProgressMonitorEventHandler<CfaEventArgs> Connected;

        /** Fired before the cfa is shutdown */
        public event ProgressMonitorEventHandler<CfaEventArgs> Disconnecting;
        
        public DaemonConnection DaemonConnection
        {
            get
            {
                return this.daemonConnection;
            }
        }

        /*
         * Start the daemon.
         */
        public void StartDaemon(IProgressMonitor monitor)
        {
            // Connected is raised through OnDaemonConnected when the connection reports its own
            // Connected event, not by this call directly.
            this.daemonConnection.Start(monitor);
        }

        /*
         * Disconnect the FileSystem from the daemon.
         */
        public void Disconnect(IProgressMonitor monitor)
        {
            // A failure to stop is only logged, so the log file provider removal below still runs
            // and the caller sees no exception.
            if (daemonConnection != null)
            {
                try
                {
                    daemonConnection.Stop(monitor);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception while closing daemon connection: {0}", e));
                }
            }
            if (logFileProvider != null)
            {
                LogFileProviders.Providers.Remove(logFileProvider);
            }

        }

        private void OnDaemonConnected(Object sender, EventArgs e,
                IProgressMonitor monitor)
        {
            // Handler failures are collected in the MultiStatus passed to RaiseEvent. A non-OK
            // result is only logged as a warning, not thrown.
            if (this.Connected != null)
            {
                MultiStatus indicator = new MultiStatus(FilesystemClientResources.CopyFileArea_error_while_notify_connected);
                ProgressMonitorEvents.RaiseEvent(Connected.GetInvocationList(),
                        this, new CfaEventArgs(this.localFileArea), monitor,
                        indicator);

                if (indicator.Severity != Severity.OK)
                {
                    RTCTrace.Msg(TraceLevel.Warning, indicator);
                }
            }
        }

        private void OnDaemonDisconnecting(Object sender, EventArgs e, IProgressMonitor monitor)
        {
            // Mirrors OnDaemonConnected for the Disconnecting event, with its own error message
            // for the collected status.
            if (this.Disconnecting != null) {
                MultiStatus indicator = new MultiStatus(
                        FilesystemClientResources.CopyFileArea_error_while_notify_disconnected);
                ProgressMonitorEvents.RaiseEvent(Disconnecting.GetInvocationList(),
                        this, new CfaEventArgs(this.localFileArea), monitor,
                        indicator);

                if (indicator.Severity != Severity.OK)
                {
                    RTCTrace.Msg(TraceLevel.Warning, indicator);
                }
            }
        }

        private void PostShutdown(Object sender, CfaEventArgs eventArgs, IProgressMonitor monitor)
        {
            // Subscribed to Disconnecting in the constructor, this asks the daemon to shut down
            // through the cached ILifecycleRestClient proxy.
            this.GetServiceInterface<ILifecycleRestClient>().postShutdown(monitor);
        }

        private void SynchronizeLoginStates(Object sender,
                    CfaEventArgs eventArgs, IProgressMonitor monitor)
        {
            // Waits for the instance lock in five-second attempts. Each failed attempt is logged
            // with a running count, and the loop never gives up.
            int count = 0;
            while (true)
            {


                using (TimedLock<object> lockOut = new TimedLock<object>(this, 5000))
                {
                    if (lockOut.HasLock)
                    {
                        IFilesystemRestClient client =
                                this.GetServiceInterface<IFilesystemRestClient>();

                        ITeamRepository[] repositories =
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();

                        // Work is repositories.Length + 2 units: one now, one per repository
                        // logged in, and one in the finally block. With three repositories the
                        // total is 5, and a repository that is not in a login state leaves its
                        // unit unreported.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CopyFileArea_operation_logging_in_with_daemon, repositories.Length + 2);

                        monitor.Worked(1);
                        try
                        {
                            foreach (ITeamRepository repository in
                                    repositories)
                            {
                                // Only repositories that are connected or in the first login phase
                                // are sent, so SynchronizeLoginState's logout branch is never
                                // reached from here.
                                if (repository.State == TeamRepositoryState.CONNECTED
                                        || repository.State == TeamRepositoryState.STATE_LOGIN_PHASE_1)
                                {
                                    SynchronizeLoginState(repository, client,
                                            new SubProgressMonitor(monitor, 1));
                                }
                            }
                            // Leaves the retry loop after one full pass. An exception that escapes
                            // a login call also leaves it, after the finally block closes the
                            // monitor.
                            break;
                        }
                        finally
                        {
                            monitor.Worked(1);
                            monitor.Done();
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function SynchronizeLoginStates {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                    }
                }                 
            }
        }

        private void CheckVersion(
                Object sender, CfaEventArgs eventArgs, IProgressMonitor monitor)
        {
            Status status = FSDaemonVersionChecker.CheckVersion(
                    this.GetServiceInterface<ILifecycleRestClient>(), monitor);
            if (status.Severity != Severity.OK)
            {
                RTCTrace.Msg(TraceLevel.Warning, status.ToString());
            }
        }

        private void SynchronizeLoginState(ITeamRepository rep,
                    IFilesystemRestClient client, IProgressMonitor monitor)
        {
            // Connected or first-login-phase repositories are logged in on the daemon with their
            // credentials, and disconnected ones are logged out. Any other state sends nothing.
            if (rep.State == TeamRepositoryState.CONNECTED
                    || rep.State == TeamRepositoryState.STATE_LOGIN_PHASE_1)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format(
                        "CopyFileArea: Daemon {0} logging in for repository {1}",
                        localFileArea, rep.ConnectionInfo.DisplayName));
                ParmsLogin parms = new ParmsLogin();
                parms.name = rep.ConnectionInfo.Name;
                parms.repositoryUrl = rep.ConnectionInfo.ConnectURI;

                // The credential fields depend on the auth type. A type not listed here leaves
                // them unset, so only the name, URL, proxy and timeout are sent.
                switch (rep.ConnectionInfo.AuthType) {
                    case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                        parms.userId = rep.ConnectionInfo.LoginDisplayName;
                        parms.password = rep.ConnectionInfo.Password;
                        break;
                    case ConnectionInformation.AuthenticationType.CERTIFICATE:
                        parms.certificateFile = rep.ConnectionInfo.CertificateLocation;
                        parms.password = rep.ConnectionInfo.CertificatePassword;
                        break;
                    case ConnectionInformation.AuthenticationType.SMART_CARD:
                        parms.smartCard = true;
                        SmartCardInfo smartCardInfo = rep.ConnectionInfo.ConnectionSmartCardInfo;
                        parms.userId = smartCardInfo.Alias;
                        // Starts as an empty key, so a smart card without a public key still sends
                        // a non-null array. If encoding returns null, that null is sent and an
                        // error is traced.
                        parms.smartCardPublicKey = new sbyte[0];
                        if (smartCardInfo.PublicKey != null)
                        {
                            parms.smartCardPublicKey = CertificateUtil.GetJComplaintEncodedCertificate(smartCardInfo.Alias, smartCardInfo.PublicKey);
                            
                            if (parms.smartCardPublicKey == null)
                            {
                                RTCTrace.Msg(TraceLevel.Error, 
                                    string.Format("Unable to get encoded certificate for {0}, daemon authentication may not work",
                                                  smartCardInfo.DisplayName));
                            }                        
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.KERBEROS:
                        parms.kerberos = true;
                        // Without a Kerberos configuration, only the kerberos flag is sent.
                        if (rep.ConnectionInfo.KerberosConfiguration != null)
                        {
                            parms.kerberosRealm = rep.ConnectionInfo.KerberosConfiguration.KerberosRealm;
                            parms.kerberosKdc = rep.ConnectionInfo.KerberosConfiguration.KerberosKDC;
                            parms.kerberosConfigPath = rep.ConnectionInfo.KerberosConfiguration.KerberosConfigFile;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED:
                        parms.integratedWindows = true;
                        break;
                }

                if (rep.ConnectionInfo.IsProxyEnabled) {
                    parms.proxyHost = rep.ConnectionInfo.ProxyHost;
                    parms.proxyPort = rep.ConnectionInfo.ProxyPort;
                    parms.proxyUserName = rep.ConnectionInfo.ProxyUser;
                    parms.proxyPassword = rep.ConnectionInfo.ProxyPassword;
                }

                int connectionTimeout = rep.ConnectionInfo.ConnectionTimeout;
                // Zero or negative timeouts fall back to 100 seconds: a value of 0 sends 100,
                // while 30 sends 30.
                if (connectionTimeout <= 0) {
                    parms.connectionTimeoutInSeconds = 100;
                }
                else {
                    parms.connectionTimeoutInSeconds = connectionTimeout;
                }

                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SYNCHRONIZING_DAEMON, 100);
                    // All 100 units of work go to the login request.
                    client.postLogin(parms, new SubProgressMonitor(monitor, 100));
                    // Success is announced on a background operation, so listeners run off this
                    // thread.
                    FireDaemonLoggedInEvent(rep, true);
                }
                catch (TeamRepositoryException ex) {
                    // A server version mismatch gets its own error state, and anything else counts
                    // as an authentication failure. Either way the repository's State is left
                    // unchanged, the message is stored on it, and the error goes to the transport
                    // error mediator instead of being rethrown.
                    if (IsVersionMismatch(ex) == true) {
                        rep.ErrorState = TeamRepositoryErrorState.ERROR_STATE_CLIENT_SERVER_VERSION_MISMATCH;
                    } else {
                        rep.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                    }
                    rep.ErrorMessage = String.Format(FilesystemClientResources.SCM_LOGIN_FAILURE_MESSAGE, rep.ConnectionInfo.RepositoryURI, ex.Message);
                    TeamRepositoryException exception1 = new TeamRepositoryException(rep.ErrorMessage, ex); 
                    TransportErrorEventMediator.DefaultInstance.RaiseScmLoginError(rep, exception1);
                }
                finally {
                    monitor.Done();
                }
            }
            else if (rep.State == TeamRepositoryState.DISCONNECTED)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format(
                        "CopyFileArea: Daemon {0} logging out for repository {1}",
                        localFileArea, rep.ConnectionInfo.DisplayName));
                ParmsLogout parms = new ParmsLogout();
                parms.repositoryUrl = rep.ConnectionInfo.ConnectURI;
                // The logout branch passes the monitor on directly, without beginning or finishing
                // work on it.
                client.postLogout(parms, monitor);
            }
        }

        private void FireDaemonLoggedInEvent(ITeamRepository repository, bool background)
        {
            // With background true, the sandbox logged-in event fires on an OperationRunner with a
            // hidden progress viewer, taking the file area as input. Otherwise it fires on the
            // calling thread. The only call here passes true.
            if (background)
            {
                new OperationRunner<string, object>(new HiddenProgressViewer()).Run(delegate (string sandbox,
                        IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 1);
                            try
                            {
                                FilesystemEventMediator.DefaultInstance
                                        .OnSandboxLoggedIn(localFileArea, repository);
                            }
                            finally
                            {
                                monitor.Done();
                            }
                            return null;
                        }, localFileArea, null);
            }
            else
            {
                FilesystemEventMediator.DefaultInstance.OnSandboxLoggedIn(this.localFileArea, repository);
            }
        }

        private static bool IsVersionMismatch(Exception exception)
        {
            // Makes two checks. The remote exception type must equal the server-side class name
            // exactly, or a detail of an inner CoreException must contain the client-side class
            // name as a substring. Any other exception yields false, including one with no inner
            // exception.
            bool versionMismatch = false;
            TeamRepositoryException teamException =
                    exception as TeamRepositoryException;
            if (teamException != null && teamException.RemoteExceptionType != null && teamException.RemoteExceptionType.Equals("com.ibm.team.repository.common.ServerVersionCheckException"))
            {
                return true;
            }
            if (exception.InnerException is CoreException)
            {
                com.ibm.team.foundation.core.exception.ExceptionDetail[] details =
                        ((CoreException)exception.InnerException).Details;
                if (details != null)
                {
                    foreach (com.ibm.team.foundation.core.exception.ExceptionDetail detail in details)
                    {
                        if (detail.Description != null && detail.Description.IndexOf("com.ibm.team.repository.client.ServerVersionCheckException") >= 0)
                        {
                            versionMismatch = true;
                            break;
                        }
                    }
                }
            }
            return versionMismatch;
        }
        
        public void NotifyLoginStateChange(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Work of 100 units is begun once, outside the retry loop, and the whole monitor goes
            // to SynchronizeLoginState, which begins its own work on it. Unlike
            // SynchronizeLoginStates, any repository state is passed on, so a disconnected
            // repository is logged out of the daemon.
            int count = 0;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Synchronize_Daemon_Login_State, 100);
            while (true)
            {
                using(TimedLock<object> lockOut = new TimedLock<object>(this, 5000))
                {
                    if (lockOut.HasLock)
                    {
                        IFilesystemRestClient client = this.GetServiceInterface<IFilesystemRestClient>();
                        SynchronizeLoginState(repository, client, monitor);
                        break;
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function NotifyLoginStateChange {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                    } 
                }                                                 
            }
        }
        
        public T GetServiceInterface<T>()
        {
            // Creates the proxy for a type from the daemon connection on first request and caches
            // it. The lock is held during creation, so two threads asking for the same type get
            // the same object. Like the other lock loops, it retries every five seconds with no
            // limit.
            int count = 0;
            while (true)
            {
                //The lock is the Copyfilearea object, as that is the class that provides us the daemonConnection object 
                using(TimedLock<object> lockOut = new TimedLock<object>(this, 5000))
                {
                    if (lockOut.HasLock)
                    {
                        Type type = typeof(T);
                        if (this.serviceInterfaces.ContainsKey(type))
                        {
                            return (T)this.serviceInterfaces[type];
                        }
                        else
                        {
                            T result = FSDaemonRestInvocationProxy.CreateDaemonProxy<T>(daemonConnection);
                            this.serviceInterfaces[type] = result;
                            return result;
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function GetServiceInterface {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                    }
                }                                
            }
        }
    }

    /// <summary>
    /// Carries an OpenCompareEditor.ExternalCompareOptionsError value in its error property. The
    /// base Exception is given no message.
    /// </summary>
    public class ExternalComparePreferencesException : Exception
    {
        public operations.OpenCompareEditor.ExternalCompareOptionsError error
        {
            get;
            private set;
        }

        public ExternalComparePreferencesException(operations.OpenCompareEditor.ExternalCompareOptionsError error)
        {
            this.error = error;
        }
    }
}
