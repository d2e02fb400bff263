namespace com.ibm.team.filesystem.service.fsdaemon
{
    using System;
    using System.Diagnostics;
    using System.Net;

    using com.ibm.team.filesystem.service.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.service;
    using com.ibm.team.repository;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.repository.common;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Invocation proxy to make REST calls to a daemon
    ///
    /// This proxy assumes an open TeamRepository-like connection and
    /// produces transparent proxies that implement an interface for
    /// accessing the daemon.
    /// </summary>
    public class FSDaemonRestInvocationProxy : WebRequestInvocationProxy
    {
        /// <summary>
        /// Helper class to track progress of a REST request.
        ///
        /// We'd like to handle cancel/progress notification in a generic fashion,
        /// but it's not possible, as we need access to the usual RequestState
        /// in the OnProgress handler
        ///
        /// In order to correlate calls and the progress listener, we associate each
        /// call with a unique key, which it uses to register a notification handler
        /// for the progress notifications. When the request is complete, it needs to
        /// deregister itself.
        /// </summary>
        private class ProgressState
        {
            private readonly RequestState requestState;
            private int progressWorkCompleted;
            private bool requestedAborted;
            public ProgressState(RequestState rs)
            {
                this.requestState = rs;
                // RequestId makes the key unique per request. It is sent in a header and used to
                // route progress notifications back to this state.
                this.ProgressKey = "key-rs." + rs.RequestId;
                this.progressWorkCompleted = 0;
                this.requestedAborted = false;
            }

            /// <summary>
            /// This property contains the unique key for this call which
            /// is used to associate progress notifications from the service
            /// with this particular call.
            /// </summary>
            public string ProgressKey { get; private set; }

            /// <summary>
            /// When the proxy receives a notification that the call has
            /// made progress, this method invokes the state changes on the
            /// progress monitor.
            /// </summary>
            /// <param name="sender">the receiver. may be null.</param>
            /// <param name="e">contains the monitor information</param>
            public void OnProgressNotification(object sender, NotificationEventArgs e)
            {
                // Progress DTO sent by Servers's OperationProgressImplementation
                ProgressMonitorDTO inProgressDTO = e.notification as ProgressMonitorDTO;
                if (inProgressDTO != null)
                {
                    try
                    {
                        if (!this.requestState.ProgressMonitor.Canceled)
                        {
                            this.requestState.ProgressMonitor.Subtask = inProgressDTO.subTask;

                            // The progress value is cumulative, so only the increase since the
                            // last notification is reported. For example, 40 then 70 gives
                            // Worked(40) then Worked(30). Smaller or repeated values report
                            // nothing.
                            int allocate = (int)inProgressDTO.progress;
                            int work = allocate - this.progressWorkCompleted;
                            if (work > 0)
                            {
                                this.requestState.ProgressMonitor.Worked(work);
                                this.progressWorkCompleted += work;
                            }

                            RTCTrace.Msg(TraceLevel.Verbose,
                                string.Format("progressNotificationReceiver: Key = {0}, CallState = {1}, Task = {2}, SubTask = {3}, Cancelled = {4} ",
                                e.key, inProgressDTO.progress.ToString(), inProgressDTO.taskName, inProgressDTO.subTask, inProgressDTO.cancelled.ToString()));
                        }
                        else
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "OnProgressNotification:Operation Cancellation Request for key " + e.key);
                            try
                            {
                                // Notifications can keep arriving after cancellation, so the abort
                                // is issued only once.
                                if (!this.requestedAborted)
                                {
                                    // kill the other side
                                    this.requestState.RequestCanceled = true;
                                    this.requestedAborted = true;
                                    // let him know he's been axed
                                    this.requestState.Request.Abort();
                                }
                            }
                            catch (Exception ex)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "OnProgressNotification: Caught Exception in closing the stream." + ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "progressNotificationReceiver: Caught Exception in CallState Call back" + ex);
                    }
                }
            }
        }

        /// <summary>
        /// A pipe to send the http commands to the daemon
        /// </summary>
        private readonly DaemonConnection connection;

        /// <summary>
        /// Create a transparent proxy to make remote calls to the daemon.
        ///
        /// @param T The type/interface to implement with the proxy.
        /// @param connection The noncendent repository REST connection
        /// that provides HTTP endpoint information.
        /// @returns an object that implements T that uses the HTTP
        /// endpoint to make remote calls to the daemon.
        /// </summary>
        public static T CreateDaemonProxy<T>(DaemonConnection connection)
        {
            // The returned object implements T, and each interface call on it becomes a REST
            // request through this proxy.
            return (T)new FSDaemonRestInvocationProxy(typeof(T), connection).GetTransparentProxy();
        }

        /// <summary>
        /// Create a proxy for the given connection.
        /// </summary>
        /// <param name="connection">the daemon connection for the sandbox.</param>
        public FSDaemonRestInvocationProxy(Type myType, DaemonConnection connection)
            : base(myType)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Provides a base URI to use for the method calls in a REST
        /// invocation.
        /// </summary>
        /// <returns>the base connection URI as a string</returns>
        protected override string GetBaseURI()
        {
            // ConnectionInfo stays null until the daemon connection has been established. Calls
            // made before then fail with a transport exception that names the file area.
            if (this.connection.ConnectionInfo == null)
            {
                throw new RestTransportException(
                    string.Format(FilesystemServiceResources.FSDaemonRestInvocationProxy_error_not_started_correctly,
                                  connection.LocalFileArea));
            }

            return this.connection.ConnectionInfo.BaseURI;
        }

        /// <summary>
        /// Add extra bits of connection configuration like progress
        /// notification and the secret key.
        /// </summary>
        /// <param name="rs">the request state</param>
        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            ProgressState state = rs.Data as ProgressState;
            // The listener is registered only when there is both a ProgressState and a monitor.
            // EndCall removes it under the same condition, so registration and removal stay
            // paired.
            if (state != null && rs.ProgressMonitor != null)
            {
                rs.Request.Headers.Set("X-Request-Progress", state.ProgressKey);
                this.connection.NotificationChannel.AddListener(state.ProgressKey, state.OnProgressNotification);
            }

            if (this.connection.ConnectionInfo != null)
            {
                // The daemon's secret key goes with every request once connection information is
                // known.
                rs.Request.Headers.Set("X-Secret-Key", this.connection.ConnectionInfo.Key);
            }
            WebRequestInvocationProxy.SetClientVersionHeaderValue(rs.Request);

            //passing blank in user-agent makes RTC VS service not aware that its from eclipse or from the command line
            //hence this string is sent for all the clients
            rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";
        }

        /// <summary>
        /// Perform small bits of setup before the call gets going, like
        /// initialize the progress notification and call the superclass
        /// to do the actual network activity.
        /// </summary>
        /// <param name="rs">the state of the request to process</param>
        protected override void InitializeCall(RequestState rs)
        {
            ProgressState state = new ProgressState(rs);
            rs.Data = state;
            //if the channel has not been initialized initialize it here
            if (connection.IsConnected)
            {
                if (rs.ProgressMonitor != null)
                {
                    // With the channel already connected, 110 units are allotted. Otherwise 210
                    // units are allotted, 110 of them for starting the channel.
                    rs.ProgressMonitor.BeginWork(string.Empty, 110);
                }
                return;
            }
            IProgressMonitor channelMonitor = null;
            // extra time to cover starting up the connection channel with daemon
            if (rs.ProgressMonitor != null)
            {
                rs.ProgressMonitor.BeginWork(string.Empty, 210);
                channelMonitor = new SubProgressMonitor(rs.ProgressMonitor, 110);
            }
            // Start receives a null monitor when the request has none.
            connection.Start(channelMonitor);
        }

        /// <summary>
        /// Clean up when the communication is done. If we got a
        /// communication failure, it may be due to the server being
        /// logged off. Attempt to log off and retry communications
        /// if this is the case by invoking the superclass to
        /// process the call with a new request.
        ///
        /// Whether this works or not, the thrown exception is
        /// preserved and the last RequestState is what we expect
        /// to be active after this method, so that expectations
        /// for exceptions after a call complete are preserved.
        /// </summary>
        /// <param name="rs">the state of the request being processed</param>
        protected override void EndCall(RequestState rs)
        {
            IProgressMonitor monitor1 = rs.ProgressMonitor;
            var thrown = rs.ThrownException;

            // Check if the exception type is RemoteException and hence
            // the remote exception type can be retrieved
            bool isRemoteException = false;
            ITeamRepository repo = null;
            if (thrown is TeamRepositoryException)
            {
                String uri = (thrown as TeamRepositoryException).RemoteRepositoryUri;
                if (!String.IsNullOrEmpty(uri))
                {
                    isRemoteException = true;
                    // If the uri is not empty there is a remote component server
                    // hence obtaining the repo
                    repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(uri);
                }
            }
            // If the exception is the remote exception see if the repo
            // is not logged in.
            // if yes, relogin and retry
            if (isRemoteException && repo != null)
            {
                // Retries only when the repository has lost its login. Each request is retried at
                // most once, because the retry is marked IsRetry, and never after a cancel.
                if (repo.State == TeamRepositoryState.LOGGED_OUT || repo.State == TeamRepositoryState.LOGGING_IN)
                {
                    if (!rs.IsRetry && !rs.RequestCanceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("FSDaemonRestInvcationProxy::EndCall: Request {0}: Authentication required, retrying...", rs.RequestId));

                        IProgressMonitor retry_monitor = null;
                        if (monitor1 != null)
                        {
                            monitor1.Subtask = FilesystemServiceResources.RetryingCall;
                            // The retry's progress is one unit of the original monitor.
                            retry_monitor = new SubProgressMonitor(monitor1, 1);
                        }

                        RequestState newRS = new RequestState(rs.MethodCallMessage, retry_monitor);
                        try
                        {
                            newRS.IsRetry = true;
                            //This is an extra step to confirm whether the repo is
                            // logged out before calling reauthenticate
                            if (repo.CanReauthenticate())
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "EndCall: authentication required, reautheticating");
                                if (monitor1 != null)
                                {
                                    monitor1.Subtask = FilesystemServiceResources.LoggingIn;
                                }
                                repo.ReAuthenticate();
                            }
                            // A nested EndCall runs for the retry, but IsRetry stops it from
                            // retrying again.
                            this.PerformRequest(newRS);

                            // replace the exception and results from the call
                            rs.ThrownException = newRS.ThrownException;
                            rs.ReturnObject = newRS.ReturnObject;
                            if (newRS.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning,
                                string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}",
                                                    newRS.RequestId, newRS.ThrownException));
                            }
                        }
                        finally
                        {
                            newRS.Clear();
                        }
                    }
                }
            }

            // Runs whether or not a retry happened, removing the listener registered in
            // ConfigureRequest.
            ProgressState state = rs.Data as ProgressState;
            if (state != null && rs.ProgressMonitor != null)
            {
                this.connection.NotificationChannel.RemoveListener(state.ProgressKey, state.OnProgressNotification);
            }
            if (monitor1 != null)
            {
                monitor1.Done();
            }
        }

        /// <summary>
        /// Convert the errors from weird remote exceptions to standard
        /// response messages to make them a little easier for the
        /// clients to display in a meaningful way.
        /// </summary>
        /// <param name="status">the status from the web response</param>
        /// <param name="httpWebResponse">the actual web response</param>
        /// <param name="uri">the URI the request was trying to reach</param>
        /// <returns>an exception based on information from the response</returns>
        protected override TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse,
                                                                string uri)
        {
            TeamRepositoryException tre;
            tre = base.ProcessError(status,httpWebResponse, uri);
            // A NotLoggedInException is only logged here. The exception goes back unchanged, and
            // EndCall decides whether to retry.
            if (string.Equals("com.ibm.team.repository.common.NotLoggedInException",
                              tre.RemoteExceptionType))
            {
                RTCTrace.Msg(TraceLevel.Warning, "FSDaemonRestInvocationProxy: Daemon timed out on the repository log in " + tre.ToString());
            }
            return tre;
        }
    }
}
