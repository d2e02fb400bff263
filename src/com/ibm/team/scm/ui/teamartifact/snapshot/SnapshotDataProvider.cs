/*
 * Builds navigator tree nodes for snapshots and their baselines, and removes snapshot nodes when a
 * snapshot is deleted. The shared instance subscribes to the mediator's snapshot-deleted event
 * when it is constructed, and CleanUp detaches that handler. Snapshot nodes can be built from item
 * IDs, which fetches the snapshots first. They can also be built from snapshot DTOs, which fetches
 * owner workspaces in batches and skips snapshots whose owner is not returned, or directly from
 * wrappers. Each snapshot or baseline node gets a placeholder child so its children load only when
 * it is expanded.
 */
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;
using com.ibm.team.repository.common;
using Value = com.ibm.team.repository.dtos.Value;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.scm.ui.teamartifact.snapshot {
    public class SnapshotDataProvider {

        /// <summary>
        /// Caps how many baseline IDs one expansion requests; the same number is shown in the "more
        /// results" info node.
        /// </summary>
        private const int HARD_LIMIT = 1024;

        private static SnapshotDataProvider instance = null;

        private static object lockInstance = new object();

        /// <summary>
        /// The lock ensures concurrent first calls create only one shared instance, which matters
        /// because every construction adds another event subscription.
        /// </summary>
        public static SnapshotDataProvider DefaultInstance {
            get {
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new SnapshotDataProvider();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Each instance built here stays subscribed to snapshot-deleted events until CleanUp is
        /// called on it.
        /// </summary>
        public SnapshotDataProvider(){
            setupSubscriptions();
        }

         public void CleanUp() {
            RemoveSubscriptions();
        }

        private void setupSubscriptions() {
            ScmEventMediator.DefaultInstance.SnapshotDeleted += new EventHandler<SnapshotDeleteEventArgs>( RemoveSnapshotFromTAN);
        }

        private void RemoveSubscriptions() {
           // A newly built delegate still detaches the handler, because delegate equality compares
           // target and method, so this removes what setupSubscriptions added for this same
           // instance.
           ScmEventMediator.DefaultInstance.SnapshotDeleted -= new EventHandler<SnapshotDeleteEventArgs>(RemoveSnapshotFromTAN);
        }

        public List<TreeItem> snapshotNodeExpanded(ScmTreeItem snapshotItem, IProgressMonitor monitor) {

           List<TreeItem> childNodes = new List<TreeItem>();

            // Items whose handle is not a snapshot wrapper get an empty child list and trigger no
            // server call.
            if (!(snapshotItem.Handle is SnapshotWrapper)) {
                return childNodes;
            }

            SnapshotWrapper snapshot = (SnapshotWrapper)snapshotItem.Handle;
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(snapshot.RepositoryURL);

            // Only the first HARD_LIMIT IDs are requested; for example, 1500 baselines results in
            // 1024 IDs being sent.
            int count = Math.Min(snapshot.BaselineIds.Length, HARD_LIMIT);
            GetBaselinesDTO baselineDtos = FilesystemClient.DefaultInstance.GetBaselines(repo, new List<string>(snapshot.BaselineIds.Take(count)), new SubProgressMonitor(monitor, 100));
            BaselineDTO[] baselineDTOs = baselineDtos.BaselinesInRepository;

            // A null or empty result produces no baseline nodes, though the info node below may
            // still be added.
            if (baselineDTOs != null && baselineDTOs.Length > 0) {
                foreach (BaselineDTO ivInfoBaseline in baselineDTOs) {
                    ComponentWrapper componentWrapper = new ComponentWrapper(snapshot.RepositoryURL, ivInfoBaseline.ComponentItemId,
                        ivInfoBaseline.ComponentName, null);

                    BaselineWrapper baselineWrapper = new BaselineWrapper(componentWrapper, ivInfoBaseline.Id, ivInfoBaseline.ItemId,
                        ivInfoBaseline.Name, null, ivInfoBaseline);

                    ScmTreeItem baseline = new ScmFolderOrQueryTreeItem(ivInfoBaseline.Name, ScmTreeItemType.BASELINE, snapshotItem, baselineWrapper);
                    // Clearing and then adding a placeholder makes the baseline look expandable
                    // without fetching its children yet.
                    baseline.Clear();
                    baseline.Add(new UnresolvedChildrenPlaceholderItem(baseline));

                    childNodes.Add(baseline);
                }
            }

            // In case of HARD_LIMIT 
            if (snapshot.BaselineIds.Length >= HARD_LIMIT) {
                // This info node is added whenever the snapshot has at least HARD_LIMIT baseline
                // IDs, and it is created with no parent.
                ScmTreeItem hasMoreInfo = new ScmTreeItem(string.Format(SCMUILibraryResources.Query_Has_More_Results_Info, HARD_LIMIT), ScmTreeItemType.INFO, null);
                childNodes.Add(hasMoreInfo);
            }
            return childNodes;
        }

        public List<ScmTreeItem> createSnapshotNodesHelper(List<string> ssItemIds, ScmTreeItem parentNode, ITeamRepository repo, NullProgressMonitor monitor) {
            // Progress is split between fetching the snapshots (30) and building their nodes (70).
            ScmSnapshotList result = ScmClient.DefaultInstance.GetSnapshots(ssItemIds, repo, new SubProgressMonitor(monitor, 30));
            return createSnapshotNodesHelper(new List<ScmSnapshot>( result.Snapshots), parentNode, repo, new SubProgressMonitor(monitor, 70));
        }


        public List<ScmTreeItem> createSnapshotNodesHelper(List<ScmSnapshot> snapshots, ScmTreeItem parentNode, ITeamRepository repo, IProgressMonitor monitor) {
            // One ID is collected per snapshot, so snapshots that share an owner repeat the same
            // ID.
            List<String> ownerItemIds = new List<String>();
            foreach (ScmSnapshot snapshot in snapshots) {
                ownerItemIds.Add(snapshot.Owner.ItemId);
            }

            var workspaces = new List<Workspace>();
            if (ownerItemIds != null && ownerItemIds.Count > 0) {
                // Workspaces are fetched in chunks of 512 IDs; for example, 1100 IDs are sent as
                // 512, 512 and 76.
                for (int totalCount = ownerItemIds.Count, index = 0; index < totalCount; index += 512) {
                    int Count = Math.Min(512, totalCount - index);
                    workspaces.AddRange(ScmClient.DefaultInstance.FetchWorkspaces(repo, new ParmsGetWorkspaces() { workspaceItemIds = ownerItemIds.GetRange(index, Count).ToArray() }, new SubProgressMonitor(monitor, 20)));
                }
            }

            var ownerDic = new Dictionary<String, Workspace>();
            foreach (Workspace w in workspaces) {
                // A workspace can be returned more than once when IDs repeat, so only the first
                // copy is kept per item ID.
                if (!ownerDic.ContainsKey(w.ItemId)) {
                    ownerDic.Add(w.ItemId, w);
                }
            }


            List<SnapshotWrapper> wrappers = new List<SnapshotWrapper>();
            foreach (ScmSnapshot snapshot in snapshots) {
                Workspace owner = ownerDic.ContainsKey(snapshot.Owner.ItemId) ? ownerDic[snapshot.Owner.ItemId] : null;
                // A snapshot whose owner workspace was not returned is logged as a warning and
                // left out of the result.
                if (owner == null) {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Snapshot {0} is not shown in TAN view as it's owner {1} is no longer is visible/accessible.", snapshot.Name, snapshot.Owner.Name));
                    continue;
                }
                WorkspaceWrapper ws = new WorkspaceWrapper(repo.ConnectionInfo.RepositoryURI, owner.ItemId, owner.Name, owner, null, owner.Stream);
                // The project area ID stored on each wrapper is taken from the parent node.
                SnapshotWrapper sw = new SnapshotWrapper(repo.ConnectionInfo.RepositoryURI, ws, snapshot, ContainerDataProvider.DefaultInstance.getPAItemId(parentNode));
                wrappers.Add(sw);
            }
            return createSnapshotNodesHelper(wrappers, parentNode);
        }

        public List<ScmTreeItem> createSnapshotNodesHelper(List<SnapshotWrapper> wrappers, ScmTreeItem parentNode) {

            List<ScmTreeItem> snapshotNodes = new List<ScmTreeItem>();

            foreach (SnapshotWrapper wrapper in wrappers) {

                // Like baselines, every snapshot node starts with only a placeholder child, which
                // is resolved later by snapshotNodeExpanded.
                ScmTreeItem snapshot = new ScmFolderOrQueryTreeItem(wrapper.Name, ScmTreeItemType.SNAPSHOT, parentNode, wrapper);
                snapshot.Clear();
                snapshot.Add(new UnresolvedChildrenPlaceholderItem(snapshot));

                snapshotNodes.Add(snapshot);

            }

            return snapshotNodes;
        }

        /// <summary>
        /// Handles snapshot deletion by searching every root the snapshot could appear under and
        /// detaching each matching node from its parent.
        /// </summary>
        public void RemoveSnapshotFromTAN(object sender, SnapshotDeleteEventArgs args) {
            List<string> projectAreaUUIDs = new List<string>();
            List<TreeItem> viewItems = new List<TreeItem>();
            SnapshotWrapper wrapper = args.snapshotWrapper;

            List<ProjectAreaWorkingCopy> projectAreas = ProcessClient.DefaultInstance.GetLoggedInProjectAreas();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas) {
                projectAreaUUIDs.Add(projectArea.DTO.ItemId);
            }
            // The repository URL is added as a root key alongside the logged-in project area item
            // IDs.
            projectAreaUUIDs.Add(wrapper.RepositoryURL);

            foreach (string projectAreaUuid in projectAreaUUIDs) {
                TreeItem rootViewItem = ContainerDataProvider.DefaultInstance.getRootItemForOwnerIdUtil(projectAreaUuid);
                // Keys that have no root item in the view are skipped.
                if (rootViewItem != null) {
                    List<ScmTreeItem> matchingNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(rootViewItem as ScmTreeItem, wrapper.ItemId);
                    foreach (ScmTreeItem scmTreeItem in matchingNodes) {
                        // Each matching node is removed from its own parent, so every copy of the
                        // snapshot disappears wherever it is shown.
                        scmTreeItem.Parent.Remove(scmTreeItem);
                    }
                }
            }
        }
    }
}
