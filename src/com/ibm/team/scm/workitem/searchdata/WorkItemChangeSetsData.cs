/*
 * Finds the change sets linked to a set of work items and fills an observable collection with view
 * objects for them. Compute drives the work in two phases: FindChangeSets loads each work item and
 * collects the item IDs from its change set links, then the private GetChangeSets overload asks
 * the filesystem REST client for those change sets and converts each result. The collection is
 * created once and handed out through SearchEntries, so a bound view sees each Clear and Add. It
 * is cleared only when the server returns an array; if there are no IDs or no client, the earlier
 * contents stay.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.ibm.team.scm.ui;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.searchdata
{
    public class WorkItemChangeSetsData : ISearchInput
    {
        private readonly String id;
        private readonly String rURL;
        private readonly ITeamRepository repository;
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly WorkItemWrapper[] workitemWrappers;

        public WorkItemChangeSetsData(String id, WorkItemWrapper[] workitemWrappers, ITeamRepository repository)
        {
            this.id = id;
            this.workitemWrappers = workitemWrappers;
            this.repository = repository;
            // The repository URI is read once here, so a null repository fails at construction
            // rather than during Compute.
            this.rURL = repository.ConnectionInfo.RepositoryURI;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
        }
        /// <summary>
        /// Collects the ItemId of every link under each link type whose ItemType is "ChangeSet".
        /// Duplicates are kept, and a null DTO or null LinkTypes yields an empty list.
        /// </summary>
        private static List<String> GetChangeSets(WorkItemDTO wiDTO)
        {
            List<String> result = new List<string>();
            if (wiDTO != null && wiDTO.LinkTypes != null)
            {
                for (int i = 0; i < wiDTO.LinkTypes.Length; i++)
                {
                    LinkTypeDTO rValue = wiDTO.LinkTypes[i];
                    if (rValue != null && rValue.ItemType != null && rValue.ItemType.Equals("ChangeSet"))
                    {
                        for (int j = 0; j < rValue.LinkDTOs.Length; j++)
                        {
                            result.Add(rValue.LinkDTOs[j].ItemId);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prefixes the comment with the label of the first linked work item only. For example,
        /// label "42" and comment "Fix" give "42 - Fix"; a label with no comment gives "42"; with
        /// no label the comment is returned unchanged, even if it is null.
        /// </summary>
        private static String GetChangeSetComment(ChangeSetSyncDTO dto)
        {
            String wiLabel = null;
            String comment = dto.ChangeSetComment;
            if (dto.WorkItems != null && dto.WorkItems.Length > 0)
            {
                wiLabel = dto.WorkItems[0].Label;
            }
            if (!string.IsNullOrEmpty(wiLabel) && !string.IsNullOrEmpty(comment))
            {
                // we can't simply use the messageFormat because the arguments are polluted by the
                // control character, which will be filtered out later
                comment = wiLabel + " - " + comment; // NON-NLS-1
            }
            else if (!string.IsNullOrEmpty(wiLabel) && string.IsNullOrEmpty(comment))
            {
                comment = wiLabel;
            }
            return comment;
        }

        /// <summary>
        /// A non-null WorkItems array with more than one entry gives MULTI_WORKITEM. Any other
        /// non-null array, including an empty one, gives SINGLE_WORKITEM. Only a null DTO or a null
        /// array gives NO_CHANGESET.
        /// </summary>
        private ChangesetViewObject.IconType GetIconType(ChangeSetSyncDTO dto)
        {
            if (dto != null && dto.WorkItems != null)
            {
                if (dto.WorkItems.Length > 1)
                    return ChangesetViewObject.IconType.MULTI_WORKITEM;
                return ChangesetViewObject.IconType.SINGLE_WORKITEM;
            }
            return ChangesetViewObject.IconType.NO_CHANGESET;
        }

        public void Compute(IProgressMonitor topMonitor)
        {
            // The 110 units split as 10 reported at once, 40 for finding IDs and 60 for fetching
            // change sets.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResourceUtil.FetchingChangeSets, 110);
            monitor.Worked(10);

            // FindChangeSets runs before the fetch because its list is the argument; the server
            // call only ever sees IDs gathered from the work items.
            this.GetChangeSets(rURL,
            this.FindChangeSets(new SubProgressMonitor(monitor, 40)),
            new SubProgressMonitor(monitor, 60));

            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private List<String> FindChangeSets(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 500);
            List<String> result = new List<string>();
            try
            {
                // Integer division spreads 500 units over the wrappers. With 3 wrappers each gets
                // 166, so 498 are reported before Done.
                int timeEach = 500 / workitemWrappers.Length;
                for (int i = 0; i < workitemWrappers.Length; i++)
                {
                    WorkItemWrapper wiWrapper = workitemWrappers[i];

                    WorkItemDTO wiDTO;
                    // The item ID is used when present; otherwise the numeric work item ID is
                    // converted to a string and looked up instead.
                    if (wiWrapper.WorkItemItemID != null)
                        wiDTO = WorkItemClient.DefaultInstance.GetWorkItem(wiWrapper.WorkItemItemID, this.repository,
                            false, true, false, false, new SubProgressMonitor(monitor, timeEach));
                    else
                        wiDTO = WorkItemClient.DefaultInstance.GetWorkItemById(Convert.ToString(wiWrapper.WorkItemID), this.repository,
                            false, true, false, false, new SubProgressMonitor(monitor, timeEach));

                    // A work item that could not be loaded adds nothing and does not stop the
                    // loop.
                    if (wiDTO != null)
                        result.AddRange(GetChangeSets(wiDTO));
                }
            }
            finally
            {
                // Done runs in the finally block, so the monitor is closed even if a lookup
                // throws.
                monitor.Done();
            }
            return result;
        }

        private void GetChangeSets(String repoURL, List<String> changeSetIDs, IProgressMonitor monitor)
        {
            // Of the 110 units, 50 go to obtaining the client and 50 to the change set request.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 110);
            try
            {
                // With no IDs, the method returns before any server work. The finally block still
                // calls Done, and the collection is left as it was.
                if (changeSetIDs.Count == 0)
                    return;
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 50));
                ProgressMonitorUtil.CheckCancel(monitor);

                if (client == null)
                    return;
                // includeChanges is false, so only change set summaries are requested, not their
                // individual changes.
                ParmsGetChangeSets parms = new ParmsGetChangeSets()
                {
                    repositoryUrl = repoURL,
                    changeSetItemIds = changeSetIDs.ToArray(),
                    settings = new ParmsResolveChangeSet()
                    {
                        includeChanges = false,
                        includeFoldersInChangeLists = false
                    }
                };

                ChangeSetSyncDTO[] result = client.getChangeSets(parms, new SubProgressMonitor(monitor, 50));
                if (result != null)
                {
                    // Clearing here, after a successful response, means a failed or empty lookup
                    // earlier never wipes the previous results.
                    this.resultCollection.Clear();
                    for (int i = 0; i < result.Length; i++)
                    {
                        ChangeSetSyncDTO csDTO = result[i];
                        // Each view object takes its item ID and icon from the DTO. The comment
                        // combines the work item label with the change set comment before control
                        // characters are removed.
                        ChangesetViewObject csVO = new ChangesetViewObject(csDTO, repoURL, csDTO.ChangeSetItemId, GetIconType(csDTO))
                        {
                            Comment = LabelUtil.RemoveControlCharacters(GetChangeSetComment(csDTO)),
                            Component = csDTO.ComponentName,
                            Creator = csDTO.AuthorContributorName,
                            LastChangeDate = csDTO.LastChangeDate,
                            PlannedForName = ChangeSetSearchData.GetPlannedForName(csDTO),
                            PlannedForNameImage = ChangeSetSearchData.GetPlannedForNameImage(csDTO),
                            PlannedForNameImageToolTip = ChangeSetSearchData.GetPlannedForNameImageTooltip(csDTO)
                        };
                        this.resultCollection.Add(csVO);
                    }
                }
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The same collection instance is returned on every call.
        /// </summary>
        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        public string Description
        {
            get { return id; }
        }
    }
}
