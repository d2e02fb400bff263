/*
 * Contract for publishing and subscribing to project-area connect, disconnect, login, logout and
 * refresh notifications, plus a workspace refresh trigger. Each event has a matching Raise method
 * that takes the list of affected project areas.
 */
namespace com.ibm.team.process.common.events
{
    using System;

    public interface IProcessEventMediator
    {
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut;

        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed;

        /// <summary>
        /// Signals a workspace refresh; this contract declares no event for it, so subscription
        /// happens elsewhere.
        /// </summary>
        void OnWorkspaceGroupsRefreshed();

        void RaiseProjectAreasConnected(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasDisconnected(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasLoggedIn(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasLoggedOut(ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasRefreshed(ProjectAreaOperationEventArgs args);
    }
}
