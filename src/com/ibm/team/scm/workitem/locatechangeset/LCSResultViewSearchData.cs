/*
 * Turns a Locate Change Sets search result into a tree for display: one top node for each target,
 * each holding a folder of change sets included directly, one of change sets included indirectly,
 * and one of change sets not included. Compute walks the work item hierarchy once for every
 * target. PopulateHierarchyNodes handles one hierarchy node and PopulateHierarchyNodesforChildren
 * recurses through its descendants, so every work item in the hierarchy gets its own node placed
 * straight under the folders. Each change set goes into one of the three folders by checking the
 * target's DirectMatches and IndirectMatches lists. The finished top nodes are published through
 * SearchEntries for the result view to bind.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.@internal.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.wizards;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// Holds the inputs of one Locate Change Sets search and fills resultCollection with tree items
    /// when Compute runs; SearchEntries is empty until then.
    /// </summary>
    public class LCSResultViewSearchData : ISearchInput
    {
        readonly string resultDescription;
        readonly ObservableCollection<ISearchResultObject> resultCollection;
        /// <summary>
        /// One entry per searched target; each supplies its own direct and indirect match lists,
        /// which decide which folder a change set lands in.
        /// </summary>
        readonly List<TargetListViewItem> targetInputDetails;
        /// <summary>
        /// The full set of change sets being located; it drives the inner loop of
        /// PopulateHierarchyNodes and is the total from which the not-included count is derived.
        /// </summary>
        readonly List<ChangeSetDTO> changeSets;
        /// <summary>
        /// Root nodes of the work item hierarchy whose change sets are sorted into folders; walked
        /// again for every target.
        /// </summary>
        List<WorkItemHierarchyNodeData> ChangeSetHierarchy;

        internal LCSResultViewSearchData(
            string resultDescription,
            List<TargetListViewItem> inputDetails,
            List<ChangeSetDTO> changeSets,
            List<WorkItemHierarchyNodeData> ChangeSetHierarchy
            )
        {
            this.resultDescription = resultDescription;
            this.targetInputDetails = inputDetails;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
            this.changeSets = changeSets;
            this.ChangeSetHierarchy = ChangeSetHierarchy;
        }

        /// <summary>
        /// Returns the description of the input result
        /// </summary>
        public string Description
        {
            get
            {
                return this.resultDescription;
            }
        }

        /// <summary>
        /// Returns the result
        /// </summary>
        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get
            {
                return this.resultCollection;
            }
        }

        /// <summary>
        /// Builds the whole result tree in one pass, so read SearchEntries only after this returns.
        /// </summary>
        public void Compute(IProgressMonitor monitor)
        {
            // The monitor returned by BeginWork replaces the argument, and that returned monitor
            // is the one closed in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 5);// This work amount is unknown
            try
            {
                // Clearing first keeps a repeated Compute from stacking a second copy of every top
                // node onto the collection.
                resultCollection.Clear();              

                foreach (var targetInputDetail in this.targetInputDetails)
                {
                    // The target item itself is the top node's data, and its repository URL is
                    // passed down to all three folders.
                    ResultViewTreeItem topNode = new ResultViewTreeItem(targetInputDetail.WorkspaceObject.Label, targetInputDetail.WorkspaceObject.TargetInputType, null, targetInputDetail, targetInputDetail.WorkspaceObject.RepositoryUrl);
                    topNode.Expanded = true;
                    ResultViewTreeItem includedDirectlyFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangeSetsIncludedDirectly, ResultTreeItemType.INCLUDED_FOLDER, topNode, null, targetInputDetail.WorkspaceObject.RepositoryUrl);
                    includedDirectlyFolder.Expanded = true;
                    ResultViewTreeItem includedIndirectlyFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangeSetsIncludedIndirectly, ResultTreeItemType.INCLUDED_FOLDER, topNode, null, targetInputDetail.WorkspaceObject.RepositoryUrl);
                    includedIndirectlyFolder.Expanded = true;
                    ResultViewTreeItem excludedFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangesetsNotIncluded, ResultTreeItemType.INCLUDED_FOLDER, topNode, null, targetInputDetail.WorkspaceObject.RepositoryUrl);
                    excludedFolder.Expanded = true;

                    // Each root is handled first, then its descendants depth-first, so work item
                    // nodes appear in the folders in pre-order: root, child, grandchild, next
                    // child.
                    foreach (var changeSetHierarchyData in ChangeSetHierarchy)
                    {
                        PopulateHierarchyNodes(targetInputDetail, changeSetHierarchyData, includedDirectlyFolder, includedIndirectlyFolder, targetInputDetail.DirectMatches, targetInputDetail.IndirectMatches, targetInputDetail.OnlyIndirectMatchesFound, excludedFolder);
                        PopulateHierarchyNodesforChildren(targetInputDetail, changeSetHierarchyData, includedDirectlyFolder, includedIndirectlyFolder, targetInputDetail.DirectMatches, targetInputDetail.IndirectMatches, targetInputDetail.OnlyIndirectMatchesFound, excludedFolder);
                    }
                    // The three folders are attached even when no work item node went into them,
                    // so every target always shows all three headings.
                    topNode.Add(includedDirectlyFolder);
                    topNode.Add(includedIndirectlyFolder);
                    topNode.Add(excludedFolder);
                    resultCollection.Add(topNode);                   
                }
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Adds up to three work item nodes for nodeDto, one per folder, each holding only those
        /// change sets of this work item that fall into that folder. A work item node is attached
        /// only if it received at least one change set, so a work item without matches adds
        /// nothing.
        /// </summary>
        private void PopulateHierarchyNodes(TargetListViewItem targetInputDetails, WorkItemHierarchyNodeData nodeDto, ResultViewTreeItem includedDirectlyFolder, ResultViewTreeItem includedIndirectlyFolder, List<ChangeSetDisplayItem> changeSetsIncludedDirectly, List<ChangeSetDisplayItem> changeSetsIncludedIndirectly, List<string> changeSetsForWhichIndirectMatchFound, ResultViewTreeItem excludedFolder)
        {
            if (nodeDto == null)
            {
                return;
            }

            // With a null or empty change set list no node is built and nothing is added.
            if (changeSets != null && changeSets.Count > 0)
            {
                ResultViewTreeItem workItemNode;
                ResultViewTreeItem workItemNodeIndirect;
                ResultViewTreeItem workItemNodeExcluded;

                if (nodeDto.WorkItem != null)
                {

                    // With a work item, all three nodes share the same label built from the work
                    // item's id and summary.
                    workItemNode = new ResultViewTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, includedDirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    workItemNodeIndirect = new ResultViewTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, includedIndirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    workItemNodeExcluded = new ResultViewTreeItem(string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, excludedFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                }
                else
                {
                    // Without a work item, each node's label carries a change set count instead:
                    // one chooses the singular message, any other count, zero included, the plural
                    // one.
                    workItemNode = new ResultViewTreeItem(changeSetsIncludedDirectly.Count == 1 ? string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset, 1) : string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changeSetsIncludedDirectly.Count), ResultTreeItemType.WORKITEM, includedDirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    workItemNodeIndirect = new ResultViewTreeItem(changeSetsIncludedIndirectly.Count == 1 ? string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset, 1) : string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changeSetsIncludedIndirectly.Count), ResultTreeItemType.WORKITEM, includedIndirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    // Change sets in neither match list count as not included, e.g. 10 located
                    // change sets with 3 direct and 2 indirect matches gives 10 - (3 + 2) = 5.
                    int changesetCount = changeSets.Count - (changeSetsIncludedDirectly.Count + changeSetsIncludedIndirectly.Count);
                    workItemNodeExcluded = new ResultViewTreeItem(changesetCount == 1 ? string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset, 1) : string.Format(LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changesetCount), ResultTreeItemType.WORKITEM, excludedFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                }

                workItemNode.Expanded = true;
                workItemNodeIndirect.Expanded = true;
                workItemNodeExcluded.Expanded = true;

                // These flags record whether a node got a child, deciding at the end which of the
                // three nodes are attached.
                bool anyDirectChangeSets = false;
                bool anyIndirectChangeSets = false;
                bool anyExcludedChangeSets = false;

                // Children follow the order of the located change set list, not the order of
                // nodeDto.ChangeSets, and change sets not linked to this work item are skipped
                // entirely.
                foreach (var changeSet in changeSets)
                {
                    ChangeSetDTO changeSetDto = changeSet; // created to avoid modification of closure issues when we run the logic within anonymous predicate function

                    if (nodeDto.ChangeSets != null && nodeDto.ChangeSets.ToList().Exists(match => match.ItemId.Equals(changeSetDto.ItemId)))
                    {
                        // Direct matches are checked first, so a change set in both match lists is
                        // shown only under the direct folder.
                        if (changeSetsIncludedDirectly.Exists(match => match.ItemId.Equals(changeSetDto.ItemId)))
                        {
                            // Only this branch wraps the change set in a ChangeSetDisplayItem; the
                            // other two pass the ChangeSetDTO itself as the item's data.
                            String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            string text = string.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, dateLabel);
                            ChangeSetDisplayItem displayItem = new ChangeSetDisplayItem(changeSetDto);
                            TargetInputDetails targetInputDetails1 = targetInputDetails.WorkspaceObject;
                            if (targetInputDetails1 != null)
                            {
                                // The workspace is attached only for workspace or stream targets,
                                // and the last argument marks whether the target is a stream.
                                if (targetInputDetails1.TargetInputType == ResultTreeItemType.WORKSPACE || targetInputDetails1.TargetInputType == ResultTreeItemType.STREAM)
                                {
                                    displayItem.Workspace = new com.ibm.team.scm.common.wrappers.WorkspaceWrapper(targetInputDetails1.RepositoryUrl, targetInputDetails1.ItemId, targetInputDetails1.Label, null, null, targetInputDetails1.TargetInputType == ResultTreeItemType.STREAM);
                                }
                            }
                            workItemNode.Add(new ResultViewTreeItem(text, ResultTreeItemType.CHANGESET, workItemNode, displayItem, nodeDto.RepositoryUrl));
                            anyDirectChangeSets = true;
                        }
                        else if (changeSetsIncludedIndirectly.Exists(match => match.ItemId.Equals(changeSetDto.ItemId)))
                        {
                            // For an indirect match the linked change set of the matching display
                            // item is shown beneath it, under a separate folder.
                            String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            string text = string.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, dateLabel);
                            ResultViewTreeItem changeSetTreeItem = new ResultViewTreeItem(text, ResultTreeItemType.CHANGESET, workItemNodeIndirect, changeSetDto, nodeDto.RepositoryUrl);
                            ChangeSetDisplayItem linkedChangeSetItem = null;
                            // Takes the first display item with the same ItemId; the enclosing
                            // Exists check means one is found here.
                            foreach (var match in changeSetsIncludedIndirectly)
                            {
                                if (match.ItemId.Equals(changeSetDto.ItemId))
                                {
                                    linkedChangeSetItem = match;
                                    break;
                                }
                            }
                            if (linkedChangeSetItem != null)
                            {
                                AddLinkedDisplayItemAsChild(changeSetTreeItem, linkedChangeSetItem, nodeDto.RepositoryUrl);
                            }
                            workItemNodeIndirect.Add(changeSetTreeItem);
                            anyIndirectChangeSets = true;
                        }
                        else
                        {
                            // Change sets linked to the work item but in neither match list go
                            // under the not-included folder.
                            String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            string text = string.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, dateLabel);
                            workItemNodeExcluded.Add(new ResultViewTreeItem(text, ResultTreeItemType.CHANGESET, workItemNodeExcluded, changeSetDto, nodeDto.RepositoryUrl));
                            anyExcludedChangeSets = true;
                        }
                    }
                }
                // Nodes left without change sets are discarded here instead of being added as
                // empty branches.
                if (anyDirectChangeSets)
                {
                    includedDirectlyFolder.Add(workItemNode);
                }
                if (anyIndirectChangeSets)
                {
                    includedIndirectlyFolder.Add(workItemNodeIndirect);
                }
                if (anyExcludedChangeSets)
                {
                    excludedFolder.Add(workItemNodeExcluded);
                }
            }
        }

        /// <summary>
        /// Adds a folder and one change set node for the item that parentDisplayItem is linked to;
        /// when there is no linked item, parent is left unchanged. Only one level is shown: the
        /// linked item's own link is not followed.
        /// </summary>
        private void AddLinkedDisplayItemAsChild(ResultViewTreeItem parent, ChangeSetDisplayItem parentDisplayItem, string repositoryUrl)
        {
            ChangeSetDisplayItem linkedChangeSetDisplayItem = parentDisplayItem.LinkedChangeSetItem;
            if (linkedChangeSetDisplayItem != null)
            {
                // Create a new Tree Item with a header as "Linked by"
                ResultViewTreeItem linkedByFolder =
                    new ResultViewTreeItem(FilesystemUIResourceUtil.IncludedByFolderTitle, ResultTreeItemType.EXCLUDED_FOLDER, parent, null, repositoryUrl);
                linkedByFolder.Expanded = true;
                parent.Add(linkedByFolder);

                // The label uses the same change set format as the other nodes, filled from the
                // display item's component, contributor, comment and date.
                String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(linkedChangeSetDisplayItem.LastChangeDate);
                string text = string.Format(FilesystemUIResourceUtil.ChangesetsFormat, linkedChangeSetDisplayItem.ComponentName, linkedChangeSetDisplayItem.ContributorName, linkedChangeSetDisplayItem.Comment, dateLabel);
                ResultViewTreeItem linkedTreeItem =
                    new ResultViewTreeItem(text, ResultTreeItemType.CHANGESET, linkedByFolder, linkedChangeSetDisplayItem, repositoryUrl);
                linkedByFolder.Add(linkedTreeItem);
            }
        }

        /// <summary>
        /// Visits every descendant of nodeDto depth-first and hands each one to
        /// PopulateHierarchyNodes with the same folders and match lists. A node with no children
        /// ends the recursion.
        /// </summary>
        private void PopulateHierarchyNodesforChildren(TargetListViewItem targetInputDetails, WorkItemHierarchyNodeData nodeDto, ResultViewTreeItem includedDirectlyFolder, ResultViewTreeItem includedIndirectlyFolder, List<ChangeSetDisplayItem> changeSetsIncludedDirectly, List<ChangeSetDisplayItem> changeSetsIncludedIndirectly, List<string> changeSetsForWhichIndirectMatchFound, ResultViewTreeItem excludedFolder)
        {
            if (nodeDto == null)
            {
                return;
            }

            WorkItemHierarchyDTO[] children = nodeDto.Children;
            if (children == null || children.Length == 0)
            {
                return;
            }

            foreach (var filteredChildrenNode in children)
            {
                // Each child DTO is copied into a fresh WorkItemHierarchyNodeData so that
                // PopulateHierarchyNodes can handle it like a root node.
                var childrenNodeData = new WorkItemHierarchyNodeData();
                childrenNodeData.ChangeSets = filteredChildrenNode.ChangeSets;
                // Every child must be a WorkItemHierarchyNodeDTO; any other runtime type makes
                // this cast throw InvalidCastException and stops Compute.
                childrenNodeData.WorkItem = ((WorkItemHierarchyNodeDTO)filteredChildrenNode).WorkItem;
                childrenNodeData.Children = filteredChildrenNode.Children;
                // The child takes its repository URL from its parent, so the whole subtree uses
                // the root's URL.
                childrenNodeData.RepositoryUrl = nodeDto.RepositoryUrl;
                
                //  branch out the child search
                WorkItemHierarchyNodeData childNodeDto = childrenNodeData;
                // Children are placed straight into the folders, not under their parent's work
                // item node, so the hierarchy is shown flat.
                PopulateHierarchyNodes(targetInputDetails, childNodeDto, includedDirectlyFolder, includedIndirectlyFolder, changeSetsIncludedDirectly, changeSetsIncludedIndirectly, changeSetsForWhichIndirectMatchFound, excludedFolder);
                if (childNodeDto.Children != null)
                {
                    PopulateHierarchyNodesforChildren(targetInputDetails, childNodeDto, includedDirectlyFolder, includedIndirectlyFolder, changeSetsIncludedDirectly, changeSetsIncludedIndirectly, changeSetsForWhichIndirectMatchFound, excludedFolder);
                }
            }
        }

    }
}
