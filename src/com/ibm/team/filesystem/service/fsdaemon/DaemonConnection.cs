using System;
using System.Diagnostics;
using com.ibm.team.filesystem.service.resources;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// The connection of one sandbox to its daemon. Start has FilesystemDaemonController find or
    /// start the daemon for the sandbox, opens the notification channel to it and then raises
    /// Connected; Stop raises Disconnecting (while calls can still be made), closes the channel
    /// and has the controller forget the daemon. REST proxies (FSDaemonRestInvocationProxy) take
    /// the base URI and key from ConnectionInfo, and start the connection when it isn't.
    /// </summary>
    public class DaemonConnection
    {
        private readonly object startLock = new object();
        private FSDClientNotificationChannel channel;

        public DaemonConnection(string sandbox)
        {
            this.LocalFileArea = sandbox;
        }

        /// <summary>Raised once the daemon is reached and the channel is open.</summary>
        public event ProgressMonitorEventHandler<EventArgs> Connected;

        /// <summary>Raised before the connection is closed.</summary>
        public event ProgressMonitorEventHandler<EventArgs> Disconnecting;

        public string LocalFileArea { get; private set; }

        /// <summary>Where the daemon listens and its key; null until started.</summary>
        public FSDaemonConnectionInfo ConnectionInfo { get; private set; }

        public IClientNotificationChannel NotificationChannel
        {
            get { return channel; }
        }

        public bool IsConnected
        {
            get { return ConnectionInfo != null && channel != null && channel.IsActive; }
        }

        public void Start(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_start, 10);
            try
            {
                lock (startLock)
                {
                    if (IsConnected)
                    {
                        return;
                    }
                    FilesystemDaemonController controller = FilesystemDaemonController.DefaultInstance;
                    controller.StartDaemon(LocalFileArea, new SubProgressMonitor(monitor, 8));
                    FSDaemonConnectionInfo info = controller.GetDaemonConnectionInfo(LocalFileArea);
                    if (info == null)
                    {
                        throw new com.ibm.team.filesystem.common.FSDaemonConnectionException(
                            string.Format(FilesystemServiceResources.FSDaemonRestInvocationProxy_error_not_started_correctly, LocalFileArea));
                    }
                    FSDClientNotificationChannel newChannel = new FSDClientNotificationChannel(info);
                    newChannel.Start();
                    this.channel = newChannel;
                    this.ConnectionInfo = info;
                    controller.AddNotificationChannel(LocalFileArea, newChannel);
                    RTCTrace.Msg(TraceLevel.Warning, "DaemonConnection: connected " + LocalFileArea + " to " + info);
                }
                Raise(Connected, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void Stop(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemServiceResources.FilesystemDaemon_operation_stop, 10);
            try
            {
                if (IsConnected)
                {
                    Raise(Disconnecting, new SubProgressMonitor(monitor, 5));
                }
                lock (startLock)
                {
                    if (channel != null)
                    {
                        channel.Stop();
                    }
                    ConnectionInfo = null;
                    FilesystemDaemonController.DefaultInstance.StopDaemon(LocalFileArea, new SubProgressMonitor(monitor, 5));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        private void Raise(ProgressMonitorEventHandler<EventArgs> handlers, IProgressMonitor monitor)
        {
            if (handlers == null)
            {
                ProgressMonitorUtil.Done(monitor);
                return;
            }
            MultiStatus status = new MultiStatus(string.Empty);
            ProgressMonitorEvents.RaiseEvent(handlers.GetInvocationList(), this, EventArgs.Empty, monitor, status);
            if (status.Severity != Severity.OK)
            {
                RTCTrace.Msg(TraceLevel.Warning, status);
            }
        }
    }
}
