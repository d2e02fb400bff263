using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.events;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts
{
    public class TeamArtifactTWDataProvider {

        private int numOfProjectAreas;  // *Not* thread safe variable.  When updating this variable be sure to use the lock instance. 
        private TreeItems items;
        private TreeItem repoItem = null;
        private TreeItem FeedItem = null;
        private TreeItem myTeamAreas = null;
        
        private bool subscribed = false; // if the model has subscribed to the process event

        private ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();

        private IProcessClient processClient = ProcessFactory.GetProcessClient();

        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();

        private IProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;

        private FeedsEventMediator feedsEventMediator = FeedsEventMediator.DefaultInstance;

        // for monitoring add and remove projects
        private DomainUpdateEventMediator domainUpdateEventMediator = DomainUpdateEventMediator.DefaultInstance;

        private DummyHandle repoConnHandle = new DummyHandle();
        private readonly int DEFAULT_INDEX = -1;
        
        // used for locking the instance, so that there is no potential deadlock (see defect 87006)()
        private Object lockinstance = new Object();

        // for monitoring authentication errors
        private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

        public TeamArtifactTWDataProvider()
        {
            items = new TreeItems();
            items.Clear();

            // Add listeners
            mediator.RepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
            mediator.RepositoryLoggingIn += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggingIn);
            mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggedIn);
            mediator.RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggedOut);
            mediator.RepositoryLoginError += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoginError);
            mediator.RepositoryLoginCanceled += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoginCancel);
            mediator.RepositoryConnectionPropertiesChanged += new EventHandler<RepositoryOperationEventArgs>(RepositoryPropertiesChanged);

            // Add project area connection event listeners
            processEventMediator.ProjectAreasConnected += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaConnected);
            processEventMediator.ProjectAreaDisconnected += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaDisconnected);
            processEventMediator.ProjectAreaLoggedOut += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaLoggedOut);
            processEventMediator.ProjectAreasLoggedIn += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaLoggedIn);
            processEventMediator.ProjectAreasRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreaRefreshed);

            // Monitoring authentication errors
            transportMediator.ScmLoginError += new EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);

            // for feeds updates view
            feedsEventMediator.RefreshFeeds += new EventHandler<FeedsEventArgs>(RefreshFeeds);
            feedsEventMediator.ChannelStatusChanged += new EventHandler<ChannelEventArgs>(UpdateFeedTitle);
            feedsEventMediator.NewsUnreadCountChanged += new EventHandler<NewsEventArgs>(UpdateFeedTitle);
            feedsEventMediator.ChannelAdded += new EventHandler<ChannelEventArgs>(AddChannel);
            feedsEventMediator.ChannelRemoved += new EventHandler<ChannelEventArgs>(RemoveChannel);

            // for domain add/remove events
            domainUpdateEventMediator.DomainAdded += new EventHandler<DomainUpdateEventArgs>(Domain_Added);
            domainUpdateEventMediator.DomainRemoved += new EventHandler<DomainUpdateEventArgs>(Domain_Removed);

            // subscribe to collapse events for all nodes
            ProcessUIEventMediator.DefaultInstance.CollapseAllNodes += new EventHandler(CollapseAllNodes);
            
            // Handlers are attached before the first populate, so an event raised during
            // population already reaches this instance.
            PopulateTreeViewItems();

            // Fires the feeds initialized event. Feed setup lives with the feeds tab because this
            // provider may be constructed after feed updates have already started.
            InitializeFeedFilters();

        }

        public TreeItems GetItems()
        {
            return items;
        }

        /// <summary>
        /// Initiates build of the team artifact tree.
        /// </summary>
        private void PopulateTreeViewItems()
        {
            // Order matters: the repository connections node must be added first so it sits at
            // index 0, and project areas must follow it directly, because AddProjectArea scans
            // items from index 1 up to numOfProjectAreas. Feeds and my team areas are added after
            // the project areas.
            PopulateRepoConnectionTreeItems();

            PopulateProjectAreaTreeItems();

            // Listeners get the tree once repositories and project areas are in place but before
            // the feeds and my team areas nodes exist.
            ProcessUIEventMediator.DefaultInstance.RaiseTeamArtifactsLoaded(new com.ibm.team.foundation.ui.events.TreeLoadedEventArgs(items));

            PopulateFeedTreeItems();

            PopulateMyTeamAreasItems();
        }

        /// <summary>
        /// Builds the list of all the current repository connections.
        /// </summary>
        private void PopulateRepoConnectionTreeItems()
        {
            // The node is created only once per tree build; later calls only refill its children.
            if (repoItem == null)
            {
                repoItem = new TATreeItem(TeamArtifactsResources.REPOSITORY_CONNECTIONS_TITLE, TATreeItemType.REPOSITORY_CONNECTIONS_ROOT, null, repoConnHandle);
                items.Add(repoItem);
            }
            PopulateRepoObjects();
        }

        /// <summary>
        /// Build list of individual repository connections.
        /// </summary>
        private void PopulateRepoObjects()
        {
            // Children are cleared before the refill, so calling this again does not duplicate
            // repository entries.
            repoItem.Clear();
            List<ITeamRepository> repos = new List<ITeamRepository>(teamRepositoryClient.GetTeamRepositories());
            if (repos != null && repos.Count > 0)
            {
                foreach (com.ibm.team.repository.common.ITeamRepository iTeamRepository in repos)
                {
                    AddARepositoryObject(iTeamRepository);
                }
            }
        }

        /// <summary>
        /// initialize feed filters
        ///       
        /// note: as the backend core feeds plugin is implementing it's model as a singleton, we have
        ///       chosen to follow the same paradigm in the TA plugin.  Consequenly, this class is instantiated
        ///       in the TeamArtifactsView tab constructor; but there is no guarantee when the constructor
        ///       will be called.  For example, it is possible for an update comes in before the TA view
        ///       is opened; as a result we need to move feed initialization and event registration in
        ///       FeedsContent (feed tab).
        ///       see defects 160343 and 153557
        /// </summary>
        private void InitializeFeedFilters()
        {
            FeedHelper.FireFeedsInitializedEvent();
        }

        /// <summary>
        /// Builds a representative repository connection tree item for the specified TeamRepository.
        /// </summary>
        /// <param name="repo">Repository for which the TreeItem is to create.</param>
        private void AddARepositoryObject(ITeamRepository repo)
        {
            String repoDisplayName = repo.ConnectionInfo.DisplayName;
            TATreeItem repoObj = null;

            // Every state other than LOGGED_IN, including logging in or cancelled, gets the logged
            // out image. The error marker is shown only when the repository is NOT_LOGGED_IN and
            // has an error state.
            if (repo.State != TeamRepositoryState.LOGGED_IN)
            {
                Uri uri = ProcessImageCollection.GetImageUri("repository_rep.gif");
                repoObj = new TATreeItem(repoDisplayName, TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT, uri, repoItem, repo, false);

                // Check to see if the repository is in a logged out state but has an associated error
                if (repo.ErrorState != TeamRepositoryErrorState.ERROR_STATE_NONE && repo.State == TeamRepositoryState.STATE_LOGGED_OUT)
                {
                    repoObj.UpdateRepositoryState(false, false, true, true, false, repo.ErrorMessage);
                }
            }
            else
            {
                Uri uri = ProcessImageCollection.GetImageUri("repository_logged_in.gif");
                repoObj = new TATreeItem(repoDisplayName, TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT, uri, repoItem, repo, true);
            }

            // Inserted in sort order rather than appended, so the repository list stays sorted as
            // connections are added.
            repoItem.InsertBySortAttribute(repoObj);
        }

        /// <summary>
        /// Retrieves all the connected Project Areas for all the repository connections.
        /// </summary>
        private void PopulateProjectAreaTreeItems()
        {
            List<ProjectAreaWorkingCopy> paList = processClient.GetConnectedProjectAreas();
            AddProjectAreas(paList);
        }

        /// <summary>
        /// Builds a list of all the current feed connections.
        /// </summary>
        private void PopulateFeedTreeItems()
        {
            if (FeedItem == null)
            {
                FeedItem = new TATreeItem(com.ibm.team.process.ui.teamartifacts.resources.TeamArtifactsResources.FEEDS_TITLE, TATreeItemType.FEEDS_ROOT, null);
                items.Add(FeedItem);
            }
            PopulateFeedObjects(ref FeedItem);
        }

        /// <summary>
        /// Build list of individual feeds connections.
        /// </summary>
        private void PopulateFeedObjects(ref TreeItem parent)
        {
            // Clears and fills FeedItem even though a parent is passed in; callers always pass
            // FeedItem. When the feed model does not exist yet, the node is left empty.
            FeedItem.Clear();

            // get feed model
            FeedModel feedModel = FeedModel.DefaultInstance;
            if (feedModel == null) return;  // just return if feeds model isn't instantiated yet

            // add items
            foreach(Channel channel in feedModel.GetChannels().GetInternalContents()) {                            
                // DEFAULT_INDEX makes AddChannel insert by sort attribute with no explicit
                // position.
                AddChannel(channel, DEFAULT_INDEX, parent);
            }
        }

        /// <summary>
        /// Populate the my team area items in the tree
        /// </summary>
        private void PopulateMyTeamAreasItems()
        {
            // The node and its placeholder child are created only when absent. The subscribed flag
            // keeps the member change handlers from being attached again when a redraw recreates
            // the node, because they read the myTeamAreas field at event time.
            if (myTeamAreas == null)                
            {
                var rootFacade = new MyTeamAreaRootDummyHandle();
                myTeamAreas = new TATreeItem(TeamArtifactsResources.MY_TEAM_AREAS_TITLE, TATreeItemType.MY_TEAM_AREA_ROOT, null, rootFacade);
                myTeamAreas.Add(new UnresolvedChildrenPlaceholderItem (myTeamAreas));

                items.Add(myTeamAreas);
                if (!subscribed)
                {
                    // subscribe to member change events
                    processEventMediator.ProjectAreasLoggedIn += new EventHandler<ProjectAreaOperationEventArgs>(MyTeamAreas_ProjectAreaLoggedIn);                    
                    processEventMediator.ProjectAreaLoggedOut += new EventHandler<ProjectAreaOperationEventArgs>(MyTeamAreas_ProjectAreaLoggedOut);
                    processEventMediator.ProjectAreaDisconnected += new EventHandler<ProjectAreaOperationEventArgs>(MyTeamAreas_ProjectAreaDisconnected);
                    processEventMediator.ProjectAreasRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(MyTeamAreas_ProjectAreasRefreshed);

                    subscribed = true;
                }
            }
        }

        private void MyTeamAreas_ProjectAreasRefreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            // A refresh removes and then re-adds the team areas, so entries for changed project
            // areas are rebuilt rather than kept stale.
            MyTeamAreasManager.Instance.RemoveMyTeamAreas(myTeamAreas, e);
            MyTeamAreasManager.Instance.AddMyTeamAreas(myTeamAreas, e);
        }

        private void MyTeamAreas_ProjectAreaLoggedIn(object sender, ProjectAreaOperationEventArgs e)
        { 
            MyTeamAreasManager.Instance.AddMyTeamAreas(myTeamAreas, e);
        }

        private void MyTeamAreas_ProjectAreaLoggedOut(object sender, ProjectAreaOperationEventArgs e)
        { 
            MyTeamAreasManager.Instance.RemoveMyTeamAreas(myTeamAreas, e);
        }


        private void MyTeamAreas_ProjectAreaDisconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            MyTeamAreasManager.Instance.RemoveMyTeamAreas(myTeamAreas, e);            
        }

        private void Domain_Added(object sender, DomainUpdateEventArgs e)
        {
            RedrawTeamArtifactsView();
        }

        private void Domain_Removed(object sender, DomainUpdateEventArgs e)
        {
            RedrawTeamArtifactsView();
        }

        /// <summary>
        /// Refreshes the team artifact tree
        /// </summary>
        private void RedrawTeamArtifactsView()
        {
            // Everything is rebuilt from scratch. The cached node fields and the project area
            // count are reset so the populate methods create new root nodes instead of refilling
            // nodes that are no longer in items.
            lock (items)
            {
                items.Clear();

                repoItem = null;
                FeedItem = null;
                myTeamAreas = null ;
                numOfProjectAreas = 0;
                // Raises TeamArtifactsLoaded again while the items lock is held, so handlers of
                // that event run inside the lock.
                PopulateTreeViewItems();
            }
        }
        /// <summary>
        /// Method for collapsing all nodes.
        /// </summary>
        private void CollapseAllNodes(Object sender, EventArgs e)
        {
            // Only a WPF TreeView sender is handled; any other sender is ignored. Only the top
            // level containers are collapsed, and items with no generated container are skipped.
            if (sender is System.Windows.Controls.TreeView)
            {
                System.Windows.Controls.TreeView tree = sender as System.Windows.Controls.TreeView ;
                foreach (TreeItem item in items)
                {
                    System.Windows.Controls.TreeViewItem treeItem = tree.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TreeViewItem;
                    if (treeItem != null)
                    {
                        treeItem.IsExpanded = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Changes the menu items for a repository connection to reflect the 
        /// new state of the repository connection.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryPropertiesChanged(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                TATreeItem taTreeItem = repoItem.FindSubItem(e.repository) as TATreeItem;
                String name = e.repository.ConnectionInfo.DisplayName;
                taTreeItem.Name = name;

                // Update the repository menu items and images
                // Clear any repository disconnected image that may be present
                taTreeItem.UpdateRepositoryState(false, false, false, false, false, taTreeItem.Name);

                // Update the project areas that are present in this repository and all of their child items
                List<ProjectAreaWorkingCopy> paList = processClient.GetConnectedProjectAreas(e.repository);
                foreach (ProjectAreaWorkingCopy project in paList)
                {
                    // Project areas are told their repository was renamed before their nodes are
                    // rebuilt, so the rebuilt nodes pick up the new name.
                    project.RepositoryNameChanged();
                }
                RefreshProjectAreas(paList);//defect 151044

                // defect 155230: when adding a new repo, this new repo is not showing in team advisor or other views that
                // need to access the repo. Need to refresh towork spaces to fish out any new repo
                RefreshMyWorkspaces();
            }
        }

        /// <summary>
        /// Adds a repository object into the repository connections list.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                AddARepositoryObject(e.repository);
            }
        }
        
        /// <summary>
        /// Removes a repository object from the repository connections list.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                TreeItem itemToRemove = repoItem.FindSubItem(e.repository);
                repoItem.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// 
        /// Currently this is a synchronous login to the repository.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryLoggingIn(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // Synchronous Login has started
                if (e.repository.State == TeamRepositoryState.LOGGED_OUT ||
                    e.repository.State == TeamRepositoryState.LOGGING_IN)
                {
                    TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                    if (itemToFind != null)
                    {
                        TATreeItem loggingInRepoItem = itemToFind as TATreeItem;
                        if (loggingInRepoItem != null)
                        {
                            loggingInRepoItem.UpdateRepositoryState(true, false, false, false, false, loggingInRepoItem.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// 
        /// Currently this is a synchronous login to the repository.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // The node is updated only when the repository has actually reached LOGGED_IN. The
                // error message is cleared and the display name is refreshed.
                if (e.repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    // Synchronous Login has been completed successfully
                    TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                    if (itemToFind != null)
                    {
                        lock (itemToFind)
                        {
                            TATreeItem loggedInRepoItem = itemToFind as TATreeItem;
                            if (loggedInRepoItem != null)
                            {
                                loggedInRepoItem.UpdateRepositoryState(false, true, false, false, false, String.Empty);
                                String repositoryName = e.repository.ConnectionInfo.DisplayName;
                                loggedInRepoItem.Name = repositoryName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryLoginCancel(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // Only a STATE_LOGGED_OUT state updates the node; other states at this event are
                // ignored.
                if (e.repository.State == TeamRepositoryState.STATE_LOGGED_OUT)
                {
                    // Synchronous Login has been cancelled from user input.
                    TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                    if (itemToFind != null)
                    {
                        lock (itemToFind)
                        {
                            TATreeItem loggedInRepoItem = itemToFind as TATreeItem;
                            if (loggedInRepoItem != null)
                            {
                                loggedInRepoItem.UpdateRepositoryState(false, false, false, true, true, String.Empty);
                            }
                        }
                    }
                }
            }
        }
                                
        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// 
        /// Currently this is a synchronous login to the repository.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // This handler acts only when the state reads STATE_LOGGED_OUT. An error state on
                // the repository selects the error marker and message; otherwise the plain logged
                // out look is used.
                if (e.repository.State == TeamRepositoryState.STATE_LOGGED_OUT)
                {
                    // logged out                    
                    TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                    if (itemToFind != null)
                    {
                        lock (itemToFind)
                        {
                            TATreeItem loggedOutRepoItem = itemToFind as TATreeItem;
                            if (loggedOutRepoItem != null)
                            {
                                if (e.repository.ErrorState != TeamRepositoryErrorState.ERROR_STATE_NONE)
                                {
                                    loggedOutRepoItem.UpdateRepositoryState (false, false, true, true, false, e.repository.ErrorMessage);
                                }
                                else
                                { 
                                    loggedOutRepoItem.UpdateRepositoryState(false, false, false, true, false, String.Empty);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// 
        /// Currently this is a synchronous login to the repository.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RepositoryLoginError(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // Synchronous Login has an error
                TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                if (itemToFind != null)
                {
                    TATreeItem errorRepoItem = itemToFind as TATreeItem;
                    if (errorRepoItem != null)
                    {
                        // Uses the same flags as the transport login error handler, so a server
                        // login error and a transport login error look the same on the node.
                        errorRepoItem.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the menu items and image for a repository connection to reflect the  
        /// new state of the repository connection.
        /// 
        /// Currently this is a synchronous login to the repository.
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void transportMediator_ScmLoginError(object sender, FailedRequestEventArgs e)
        {
            if (e.repository != null)
            {
                // Synchronous Login has an error
                TreeItem itemToFind = repoItem.FindSubItem(e.repository);
                if (itemToFind != null)
                {
                    TATreeItem errorRepoItem = itemToFind as TATreeItem;
                    if (errorRepoItem != null)
                    {
                        errorRepoItem.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the menu items for a project area to reflect the new state of the 
        /// project area.
        /// 
        /// The sender argument is a list of updated project areas.
        /// </summary>
        /// <param name="sender">List of updated project areas.</param>
        /// <param name="e">Event arguments for the event.</param>
        void ProjectAreaRefreshed(object sender, ProjectAreaOperationEventArgs e)
        {
            // Each project area event ignores a null argument or a null list. Refreshed, logged in
            // and logged out only update existing nodes; connected adds nodes and disconnected
            // removes them.
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Changes the menu items for a project area to reflect the new state of the 
        /// project area.
        /// 
        /// The sender argument is a list of updated project areas.
        /// </summary>
        /// <param name="sender">List of updated project areas.</param>
        /// <param name="e">Event arguments for the event.</param>
        void ProjectAreaLoggedIn(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Changes the menu items for a project area to reflect the new state of the 
        /// project area.
        /// 
        /// The sender argument is a list of updated project areas.
        /// </summary>
        /// <param name="sender">List of updated project areas.</param>
        /// <param name="e">Event arguments for the event.</param>
        void ProjectAreaLoggedOut(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    RefreshProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Changes the menu items for a project area to reflect the new state of the 
        /// project area.
        /// 
        /// The sender argument is a list of connected project areas.
        /// </summary>
        /// <param name="sender">List of connected project areas. </param>
        /// <param name="e">Event arguments for the event.</param>
        void ProjectAreaConnected(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    AddProjectAreas(paList);
                }
            }
        }
        
        /// <summary>
        /// Changes the menu items for a project area to reflect the new state of the 
        /// project area.
        /// 
        /// The sender argument is a list of disconnected project areas.
        /// </summary>
        /// <param name="sender">List of disconnected project areas.</param>
        /// <param name="e">Event arguments for the event.</param>
        void ProjectAreaDisconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    RemoveProjectAreas(paList);
                }
            }
        }

        /// <summary>
        /// Add a new channel to the channel list.        
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void AddChannel(object sender, ChannelEventArgs e)
        {
            // we get add channel events when subscribing to channels in the feed settings dialog.  As a result
            // we want to make sure that we are not re-adding the same channel again
            if (GetFeedObjectFromUrl(e.Channel.getUrl()) == null) {

                AddChannel(e.Channel, DEFAULT_INDEX, FeedItem);

                // null if invoked by  FeedModel.NotifyChannelListeners; a not null will mean
                // this add event originated from this view.  Therefore expand the feed tree.
                // the only exception to this rule is when a group was subscribed.  In case
                // the group is subscribed and we will be receiving many many add events, avoid
                // expanding the group tree.  This can be done by not setting the chanenel
                if (FeedItem is TATreeItem && e.Tree != null) {
                    TATreeItem paItem = FeedItem as TATreeItem;

                    System.Windows.Controls.TreeViewItem treeItem = (e.Tree.ItemContainerGenerator.ContainerFromItem(paItem)) as System.Windows.Controls.TreeViewItem;
                    if (treeItem != null) {
                        treeItem.IsExpanded = true;
                    }
                }
            }
        }                

        /// <summary>
        /// Add a new channel to the channel list.  Take care of details processing and 
        /// adding items in the right order.     
        /// </summary>
        /// <param name="channel">channel to be restored.</param>
        /// <param name="index">where to restore the item.</param>
        /// <param name="parent">parent tree node</param>
        private void AddChannel(Channel channel, int index, TreeItem parent)
        {
            String name = GetChannelTitle(channel);
            // Any non-null last error counts as an error.
            Boolean hasError = (channel.getLastError() == null) ? false : true;
            FeedTreeItem item = new FeedTreeItem(name, parent, channel, hasError);

            // Unread channels are shown in bold from the start, matching UpdateFeedTitle.
            if (channel.getUnreadCount() > 0)
            {
                item.FontWeight = System.Windows.FontWeights.Bold;
            }

            // Locks on the feeds root node, so inserts here and removals in RemoveChannel are
            // serialized.
            lock (FeedItem)
            {
                // A position greater than DEFAULT_INDEX (-1) is passed on to the sorted insert; -1
                // or lower means no position is given.
                if (index > DEFAULT_INDEX)
                {
                    parent.InsertBySortAttribute(item, index);                    
                }
                else
                {
                    parent.InsertBySortAttribute(item);
                }
            }
        }

        /// <summary>
        /// Remove a channel from the channel list.   
        /// </summary>
        /// <param name="sender">Object triggering the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        void RemoveChannel(object sender, ChannelEventArgs e)
        {
            // Delete known feed entries
            TreeItem item = GetFeedObject(e.Channel);
            if (item != null)
            {
                lock (FeedItem)
                {
                    FeedItem.Remove(item);
                }
            }
        }

        void RefreshFeeds(object sender, FeedsEventArgs e)
        {
            PopulateFeedObjects(ref FeedItem);
        }

        void UpdateFeedTitle(object sender, ChannelEventArgs e)
        {
            FeedTreeItem item = GetFeedObject(e.Channel);
            // Updating the title ignores a null item, but the error flag is still computed and
            // only applied when the channel is found.
            UpdateFeedTitle(e.Channel, item);


            Boolean hasError = (e.Channel.getLastError() == null) ? false : true;
            if (item != null) {
                item.HasError = hasError;
            }
        }

        void UpdateFeedTitle(object sender, NewsEventArgs e)
        {
            lock (lockinstance)
            {
                FeedTreeItem item = GetFeedObject(e.Channel);
                UpdateFeedTitle(e.Channel, item);
            }
        }

        /// <summary>
        ///  Return feed item based the channel to be looked up.
        /// </summary>
        /// <param name="channel">channel to look for</param>
        /// <returns>item if found; null otherwise</returns>        
        private FeedTreeItem GetFeedObject(Channel channel)
        {
            // Each child of the feeds node is cast to FeedTreeItem, so every child must be one;
            // AddChannel only creates FeedTreeItem children. Returns null when no child's handle
            // equals the channel.
            foreach (FeedTreeItem feedItem in FeedItem)
            {
                if (feedItem.Handle.Equals(channel))
                {
                    return feedItem;
                }
            }
            return null;
        }

        /// <summary>
        ///  Return feed item based the url to be looked up.
        /// </summary>
        /// <param name="url">url to look for</param>
        /// <returns>item if found; null otherwise</returns>        
        private FeedTreeItem GetFeedObjectFromUrl(string url)
        {
            foreach (FeedTreeItem feedItem in FeedItem)
            {
                // Matches by URL rather than channel identity, so a new Channel object for an
                // already listed feed is still found.
                if (((Channel)feedItem.Handle).getUrl().Equals(url))
                {
                    return feedItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Update feed title based on the passed in parameters
        /// </summary>
        private void UpdateFeedTitle(Channel channel, FeedTreeItem feedObject)
        {
            // update feed title
            if (feedObject != null)
            {
                String name = GetChannelTitle(channel);

                // Bold marks unread items and italic marks a channel that is still loading; each
                // style is reset to normal when its condition clears.
                if (channel.getUnreadCount() > 0)
                {
                    feedObject.FontWeight = System.Windows.FontWeights.Bold;
                }
                else
                {
                    // normal title
                    feedObject.FontWeight = System.Windows.FontWeights.Normal;
                }

                if (channel.isLoading())
                {
                    feedObject.FontStyle = System.Windows.FontStyles.Italic;
                }
                else
                {
                    // normal title
                    feedObject.FontStyle = System.Windows.FontStyles.Normal;
                }

                feedObject.Name = name;
            }           
        }

        /// <summary>
        /// Updates the project areas Team Artifact Tree view.
        /// </summary>
        /// <param name="paList">Project areas to refresh.</param>
        private void RefreshProjectAreas(List<ProjectAreaWorkingCopy> paList)
        {
            // FindProjectArea and SetPAItemProperties take the same lock again; Monitor locks are
            // reentrant, so the nested locks do not block this thread.
            lock (items)
            {
                foreach (ProjectAreaWorkingCopy pa in paList)
                {
                    TATreeItem foundItem = FindProjectArea(pa);
                    if (foundItem != null)
                    {
                        SetPAItemProperties(pa, foundItem);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the project area tree item with the properties from the specified project area.
        /// Removes the tree item and adds a new one with the current TreeItem properties, position. 
        /// </summary>
        /// <param name="projectArea">ProjectArea to refresh.</param>
        /// <param name="paItem">TATreeItem that is associated with this project area.</param>
        private void SetPAItemProperties(ProjectAreaWorkingCopy projectArea, TATreeItem paItem)
        {
            //It seems as though FindProjectArea(pa) is not attempting to do a deep search of child items. Hence, we'll take this approach to make sure everything gets updated accordingly.
            lock (items)
            {
                // Remove then add replaces the node with a freshly built one carrying the current
                // name, image and placeholder child. The new node is appended at the end of items,
                // so a refreshed project area moves after the other top level nodes.
                RemoveProjectArea(projectArea);
                AddProjectArea(projectArea);
            }
        }

        /// <summary>
        /// Returns the TreeItem that contains the project area.
        /// Returns null if no TreeItem is found.
        /// </summary>
        /// <param name="projectArea">ProjectArea to find</param>
        /// <returns>TreeItem that contains the project area or null if it is not found.</returns>
        private TATreeItem FindProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            lock (items)
            {
                // Only the top level of items is scanned; project areas are always added directly
                // to items by AddProjectArea, so nested nodes are never searched.
                for (int i = 0; i < items.Count; i++)
                {
                    // The cast assumes every top level item is a TATreeItem; the repository, feeds
                    // and my team areas nodes are all created as TATreeItem.
                    TATreeItem ti = (TATreeItem) items[i];
                    if (ti.Type == TATreeItemType.PROJECT_AREA)
                    {
                        ProjectAreaWorkingCopy pa = (ProjectAreaWorkingCopy) ti.Handle;
                        ProjectAreaComparer pac = new ProjectAreaComparer();
                        if (pac.Equals(pa, projectArea))
                        {
                            return ti;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Add several project area to repertory project area list
        /// </summary>
        /// <param name="paList">Project areas to add.</param>
        private void AddProjectAreas(List<ProjectAreaWorkingCopy> paList)
        {
            foreach (ProjectAreaWorkingCopy pa in paList)
            {
                AddProjectArea(pa);
            }
        }

        /// <summary>
        /// Remove several project area from repertory project area list
        /// </summary>
        /// <param name="paList">Project areas to remove.</param>
        private void RemoveProjectAreas(List<ProjectAreaWorkingCopy> paList)
        {
            foreach (ProjectAreaWorkingCopy project in paList)
            {
                RemoveProjectArea(project);
            }
        }

        /// <summary>
        /// Removes a project area from the repertory project area list.
        /// </summary>
        /// <param name="projectArea">Project area to remove.</param>
        private void RemoveProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            lock (items)
            {
                TATreeItem foundItem = FindProjectArea(projectArea);
                if (foundItem != null)
                {
                    items.Remove(foundItem);
                    numOfProjectAreas--;
                }
            }
        }

        /// <summary>
        /// Adds a project area to the repertory project area list.
        /// Add image for projectarea, archived projectarea or projectarea pending opening.
        /// </summary>
        /// <param name="pa">Project area to add.</param>
        private void AddProjectArea(ProjectAreaWorkingCopy pa)
        {
            // Use a variable to track the number of project areas in items rather than iterate the entire list.
            lock (items)
            {
                // numOfProjectAreas is read under the items lock and must change only with an Add
                // or Remove of a project area item. If it drifts from the real count, the
                // duplicate scan below either skips project areas or reads into the feeds and team
                // area nodes.
                int total = numOfProjectAreas;

                // avoid add duplicate items.
                if (items.Count > 1)
                {
                    for (int j = 1; j <= total; j++)
                    {
                        TreeItem ti = items[j];
                        if (ti.Handle is ProjectAreaWorkingCopy)
                        {
                            ProjectAreaWorkingCopy pa2 = ti.Handle as ProjectAreaWorkingCopy;
                            ProjectAreaComparer pac = new ProjectAreaComparer();
                            if (pac.Equals(pa2, pa))
                            {
                                return;
                            };
                        }
                    }
                }

                // determine changes
                Uri imgdesc = ProcessImageCollection.GetImageUri("projectarea_obj.gif");

                // An initial (not loaded) state takes precedence over archived, so such an area that is also archived
                // still shows the uninitialized image.
                if (pa.State == ProjectAreaState.STATE_INITIAL)
                {
                    imgdesc = ProcessImageCollection.GetImageUri("uninitialized_pa_obj.gif");
                }
                else if (pa.DTO.Archived)
                {
                    //pa is archived, change the image
                    imgdesc = ProcessImageCollection.GetImageUri("projectarea_archived_obj.gif");
                }
                // add item
                TATreeItem item = new TATreeItem(pa.DisplayName, TATreeItemType.PROJECT_AREA, imgdesc, null, pa);
                // The placeholder child gives the node an expander before its children are
                // resolved.
                item.Add(new UnresolvedChildrenPlaceholderItem (item));
                items.Add(item);
                // Kept in step with the Add above; RemoveProjectArea decrements it and
                // RedrawTeamArtifactsView resets it to zero when the tree is cleared.
                numOfProjectAreas++;
            }
        }

        /// <summary>
        /// Builds the label as title, then the unread count in parentheses when above zero, then
        /// the repository name in brackets when present. For example, a title "Builds" with 3
        /// unread items from repository "Dev" gives "Builds (3) [Dev]". With no unread items and no
        /// repository name, the label is the title alone.
        /// </summary>
        private String GetChannelTitle(Channel channel)
        {
            StringBuilder buf = new StringBuilder(channel.getTitle());
            
            int unreadCount = channel.getUnreadCount();
            if (unreadCount > 0)
            {
                buf.Append(" ("); //$NON-NLS-1$    
                buf.Append(unreadCount); 
                buf.Append(")");  //$NON-NLS-1$ 
            }

            // append repository name
            if ((channel.Info != null) && (!string.IsNullOrEmpty(channel.Info.RepositoryName))) {
                buf.Append(" ["); //$NON-NLS-1$    
                buf.Append(channel.Info.RepositoryName);
                buf.Append("]");  //$NON-NLS-1$ 
            }
            
            return buf.ToString();
        }

        private void RefreshMyWorkspaces() 
        {
            processEventMediator.OnWorkspaceGroupsRefreshed ();
        }
    }
}
