using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using FS = com.ibm.team.filesystem;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.service.rest;
using SCM = com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.workspace;
namespace com.ibm.team.scm.ui.teamartifact.changeset
{
    /// <summary>
    /// backend data provider for suspended changesets in the component tree.
    /// This class caches the ids of the suspended changesets of each repository
    /// and keeps the changeset nodes of the tree up to date.
    /// </summary>
    public class ChangeSetDataProvider
    {
        #region Singleton setup
        private static ChangeSetDataProvider instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// singleton object for this provider
        /// </summary>
        public static ChangeSetDataProvider DefaultInstance
        {
            get
            {
                // The lock covers only the creation of the instance. Callers on different threads
                // can still share the instance's unlocked static map.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ChangeSetDataProvider();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Each instance subscribes to the mediator events. Constructing more than one instance
        /// makes every event get handled once per instance.
        /// </summary>
        public ChangeSetDataProvider()
        {
            SetupSubscriptions();
        }

        public void cleanUp()
        {
            // The values are copied with ToList before the loop, so the iteration does not run
            // over the live dictionary's value collection.
            foreach (List<string> suspendedCSIdList in repoURIToSuspendedChangeSetList.Values.ToList())
            {
                suspendedCSIdList.Clear();
            }
            // After cleanUp the shared static map is null. Any later call on any instance that
            // touches it will throw.
            repoURIToSuspendedChangeSetList = null;
            RemoveSubscriptions();
        }

        #endregion

        #region Private vars

        /// <summary>
        /// This map stores the changeset ids of suspended changesets of repositories
        /// </summary>
        private static Dictionary<string, List<string>> repoURIToSuspendedChangeSetList = new Dictionary<string, List<string>>();

        /// <summary>
        /// sets up necessary event subscriptions
        /// </summary>
        public void SetupSubscriptions()
        {
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSRefresh);
            ScmEventMediator.DefaultInstance.ChangeSetsResumed += new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSResume);
            ScmEventMediator.DefaultInstance.ChangeSetsSuspended += new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSSuspend);
            ScmEventMediator.DefaultInstance.SuspendedChangeSetsDiscarded += new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnSuspendedCSDiscard);
        }

        /// <summary>
        /// removes all event subscriptions
        /// </summary>
        public void RemoveSubscriptions()
        {
            // Removal works with new delegate objects because delegates that point to the same
            // target and method compare equal.
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSRefresh);
            ScmEventMediator.DefaultInstance.ChangeSetsResumed -= new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSResume);
            ScmEventMediator.DefaultInstance.ChangeSetsSuspended -= new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnCSSuspend);
            ScmEventMediator.DefaultInstance.SuspendedChangeSetsDiscarded -= new EventHandler<ChangeSetOperationEventArgs>(UpdateTanViewOnSuspendedCSDiscard);
        }

        /// <summary>
        /// Given a repository it initializes the list of suspended changeset ids for that repository.
        /// </summary>
        public void InitializeSuspendedChangeSetList(ITeamRepository repo, IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.Fetching_Suspended_Changesets_Message, 100);
            try
            {
                // The server search is capped at 1024 ids. Any suspended change sets beyond that
                // are not cached and do not appear in the folder.
                List<string> suspendedCSItemIds = FindSuspendedChangeSetIdsHelper(repo, 1024, new SubProgressMonitor(monitor, 100));

                // An existing list is refilled in place rather than replaced. Code that already
                // holds a reference from getSuspendedChangeSetList then sees the new contents.
                if (!(repoURIToSuspendedChangeSetList.ContainsKey(repo.ConnectionInfo.RepositoryURI)))
                    repoURIToSuspendedChangeSetList.Add(repo.ConnectionInfo.RepositoryURI, suspendedCSItemIds);
                else
                {
                    // Clear and AddRange run as two steps, so another reader of the same list can
                    // see it empty in between.
                    repoURIToSuspendedChangeSetList[repo.ConnectionInfo.RepositoryURI].Clear();
                    repoURIToSuspendedChangeSetList[repo.ConnectionInfo.RepositoryURI].AddRange(suspendedCSItemIds);
                }
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Use this API to remove the suspended changeset list cached for any repository
        /// </summary>
        public void RemoveSuspendedChangeSetList(String repoUri)
        {
            if (repoURIToSuspendedChangeSetList.ContainsKey(repoUri))
            {
                repoURIToSuspendedChangeSetList[repoUri].Clear();
                repoURIToSuspendedChangeSetList.Remove(repoUri);
            }
        }
        #endregion

        #region Private API's


        /// <summary>
        /// Given the repoURI , returns the list of suspended changesets for that repository. If the repository is not cached, returns an empty list
        /// </summary>
        private List<string> getSuspendedChangeSetList(String repoURI)
        {
            // A new empty list is returned for an uncached repository. Adding to it does not
            // change the cache.
            if (repoURIToSuspendedChangeSetList.ContainsKey(repoURI))
                return repoURIToSuspendedChangeSetList[repoURI];
            else
                return new List<string>();
        }

        public void AddToSuspendedChangesetList(String repoURI, List<String> changesetItemIds)
        {
            if (repoURIToSuspendedChangeSetList.ContainsKey(repoURI))
            {
                foreach (String changesetItemId in changesetItemIds)
                {
                    // The Contains check keeps each id only once per repository.
                    if (!repoURIToSuspendedChangeSetList[repoURI].Contains(changesetItemId))
                        repoURIToSuspendedChangeSetList[repoURI].Add(changesetItemId);
                }
            }
            else
                repoURIToSuspendedChangeSetList.Add(repoURI, changesetItemIds);
        }

        public void RemoveFromSuspendedChangesetList(String repoURI, List<String> changesetItemIds)
        {
            if (repoURIToSuspendedChangeSetList.ContainsKey(repoURI))
            {
                foreach (String changesetItemId in changesetItemIds)
                {
                    if (repoURIToSuspendedChangeSetList[repoURI].Contains(changesetItemId))
                        repoURIToSuspendedChangeSetList[repoURI].Remove(changesetItemId);
                }
            }
        }

        /// <summary>
        /// This API is called in response to a CS refresh event raised. For a list of changesets, this method updates the TAN view.
        /// 
        /// Fetching the changesets from the repo is fairly time-costly. Due to this, we follow the off-UI thread approach to update the TAN tree.
        /// In other words, first we construct the new set of changesets on a non-UI thread and then we do a diff and replace the old changesets with the new ones.
        /// </summary>
        private void UpdateTanViewOnCSRefresh(object sender, ChangeSetOperationEventArgs args)
        {
            List<String> csItemIds = args.ChangeSetIdList;
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(args.RepositoryURL);
            // The repository is looked up before the empty check, so the lookup runs even when
            // there is nothing to refresh.
            if (csItemIds.Count <= 0)
                return;

            var runner = new OperationRunner<object, List<ScmTreeItem>>(new HiddenProgressViewer());
            runner.Run((obj, monitor) =>
            {
                // A null parent is passed so that no component prefix goes into the name here.
                // Whether a prefix is needed depends on where each copy lands, and that is decided
                // in the completion handler.
                return CreateSuspendedCSNodes(null, csItemIds, repo, new SubProgressMonitor(monitor, 100));

            }, null, delegate(object input, List<ScmTreeItem> tempCsNodes, bool isCanceled, Exception exception)
            {
                if (isCanceled)
                {
                    RTCTrace.Msg(TraceLevel.Info, "ChangeSetDataProvider.UpdateTanViewOnCSRefresh operation cancelled.");
                    return;
                }
                else if (exception != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, exception);
                    return;
                }

                // Add throws if two new nodes share a change set id. This would happen if the
                // fetch returned the same id twice.
                Dictionary<String, ScmTreeItem> csIdToTempNode = new Dictionary<string, ScmTreeItem>();
                foreach (ScmTreeItem tempCSNode in tempCsNodes)
                {
                    csIdToTempNode.Add(((tempCSNode.Handle) as ChangeSetWrapper).ChangeSetId, tempCSNode);
                }

                foreach (ScmTreeItem tempCSNode in tempCsNodes)
                {
                    // Every node in the view for this change set is replaced, so copies under
                    // other parents are updated too.
                    List<ScmTreeItem> tanCSNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(tempCSNode);
                    foreach (ScmTreeItem tanCSNode in tanCSNodes)
                    {
                        //remove the older node 
                        ScmTreeItem parent = (tanCSNode.Parent as ScmTreeItem);
                        parent.Remove(tanCSNode);

                        //copy the tempNode
                        ScmTreeItem newItem = csIdToTempNode[(tanCSNode.Handle as ChangeSetWrapper).ChangeSetId].NodeCopy();

                        //set the parent of new Node
                        newItem.Parent = parent;

                        //set the name of new node and its tool tip. This explains why we decided to do a hard replace instead of soft replace. We would need to have seperate if statements for handling the component names, work item summaries etc. But, instead we are doing a hard replace.
                        if ((newItem.Parent as ScmTreeItem).Type != ScmTreeItemType.COMPONENT)
                        {
                            newItem.Name = String.Format(SCMUILibraryResources.Changeset_Name_Info, (newItem.Handle as ChangeSetWrapper).ComponentName, newItem.Name);
                            newItem.SetTooltip();
                        }

                        //Add a copy of the tempNode under the parent
                        parent.InsertBySortAttribute(newItem);
                    }
                }
            });
        }

        /// <summary>
        /// This API is called in response to a CS resume event raised.
        /// </summary>
        private void UpdateTanViewOnCSResume(object sender, ChangeSetOperationEventArgs e)
        {
            // The cache is updated before the tree is changed, so nodes built afterwards read the
            // new state.
            RemoveFromSuspendedChangesetList(e.RepositoryURL, e.ChangeSetIdList);
            RemoveChangesetsFromMySuspCSNode(e.ChangeSetIdList);
            UpdateCSNodesContext(e.RepositoryURL, e.ChangeSetIdList, WrapperContext.IDLE);
        }

        /// <summary>
        /// This API is called in response to a CS suspend event raised.
        /// </summary>
        private void UpdateTanViewOnCSSuspend(object sender, ChangeSetOperationEventArgs e)
        {
            // The order matters. The id must be cached before the nodes are created, because
            // CreateSuspendedCSNodes reads the cache to set the SUSPENDED context.
            AddToSuspendedChangesetList(e.RepositoryURL, e.ChangeSetIdList);
            AddChangesetsToMySuspCSNode(e.RepositoryURL, e.ChangeSetIdList);
            UpdateCSNodesContext(e.RepositoryURL, e.ChangeSetIdList, WrapperContext.SUSPENDED);
        }

        /// <summary>
        /// This API is called in response to a suspended CS discard event raised.
        /// </summary>
        private void UpdateTanViewOnSuspendedCSDiscard(object sender, ChangeSetOperationEventArgs e)
        {
            RemoveFromSuspendedChangesetList(e.RepositoryURL, e.ChangeSetIdList);
            RemoveChangesetsFromMySuspCSNode(e.ChangeSetIdList);
            UpdateCSNodesContext(e.RepositoryURL, e.ChangeSetIdList, WrapperContext.IDLE);
        }

        #endregion

        #region "My suspended changesets" section
        /// <summary>
        /// Called to fetch children of the My Suspended changesets folder.
        /// The suspended changesets are grouped by component and a component node is returned for each component.
        /// </summary>
        /// <param name="mySuspCSFolder">input unresolved parent item</param>
        /// <param name="monitor">monitor for this work</param>
        /// <returns>the list of tree items to use</returns>
        public List<TreeItem> MySuspendedCSNodeExpanded(ScmTreeItem mySuspCSFolder, IProgressMonitor monitor)
        {
            List<TreeItem> changesetItems = new List<TreeItem>();

            Dictionary<String, List<ChangeSetSyncDTO>> componentItemIdToChangeSetsMap = new Dictionary<String, List<ChangeSetSyncDTO>>();

            // The folder's parent must hold the ITeamRepository handle. The repository's URI is
            // the cache key.
            ITeamRepository repo = (mySuspCSFolder.Parent.Handle as ITeamRepository);

            List<String> suspendedCSIds = getSuspendedChangeSetList(repo.ConnectionInfo.RepositoryURI);

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

                // Progress weights are 60 for fetching the change sets, 30 for the component
                // lookup, and 10 shared across the component nodes.
                List<ChangeSetSyncDTO> changesets = FetchChangeSetsFromCSIds(suspendedCSIds, repo, new SubProgressMonitor(monitor, 60));

                foreach (ChangeSetSyncDTO changeset in changesets)
                {
                    if (!componentItemIdToChangeSetsMap.ContainsKey(changeset.ComponentItemId))
                    {
                        componentItemIdToChangeSetsMap.Add(changeset.ComponentItemId, new List<ChangeSetSyncDTO>() { changeset });
                    }
                    else
                    {
                        componentItemIdToChangeSetsMap[changeset.ComponentItemId].Add(changeset);
                    }
                }
                String[] componentItemIds = componentItemIdToChangeSetsMap.Keys.ToArray();

                ScmComponent2List componentsByIDs = ScmClient.DefaultInstance.GetComponentsByIds(repo, componentItemIds, new SubProgressMonitor(monitor, 30));

                if (componentsByIDs.Components != null && componentsByIDs.Components.Length > 0)
                {
                    foreach (ScmComponent2 component in componentsByIDs.Components)
                    {
                        // The integer division gives 0 units per component once there are more
                        // than 10 components. For example, 10/3 is 3 units each, and 10/11 is 0.
                        ScmTreeItem componentNode = CreateComponentNode(mySuspCSFolder, component.ItemId, component.Name, component, repo, new SubProgressMonitor(monitor, 10 / componentsByIDs.Components.Length));
                        // Clearing drops the placeholder that CreateComponentNode added, so the
                        // node holds only the change sets inserted below.
                        componentNode.Clear();
                        // This assumes every returned component has at least one grouped change
                        // set. A component id with no entry would make the lookup throw.
                        List<ScmTreeItem> changesetItemsInComponent = CreateSuspendedCSNodes(componentNode, componentItemIdToChangeSetsMap[component.ItemId], (componentNode.Handle as ComponentWrapper), repo);

                        foreach (ScmTreeItem changesetItem in changesetItemsInComponent)
                        {
                            componentNode.InsertBySortAttribute(changesetItem);
                        }
                        changesetItems.Add(componentNode);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            // The component nodes are sorted here because they were added in server order.
            changesetItems.Sort(new TreeItemComparator());
            return changesetItems;
        }

        public void RefreshMySuspendedCSFolder(ScmTreeItem mySuspCSFolderNode)
        {
            // Only the suspended change set folder is handled. Any other node is ignored.
            if (mySuspCSFolderNode.Type != ScmTreeItemType.SCM_SUSPENDED_CS_FOLDER)
                return;
            ScmTreeItem parentNode = (mySuspCSFolderNode.Parent as ScmTreeItem);
            ITeamRepository repo = parentNode.Handle as ITeamRepository;

            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(new HiddenProgressViewer());
            operationRunner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                InitializeSuspendedChangeSetList(repo, new SubProgressMonitor(monitor, 40));
                // The contexts are set from the new cache before the folder is rebuilt, so change
                // set nodes elsewhere in the repository tree match it.
                UpdateCSNodesContext(repo.ConnectionInfo.RepositoryURI, parentNode);
                mySuspCSFolderNode.Clear();
                // A placeholder is put in while the folder is rebuilt. PendingChildrenComputer
                // then reports it as unresolved, so event handlers that run in the meantime skip
                // the folder.
                mySuspCSFolderNode.Add(new UnresolvedChildrenPlaceholderItem(mySuspCSFolderNode));
                List<TreeItem> contents = MySuspendedCSNodeExpanded(mySuspCSFolderNode, new SubProgressMonitor(monitor, 60));
                // The placeholder is removed only after the new contents are ready, just before
                // they are inserted.
                mySuspCSFolderNode.Clear();
                foreach (TreeItem sci in contents)
                {
                    mySuspCSFolderNode.InsertBySortAttribute(sci);
                }
                return null;
            },
            new object(), null);
        }


        /// <summary>
        /// Adds changesets to the my suspended changeset folder
        /// </summary>
        private void AddChangesetsToMySuspCSNode(String repositoryURL, List<String> changeSetIdList)
        {
            ScmTreeItem mySuspendedCSFolderNode = MWDataProvider.GetMySuspendedChangesetsFolder() as ScmTreeItem;
            // While the folder still has its unresolved placeholder, nothing is inserted.
            // Expanding it later builds the nodes from the cache, which this event has already
            // updated.
            if (PendingChildrenComputer.HasUnresolvedChildren(mySuspendedCSFolderNode))
                return;

            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
            var runner = new OperationRunner<ITeamRepository, List<ScmTreeItem>>(new HiddenProgressViewer());
            runner.Run((repository, monitor) =>
            {
                // The lambda ignores its repository argument and uses the captured repo, which is
                // the same value passed to Run.
                List<ScmTreeItem> csList = CreateSuspendedCSNodes(null, changeSetIdList, repo, monitor);
                return csList;
            }, repo, CreateSuspendedNodesCompleted);
        }

        /// <summary>
        /// This is called at the UI thread, to add the newly created Suspended changesets to MySuspended changesets folder
        /// </summary>
        private void CreateSuspendedNodesCompleted(ITeamRepository repo, List<ScmTreeItem> result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCTrace.Msg(TraceLevel.Info, "ChangeSetDataProvider.AddChangesetsToMySuspCSNode operation cancelled.");
                return;
            }
            else if (exception != null)
            {
                RTCTrace.Msg(TraceLevel.Error, exception);

                ErrorDialog error = new ErrorDialog(null, SCMUILibraryResources.ERROR_CREATING_SUSPENDED_CHANGESETS, new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.Severity.ERROR, exception.Message));
                WPFUtil.ShowModalDialog(error);
                return;
            }
            Dictionary<String, List<ScmTreeItem>> componentItemIdToChangeSetsMap = new Dictionary<String, List<ScmTreeItem>>();
            foreach (ScmTreeItem csNode in result)
            {
                String compId = (csNode.Handle as ChangeSetWrapper).ComponentId;
                if (!componentItemIdToChangeSetsMap.ContainsKey(compId))
                    componentItemIdToChangeSetsMap.Add(compId, new List<ScmTreeItem>() { csNode });
                else
                    componentItemIdToChangeSetsMap[compId].Add(csNode);
            }

            ScmTreeItem mySuspCSFolder = MWDataProvider.GetMySuspendedChangesetsFolder() as ScmTreeItem;
            foreach (String compItemId in componentItemIdToChangeSetsMap.Keys)
            {
                // This returns null both when the component node is missing and when the folder is
                // still unresolved. In either case a new component node gets built.
                ScmTreeItem compNode = GetComponentNodeFromMySuspendedCSFolder(compItemId);
                if (compNode != null)
                {
                    //component exists. Add changeset to the component
                    foreach (ScmTreeItem csItem in componentItemIdToChangeSetsMap[compItemId])
                    {
                        csItem.Parent = compNode;
                        compNode.InsertBySortAttribute(csItem);
                    }
                }
                else
                {
                    // All change sets in a group share one component, so the first one's wrapper
                    // stands for the group.
                    ComponentWrapper compWrapper = (componentItemIdToChangeSetsMap[compItemId][0].Handle as ChangeSetWrapper).ComponentWrapper;
                    var runner = new OperationRunner<List<ScmTreeItem>, ScmTreeItem>(new HiddenProgressViewer());
                    runner.Run((dummyObj, monitor) =>
                    {
                        //component doesn't exit. Create one.
                        compNode = CreateComponentNode(mySuspCSFolder, compWrapper, repo, monitor);
                        return compNode;
                    }, componentItemIdToChangeSetsMap[compItemId], CreateComponentNodeCompleted);
                }
            }
        }

        /// <summary>
        /// This call back function is called subsequent to the creation of component node
        /// </summary>
        private void CreateComponentNodeCompleted(List<ScmTreeItem> changesets, ScmTreeItem componentNode, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCTrace.Msg(TraceLevel.Info, "ChangeSetDataProvider.CreateSuspendedNodesCompleted operation cancelled.");
                return;
            }
            else if (exception != null)
            {
                RTCTrace.Msg(TraceLevel.Error, exception);

                ErrorDialog error = new ErrorDialog(null, SCMUILibraryResources.ERROR_CREATING_SUSPENDED_CHANGESETS, new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.Severity.ERROR, exception.Message));
                WPFUtil.ShowModalDialog(error);
                return;
            }

            //To be defensive here, we are clearing the contents of the component node. In most of the cases except when the component just got created now, Compnode's contents shall be empty
            //However, due to a timing bug, whereby if the user suspends the changesets when the MySuspended section is still waiting for the pending children to get fetched, this is probable. Hence, we call the clear API.
            componentNode.Clear();
            ScmTreeItem mySuspCSFolder = MWDataProvider.GetMySuspendedChangesetsFolder() as ScmTreeItem;
            // The node is inserted into the folder before its children are added. Each child's
            // Parent is set explicitly because the nodes were created with no parent.
            mySuspCSFolder.InsertBySortAttribute(componentNode);

            foreach (ScmTreeItem csItem in changesets)
            {
                csItem.Parent = componentNode;
                componentNode.InsertBySortAttribute(csItem);
            }
        }

        /// <summary>
        /// On Suspended changesets discard/ resume,call this API to remove those changesets from MySuspended CS Node
        /// </summary>
        public void RemoveChangesetsFromMySuspCSNode(List<String> csIdList)
        {
            TreeItem suspendedCSNode = MWDataProvider.GetMySuspendedChangesetsFolder();
            // While the folder is unresolved there are no real child nodes to remove. The next
            // expansion reads the cache, which no longer holds these ids.
            if (PendingChildrenComputer.HasUnresolvedChildren(suspendedCSNode))
                return;

            foreach (TreeItem componentNode in suspendedCSNode.SubItems)
            {
                // This removes nodes from SubItems while enumerating it. Whether that is allowed
                // depends on TreeItem's collection.
                foreach (TreeItem changesetNode in componentNode.SubItems)
                {
                    ChangeSetWrapper csWrapper = changesetNode.Handle as ChangeSetWrapper;
                    if (csIdList.Contains(csWrapper.ChangeSetId))
                        changesetNode.Parent.Remove(changesetNode);
                }
                //remove the component node if there are no suspended changesets under that component
                if (componentNode.SubItems.Count == 0)
                    componentNode.Parent.Remove(componentNode);
            }
        }

        /// <summary>
        /// Given a CompItemId, this API returns the component node of that component if present in MySuspended changesets folder, else returns null
        /// </summary>
        private ScmFolderOrQueryTreeItem GetComponentNodeFromMySuspendedCSFolder(String compItemId)
        {
            TreeItem suspendedCSNode = MWDataProvider.GetMySuspendedChangesetsFolder();
            if (PendingChildrenComputer.HasUnresolvedChildren(suspendedCSNode))
                return null;

            // Every child of the resolved folder is expected to be a ScmFolderOrQueryTreeItem with
            // a ComponentWrapper handle, otherwise the cast or the Equals call fails.
            foreach (ScmFolderOrQueryTreeItem component in suspendedCSNode.SubItems)
            {
                ComponentWrapper componentWrapper = component.Handle as ComponentWrapper;
                if (componentWrapper.ComponentId.Equals(compItemId))
                    return component;
            }
            return null;
        }
        #endregion

        #region Component Tree Helper Methods

        /// <summary>
        /// Walks the given node and its resolved children and sets the context of each changeset node
        /// according to the cached list of suspended changesets of the repository.
        /// </summary>
        private void UpdateCSNodesContext(String repoURI, ScmTreeItem selectedNode)
        {
            if (selectedNode.Type == ScmTreeItemType.CHANGESET)
            {
                String changeSetId = (selectedNode.Handle as ChangeSetWrapper).ChangeSetId;
                // Nodes of a repository with no cache entry keep their current context.
                if (repoURIToSuspendedChangeSetList.ContainsKey(repoURI))
                {
                    if (repoURIToSuspendedChangeSetList[repoURI].Contains(changeSetId))
                        (selectedNode.Handle as ChangeSetWrapper).ContextHint = WrapperContext.SUSPENDED;
                    else
                        (selectedNode.Handle as ChangeSetWrapper).ContextHint = WrapperContext.IDLE;
                }
            }

            // The walk goes down only into children that are already resolved. Unexpanded subtrees
            // get the right context when they are built, because node creation reads the cache.
            if (!PendingChildrenComputer.HasUnresolvedChildren(selectedNode))
            {
                foreach (TreeItem childNode in selectedNode.SubItems)
                {
                    UpdateCSNodesContext(repoURI, childNode as ScmTreeItem);
                }
            }
        }

        /// <summary>
        /// Sets the given context on all the nodes of the given changesets in the TAN view and refreshes their tool tips.
        /// </summary>
        private void UpdateCSNodesContext(String repoURI, List<String> csItemIds, WrapperContext wrapperContext)
        {
            // Only nodes under this repository's root in the view are updated.
            TreeItem rootItem = ContainerDataProvider.DefaultInstance.getRootItemForOwnerIdUtil(repoURI);
            foreach (String csItemId in csItemIds)
            {
                List<ScmTreeItem> csNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(rootItem as ScmTreeItem, csItemId);
                foreach (ScmTreeItem csNode in csNodes)
                {
                    (csNode.Handle as ChangeSetWrapper).ContextHint = wrapperContext;
                    csNode.SetTooltip();
                }
            }
        }

        /// <summary>
        /// Given a list suspended changeset ids, return a list of changeset sync DTO's.
        /// Query the repo in chunks of 512, and add the DTO's received to the result list.
        /// </summary>
        private List<ChangeSetSyncDTO> FetchChangeSetsFromCSIds(List<String> suspendedCSIds, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<ChangeSetSyncDTO> result = new List<ChangeSetSyncDTO>();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
                int curIdx = 0;
                int batchLength = 0;

                // An empty id list makes no server call and returns an empty list.
                while (curIdx < suspendedCSIds.Count)
                {
                    //limit the batch size to 512
                    batchLength = Math.Min(suspendedCSIds.Count - curIdx, 512);
                    ChangeSetSyncDTO[] dtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs(new ParmsGetChangeSets()
                    {
                        changeSetItemIds = suspendedCSIds.GetRange(curIdx, batchLength).ToArray(),
                        repositoryUrl = repo.ConnectionInfo.RepositoryURI,
                        settings = new ParmsResolveChangeSet()
                    }, new SubProgressMonitor(monitor, 10));
                    // A null or empty reply for a batch is skipped, so missing change sets simply
                    // don't appear in the result.
                    if (dtos != null && dtos.Length > 0)
                    {
                        result.AddRange(dtos);
                    }
                    curIdx = curIdx + batchLength;
                }
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Create a component node from the id, name and describing DTO of the component.
        /// </summary>
        private ScmTreeItem CreateComponentNode(ScmTreeItem parentItem, String compItemId, String compName, Value describingDTO, ITeamRepository repo, IProgressMonitor monitor)
        {
            ComponentWrapper componentWrapper = new ComponentWrapper(repo.ConnectionInfo.RepositoryURI, compItemId, compName, describingDTO);
            return CreateComponentNode(parentItem, componentWrapper, repo, monitor);
        }

        /// <summary>
        /// Create a component node.
        /// If the component is owned by a contributor, call the server to fetch the owner's name and add it to the node's name.
        /// </summary>
        private ScmTreeItem CreateComponentNode(ScmTreeItem parentItem, ComponentWrapper componentWrapper, ITeamRepository repo, IProgressMonitor monitor)
        {
            String compName = componentWrapper.ComponentName;
            if (componentWrapper.DescribingDTO is ScmComponent2)
            {
                var component = (componentWrapper.DescribingDTO as ScmComponent2);

                ScmHandle owner = component.Owner;
                String ownerItemID = owner.ItemId;
                // The owner's name is looked up only for components owned by a contributor. A
                // reply with zero or several matches keeps the plain component name.
                if (owner.ItemType == "Contributor")
                {
                    ScmContributorList contributorList = ScmClient.DefaultInstance.GetUserDetails(repo, new List<String>() { ownerItemID }, monitor);
                    if (contributorList.Contributors != null && contributorList.Contributors.Length == 1)
                    {
                        compName = String.Format(SCMUILibraryResources.NameOwner, compName, contributorList.Contributors[0].Name);
                    }
                }
            }

            ScmTreeItem newCompNode = new ScmFolderOrQueryTreeItem(compName, ScmTreeItemType.COMPONENT, parentItem, componentWrapper);
            // Change sets are loaded lazily through the placeholder, unless the caller clears it
            // and inserts them itself.
            newCompNode.Add(new UnresolvedChildrenPlaceholderItem(newCompNode));
            newCompNode.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
            newCompNode.Overlay2 = ScmTreeItemUtil.GetIconUri("mycompnt_ovr.gif");
            return newCompNode;
        }

        /// <summary>
        /// Fetches the changesets of the given ids, groups them by component
        /// and constructs the Changeset Nodes
        /// </summary>
        /// <returns>The resulting list of CS nodes</returns>
        public List<ScmTreeItem> CreateSuspendedCSNodes(ScmTreeItem parentNode, List<String> csIds, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<ScmTreeItem> result = new List<ScmTreeItem>();

            Dictionary<String, List<ChangeSetSyncDTO>> compIdToCsDTOs = new Dictionary<string, List<ChangeSetSyncDTO>>();

            // The fetch gets 50 units and the component lookup gets 50.
            List<ChangeSetSyncDTO> csDtos = FetchChangeSetsFromCSIds(csIds, repo, new SubProgressMonitor(monitor, 50));

            foreach (ChangeSetSyncDTO csDto in csDtos)
            {
                if (!compIdToCsDTOs.ContainsKey(csDto.ComponentItemId))
                {
                    compIdToCsDTOs.Add(csDto.ComponentItemId, new List<ChangeSetSyncDTO>() { csDto });
                }
                else
                {
                    compIdToCsDTOs[csDto.ComponentItemId].Add(csDto);
                }
            }

            String[] componentItemIds = compIdToCsDTOs.Keys.ToArray();

            ScmComponent2List componentsByIDs = ScmClient.DefaultInstance.GetComponentsByIds(repo, componentItemIds, new SubProgressMonitor(monitor, 50));

            // Change sets whose component is not returned by the server get no node.
            if (componentsByIDs.Components != null && componentsByIDs.Components.Length > 0)
            {
                foreach (ScmComponent2 component in componentsByIDs.Components)
                {
                    ComponentWrapper compWrapper = new ComponentWrapper(repo.ConnectionInfo.RepositoryURI, component.ItemId, component.Name, component);

                    List<ScmTreeItem> changesetItemsInComponent = CreateSuspendedCSNodes(parentNode, compIdToCsDTOs[component.ItemId], compWrapper, repo);

                    result.AddRange(changesetItemsInComponent);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the ChangesetSyncDTO to CSWrapper
        /// Constructs the Changeset Nodes of the wrappers
        /// </summary>
        /// <returns>The resulting list of CS nodes</returns>
        public List<ScmTreeItem> CreateSuspendedCSNodes(ScmTreeItem parentItem, List<ChangeSetSyncDTO> changeSets, ComponentWrapper compWrapper, ITeamRepository repo)
        {
            List<ChangeSetWrapper> changeSetWrapperList = new List<ChangeSetWrapper>();
            // The repository is taken from the first DTO, so the list must not be empty. All DTOs
            // are assumed to belong to the same repository.
            List<String> suspendedCSIdList = getSuspendedChangeSetList(changeSets[0].RepositoryUrl);

            foreach (ChangeSetSyncDTO exchange in changeSets)
            {
                List<WorkItemDataInChangeset> workItemDataList = new List<WorkItemDataInChangeset>();
                if (exchange.WorkItems != null)
                {
                    foreach (var dto in exchange.WorkItems)
                    {
                        WorkItemDataInChangeset wi = new WorkItemDataInChangeset()
                        {
                            Id = dto.Id,
                            Summary = dto.Label,
                            WorkItemItemId = dto.WorkItemItemId
                        };
                        workItemDataList.Add(wi);
                    }
                }
                WrapperContext chContext = WrapperContext.IDLE;
                // The context comes from the cache, so the ids must be cached before the nodes are
                // created.
                if (suspendedCSIdList.Contains(exchange.ChangeSetItemId))
                    chContext = WrapperContext.SUSPENDED;

                ChangeSetWrapper csWrapper = new ChangeSetWrapper(compWrapper
                        , exchange.ChangeSetItemId
                        , exchange.ChangeSetComment
                        , exchange.AuthorContributorItemId
                        , exchange.AuthorContributorName
                        , exchange.LastChangeFormattedDate
                        , null
                        , exchange
                        , chContext
                        , workItemDataList
                        );
                changeSetWrapperList.Add(csWrapper);
            }

            return CreateSuspendedCSNodes(parentItem, changeSetWrapperList);
        }

        /// <summary>
        /// Constructs the Changeset Nodes of the given CSWrappers, each with a placeholder for its children
        /// </summary>
        public List<ScmTreeItem> CreateSuspendedCSNodes(ScmTreeItem parentItem, List<ChangeSetWrapper> changeSets)
        {
            List<ScmTreeItem> csNodeList = new List<ScmTreeItem>();

            foreach (ChangeSetWrapper csWrapper in changeSets)
            {
                String label = !String.IsNullOrEmpty(csWrapper.ChangeSetComment) ? csWrapper.ChangeSetComment : SCMUILibraryResources.CHANGESET_NO_COMMENT;
                // Line breaks are flattened so the label stays on one line. Only
                // Environment.NewLine is replaced, so a bare "\n" stays in the label.
                label = label.Replace(Environment.NewLine, " ");

                if (csWrapper.WorkItems.Count > 0)
                {
                    // The first work item's summary goes in front of the comment.
                    label = String.Format(SCMUILibraryResources.Changeset_Name_Info, csWrapper.WorkItems[0].Summary, label);
                }

                // The component name is added to the label only when the parent is known and is
                // not a component. A null parent gets no component prefix.
                if (parentItem != null && !(parentItem.Handle is ComponentWrapper))
                {
                    label = String.Format(SCMUILibraryResources.Changeset_Name_Info, csWrapper.ComponentName, label);
                }

                ScmFolderOrQueryTreeItem csItem = new ScmFolderOrQueryTreeItem(label, ScmTreeItemType.CHANGESET, parentItem, csWrapper);
                csItem.Add(new UnresolvedChildrenPlaceholderItem(csItem));
                csNodeList.Add(csItem);
            }
            return csNodeList;
        }

        /// <summary>
        /// Given a repository, this API queries the repo for suspended changesets (suspended by the logged in user), up to maxResults of them.
        /// 
        /// The assumption here : The search result is ordered by last modified date.
        /// This method returns the changeset Id's only. 
        /// </summary>
        private List<String> FindSuspendedChangeSetIdsHelper(ITeamRepository repo, int maxResults, IProgressMonitor monitor)
        {
            // Ids keep the order in which the server returned them, and duplicates are dropped.
            List<String> searchResult = new List<String>();
            Contributor cont = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repo);

            // With no logged-in contributor there is no suspendedBy criterion to search on, so an
            // empty list is returned and the cache for this repository becomes empty.
            if (cont == null)
                return searchResult;

            ServiceInterfaceManager mgr = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IScmRestService restService = mgr.GetModeledRestServiceInterface<IScmRestService>();

            ItemQueryPageDTO itemQueryPageDTO = null;
            ParmsChangeSetSearchCriteria p = new ParmsChangeSetSearchCriteria() { suspendedByContributorItemId = cont.ItemId };
            try
            {
                // The 10 units are split as 8 for each search page and 2 for each timestamp
                // lookup. Later pages go beyond the total, and the monitor is left to deal with
                // that.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 10);
                do
                {
                    int countBeforePage = searchResult.Count;
                    itemQueryPageDTO = restService.getFindChangeSets(p, new SubProgressMonitor(monitor, 8));
                    if (itemQueryPageDTO != null && itemQueryPageDTO.ResultItemIds != null && itemQueryPageDTO.ResultItemIds.Length > 0)
                    {
                        for (int i = 0; i < itemQueryPageDTO.ResultItemIds.Length; i++)
                        {
                            // The cap is checked per id, so the result never exceeds maxResults.
                            // The exact-equality check below depends on this.
                            if (searchResult.Count >= maxResults)
                            {
                                break;
                            }
                            if (!searchResult.Contains(itemQueryPageDTO.ResultItemIds[i]))
                            {
                                searchResult.Add(itemQueryPageDTO.ResultItemIds[i]);
                            }
                        }
                    }
                    // Pagination stops when the server reports no more results, or when a page
                    // added nothing new. Without the second check, a repeated page whose ids are
                    // all duplicates would loop forever on the same timestamp.
                    if (!(itemQueryPageDTO.HasMore && searchResult.Count > 0))
                    {
                        break;
                    }
                    else if (searchResult.Count == maxResults)
                    {
                        break;
                    }
                    else if (searchResult.Count == countBeforePage)
                    {
                        break;
                    }
                    else if (itemQueryPageDTO.HasMore.Equals(true))
                    {
                        ChangeSetSyncDTO[] dtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs(new ParmsGetChangeSets()
                        {
                            changeSetItemIds = new String[] { itemQueryPageDTO.ResultItemIds[itemQueryPageDTO.ResultItemIds.Length - 1] },
                            repositoryUrl = repo.ConnectionInfo.RepositoryURI,
                            settings = new ParmsResolveChangeSet()
                            {
                                skipSubcomponentInfoFile = true
                            }
                        }, new SubProgressMonitor(monitor, 2));
                        // If the last id of a page can't be resolved to exactly one DTO, there is
                        // no timestamp to page from, so the search stops with what it has.
                        if (dtos == null || dtos.Length != 1)
                        {
                            break;
                        }
                        //If the search results has more, check if there are changesets in the search at the last modified timestamp 
                        p.modifiedBeforeTimestamp = dtos[0].LastChangeDate;
                    }
                }
                while (itemQueryPageDTO.HasMore);
            }
            finally
            {
                monitor.Done();
            }
            return searchResult;
        }
        #endregion
    }
}
