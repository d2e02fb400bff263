using System;
using System.Linq;
using csc = com.ibm.team.filesystem.common;
using repo = com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Mediator class that would manage all the different events that need to be notified from Filesystem-core to the Filesystem-Explorer
    /// and vise-versa
    /// </summary>
    public class FilesystemEventMediator
    {
        private static FilesystemEventMediator instance = null;
        private static object lockInstance = new object();
        private FilesystemEventMediator()
        {
        }
        /// <summary>
        /// Singleton for the event instance.
        /// </summary>
        public static FilesystemEventMediator DefaultInstance
        {
            get
            {
                // Same lock-then-create singleton pattern as the history manager.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Event fired when an existing sandbox is reconnected
        /// </summary>
        public event EventHandler<SandboxEventArgs> SandboxReconnected;

        /// <summary>
        /// method used to fire the SandboxReconnected Event
        /// </summary>
        /// <param name="sandbox"></param>
        public void OnSandboxReconnected(csc.SandboxWorkingCopy sandbox)
        {
            // Each On method checks for subscribers first, so raising an event with no listeners
            // does nothing. The check and the call read the field separately, so an unsubscribe on
            // another thread in between can make the call throw.
            if (this.SandboxReconnected != null)
            {
                this.SandboxReconnected(this, new SandboxEventArgs(sandbox));
            }
        }

        /// <summary>
        /// Event fired when a sandbox is created and connected.
        /// </summary>
        public event EventHandler<SandboxEventArgs> SandboxConnected;

        /// <summary>
        /// method used to fire the SandboxConnectedEvent
        /// </summary>
        /// <param name="sandbox"></param>
        public void OnSandboxConnected(csc.SandboxWorkingCopy sandbox)
        {
            if (this.SandboxConnected != null)
            {
                this.SandboxConnected(this, new SandboxEventArgs(sandbox));
            }
        }

        /// <summary>
        /// Event fired when a sandbox is disconnected
        /// </summary>
        public event EventHandler<SandboxEventArgs> SandboxDisconnected;

        /// <summary>
        /// method used to fire the sandboxdisconnectedEvent
        /// </summary>
        /// <param name="sandbox"></param>
        public void OnSandboxDisconnected(string sandbox)
        {
            if (this.SandboxDisconnected != null)
            {
                // Removal-style events receive only a name, so listeners get a new working copy
                // built from that name rather than the stored one.
                this.SandboxDisconnected(this, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }

        /// <summary>
        /// Event fired when a sandbox is Removed.
        /// </summary>
        public event EventHandler<SandboxEventArgs> SandboxRemoved;

        /// <summary>
        /// method used to fire the SandboxRemovedEvent
        /// </summary>
        /// <param name="sandbox"></param>
        public void OnSandboxRemoved(string sandbox)
        {
            if (this.SandboxRemoved != null)
            {
                this.SandboxRemoved(this, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }

        /// <summary>
        /// Event fired when User Logs in to a Sandbox
        /// </summary>
        public event EventHandler<SandboxLoginEventArgs> SandboxLoggedIn;

        /// <summary>
        /// method used to fire the SandboxLoggedInEvent
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="repository"></param>
        public void OnSandboxLoggedIn(string sandbox, repo.common.ITeamRepository repository)
        {
            if (SandboxLoggedIn != null)
            {
                SandboxLoggedIn(this, new SandboxLoginEventArgs(sandbox, repository));
            }
        }
        /// <summary>
        /// Event fired when a filter has been selected on a sandbox
        /// </summary>
        public event EventHandler<SandboxWorkspaceActivityEventArgs> StoreFilterData;

        /// <summary>
        /// method used to fire the StoreFilterData Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="sandbox"></param>
        /// <param name="componentIds"></param>
        /// <param name="filter"></param>
        public void OnStoreFilterData(object sender, string sandbox, string[] componentIds, int filter)
        {
            // The sender is passed through rather than this, so handlers can tell which component
            // raised the event.
            if (this.StoreFilterData != null)
            {
                this.StoreFilterData(sender, new SandboxWorkspaceActivityEventArgs(sandbox, componentIds, filter));
            }
        }

        /// <summary>
        /// Event fired when a previously untracked workspace is tracked
        /// </summary>
        public event EventHandler<SandboxWorkspaceActivityEventArgs> TrackWorkspace;

        /// <summary>
        /// method used to fire the TrackWorkspace Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="repositoryURI"></param>
        /// <param name="sandbox"></param>
        /// <param name="workspaceId"></param>
        public void OnTrackWorkspace(object sender, string repositoryURI, string sandbox, string workspaceId)
        {
            if (this.TrackWorkspace != null)
            {
                // Uses the three-string constructor, so only trackedWorkspace is set on the
                // arguments; filterData stays null.
                this.TrackWorkspace(sender, new SandboxWorkspaceActivityEventArgs(repositoryURI, sandbox, workspaceId));
            }
        }

        /// <summary>
        /// Event fired when a previously tracked repository/workspace is untracked
        /// </summary>
        public event EventHandler<SandboxWorkspaceActivityEventArgs> DoNotTrackWorkspace;

        /// <summary>
        /// method used to fire the DoNotTrackWorkspace Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="repositoryURI"></param>
        /// <param name="sandbox"></param>
        /// <param name="workspaceId"></param>
        public void OnDoNotTrackWorkspace(object sender, string repositoryURI, string sandbox, string workspaceId)
        {
            if (this.DoNotTrackWorkspace != null)
            {
                this.DoNotTrackWorkspace(sender, new SandboxWorkspaceActivityEventArgs(repositoryURI, sandbox, workspaceId));
            }
        }

        /// <summary>
        /// Event fired when a new changeset is added
        /// </summary>
        public event EventHandler<NewChangeSetAddedEventArgs> NewChangeSetAdded;

        /// <summary>
        /// method used to fire the NewChangeSetAdded Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="repositoryURI"></param>
        /// <param name="changeSetId"></param>
        /// <param name="componentId"></param>
        /// <param name="workspaceId"></param>
        public void OnNewChangeSetAdded(object sender, string repositoryURI, string changeSetId, string componentId, string workspaceId)
        {
            if (this.NewChangeSetAdded != null)
            {
                this.NewChangeSetAdded(sender, new NewChangeSetAddedEventArgs(changeSetId, componentId, workspaceId, repositoryURI));
            }
        }

        /// <summary>
        /// Event Fired when any Sync,Load,Unload or Advance load Operation is finished.
        /// </summary>
        public event EventHandler<SandboxEventArgs> LoadedUnloadedElements;

        /// <summary>
        /// Method used to fire the LoadedUnloadedElements Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="sandbox"></param>
        public void OnElementsLoadedUnloaded(object sender, string sandbox)
        {
            if(this.LoadedUnloadedElements != null)
            {
                this.LoadedUnloadedElements(sender, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }
    }
}
