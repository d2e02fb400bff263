/*
 * Single shared hub that fans out project-area lifecycle notifications and a workspace refresh
 * signal to subscribers. Callers get the one instance through DefaultInstance and subscribe to its
 * events, and producers call the matching Raise method with a ProjectAreaOperationEventArgs. Each
 * Raise logs its start and end at Info level and invokes handlers one at a time. A handler that
 * throws is logged as a Warning and the remaining handlers still run. The workspace refresh event
 * is static, so its subscribers attach to the class rather than to the instance.
 */
namespace com.ibm.team.process.common.events
{
    using System;
    using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

    public class ProcessEventMediator : IProcessEventMediator
    {
        /// <summary>
        /// Created lazily on first access to DefaultInstance and then kept for the life of the
        /// process.
        /// </summary>
        private static ProcessEventMediator instance = null;

        /// <summary>
        /// Dedicated lock object so that concurrent first calls to DefaultInstance create only one
        /// instance.
        /// </summary>
        private static object lockInstance = new object();

        //Event Handler for Workspace Refresh
        public static event Action WorkspaceGroupsRefreshed;
        /// <summary>
        /// Private so that DefaultInstance is the only way to get an instance.
        /// </summary>
        private ProcessEventMediator()
        {
        }

        /// <summary>
        /// Uses the static event, so handlers registered on the class are called no matter which
        /// instance triggers this method.
        /// </summary>
        public void OnWorkspaceGroupsRefreshed()
        {
            if (WorkspaceGroupsRefreshed != null)
            {
                // GetInvocationList takes a snapshot, so handlers added or removed during the loop
                // do not affect this raise.
                foreach (Delegate a in WorkspaceGroupsRefreshed.GetInvocationList())
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException;
                        // ex.ToString still includes the inner exception in the log.
                        a.DynamicInvoke();
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::WorkspaceGroupsRefreshed: Error responding to Workspace refesh : " + ex.ToString());
                    }
                }
            }
        }
        public static ProcessEventMediator DefaultInstance
        {
            get
            {
                // The check and the creation happen together under the lock, so two threads cannot
                // both see null and create two instances.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessEventMediator();
                    }
                }
                // After the first call the field never changes, so reading it outside the lock
                // returns the same instance.
                return instance;
            }
        }

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected;

        /// <summary>
        /// Handlers receive this mediator as sender and the same args object, so a change one
        /// handler makes to its list is visible to the handlers after it.
        /// </summary>
        public void RaiseProjectAreasConnected(ProjectAreaOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasConnected: Raising Project area connect");
            if (ProjectAreasConnected != null)
            {
                // Invoking each delegate on its own keeps one failing subscriber from stopping the
                // rest; invoking the event directly would stop at the first exception.
                foreach (Delegate ev in ProjectAreasConnected.GetInvocationList())
                {
                    try
                    {
                        ev.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        // Logged at Warning, so the failure only appears when one of the two trace
                        // switches is at Warning or higher.
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasConnected: Error responding to project area connect : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasConnected: Completed Project area connect");
        }

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected;

        /// <summary>
        /// Raises the event named ProjectAreaDisconnected (singular); it follows the same
        /// per-handler pattern as the connect path.
        /// </summary>
        public void RaiseProjectAreasDisconnected(ProjectAreaOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasDisconnected: Raising Project area disconnect");
            if (ProjectAreaDisconnected != null)
            {
                foreach (Delegate ev in ProjectAreaDisconnected.GetInvocationList())
                {
                    try
                    {
                        ev.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasDisconnected: Error responding to project area disconnect : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasDisconnected: Completed Project area disconnect");
        }

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn;

        /// <summary>
        /// Same pattern as the connect path, applied to the login event.
        /// </summary>
        public void RaiseProjectAreasLoggedIn(ProjectAreaOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Raising Project area login");
            if (ProjectAreasLoggedIn != null)
            {
                foreach (Delegate ev in ProjectAreasLoggedIn.GetInvocationList())
                {
                    try
                    {
                        ev.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Error responding to project area log in : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Completed Project area login");
        }

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut;

        /// <summary>
        /// Raises the event named ProjectAreaLoggedOut (singular), with the same per-handler error
        /// logging.
        /// </summary>
        public void RaiseProjectAreasLoggedOut(ProjectAreaOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Raising Project area logout");
            if (ProjectAreaLoggedOut != null)
            {
                foreach (Delegate ev in ProjectAreaLoggedOut.GetInvocationList())
                {
                    try
                    {
                        ev.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Error responding to project area log out : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Completed Project area logout");
        }

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed;

        /// <summary>
        /// Same pattern, applied to the refresh event.
        /// </summary>
        public void RaiseProjectAreasRefreshed(ProjectAreaOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreaRefreshed: Raising Project area refresh");
            if (ProjectAreasRefreshed != null)
            {
                foreach (Delegate ev in ProjectAreasRefreshed.GetInvocationList())
                {
                    try
                    {
                        ev.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasRefreshed: Error responding to project area refresh : " + ex.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasRefreshed: Completed Project area refresh");
        }

    }

    /// <summary>
    /// Carries the affected project areas to subscribers of every mediator event.
    /// </summary>
    public class ProjectAreaOperationEventArgs : EventArgs
    {
        private System.Collections.Generic.List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreas;

        /// <summary>
        /// Returns the stored list itself rather than a copy, so callers share one list with the
        /// producer and with every other handler.
        /// </summary>
        public System.Collections.Generic.List<com.ibm.team.process.common.ProjectAreaWorkingCopy> GetProjectAreas()
        {
            return this.projectAreas;
        }

        public ProjectAreaOperationEventArgs(System.Collections.Generic.List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projs)
        {
            this.projectAreas = projs;
        }
    }
}
