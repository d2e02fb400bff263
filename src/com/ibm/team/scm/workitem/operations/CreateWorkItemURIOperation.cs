/*
 * Builds web URIs for viewing work items, adding them to WorkItemUri and the numeric IDs to
 * WorkItemIdList, which is kept free of duplicates. For each entry with a work item item ID, Run
 * fetches the item's "id" attribute from its repository and builds an item-name URI from the
 * number. Otherwise it builds a URI from WorkItemLocation. Run stops with false at the first entry
 * whose fetch returns null or that has neither value, and the URIs already gathered for earlier
 * entries stay in the lists.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.scm.workitem.operations
{
    public class CreateWorkItemURIOperation : com.ibm.team.foundation.core.operations.AbstractOperation
    {
        private readonly List<WorkItemData> workItemDataList;

        public List<Uri> WorkItemUri { get; private set; }

        /// <summary>
        /// The Contains checks before each Add keep IDs unique, while WorkItemUri may hold the same
        /// URI more than once.
        /// </summary>
        public List<int> WorkItemIdList { get; private set; }

        public CreateWorkItemURIOperation(List<WorkItemData> workItemDataList)
        {
            this.workItemDataList = workItemDataList;
            WorkItemUri = new List<Uri>(2);
            WorkItemIdList = new List<int>(2);
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The total work scales with the number of entries.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.OperationIsInProgress, workItemDataList.Count * 10);
            try
            {
                foreach (WorkItemData workItemData in workItemDataList)
                {
                    // The repository is looked up per entry; its ConnectionInfo.RepositoryURI, not
                    // the entry's URL string, is the base of the built URI.
                    ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workItemData.RepositoryURL);
                    if (workItemData.WorkItemItemId != null)
                    {
                        // Only the "id" and "projectArea" attributes are requested.
                        WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItemAttributes(workItemData.WorkItemItemId, null, teamRepository, new string[] { "id", "projectArea" }, new SubProgressMonitor(monitor, 25));
                        if (workItem == null)
                            return false;

                        // id stays 0 when there is no "id" attribute or its text does not parse.
                        // For example, "123" gives 123, while a missing or non-numeric value
                        // leaves 0 and the entry's own Id is used instead.
                        int id = 0;
                        if (workItem.Attributes != null && workItem.Attributes.Length > 0)
                        {
                            for (int i = 0; i < workItem.Attributes.Length; i++)
                            {
                                string key = workItem.Attributes[i].Key;
                                if (key == "id")
                                {
                                    // The attribute value is cast to UIItemDTO, so any other type
                                    // throws InvalidCastException.
                                    UIItemDTO dto = (UIItemDTO)workItem.Attributes[i].Value;
                                    if (dto != null)
                                    {
                                        if (int.TryParse(dto.Id, out id))
                                            workItem.Id = id;
                                    }
                                }
                            }
                        }
                        if (id == 0)
                            id = workItemData.Id;
                        CreateWorkItemURI(teamRepository.ConnectionInfo.RepositoryURI, id);
                    }
                    else if (!String.IsNullOrEmpty(workItemData.WorkItemLocation))
                    {
                        // Reached only when there is no item ID, so the location string decides
                        // the URI.
                        CreateWorkItemURI(teamRepository.ConnectionInfo.RepositoryURI, workItemData.WorkItemLocation);
                    }
                    else
                        return false;
                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void CreateWorkItemURI(string repositoryURI, int workItemID)
        {
            WorkItemUri.Add(GetViewWorkItemWebUrl(repositoryURI, workItemID));
        }

        private void CreateWorkItemURI(string repositoryURI, string workItemLocation)
        {
            if (!String.IsNullOrEmpty(workItemLocation))
            {
                // The segment after the last '/' is taken as the numeric ID, so "a/b/42" records
                // 42. A non-numeric segment or a trailing '/' records nothing, but the URI is
                // still added.
                int lastSlashIndex = workItemLocation.LastIndexOf('/');
                if (lastSlashIndex != -1 && lastSlashIndex < workItemLocation.Length)
                {
                    int wiId;
                    if (Int32.TryParse(workItemLocation.Substring(lastSlashIndex + 1), out wiId) && !WorkItemIdList.Contains(wiId))
                        WorkItemIdList.Add(wiId);
                }

                WorkItemUri.Add(GetViewWorkItemWebUrl(repositoryURI, workItemLocation));
            }
        }

        /// <summary>
        /// No separator goes between the repository URL and "resource/", so the base must already
        /// end with '/'. An invalid result makes the Uri constructor throw UriFormatException.
        /// </summary>
        private static Uri GetViewWorkItemWebUrl(string repositoryURL, string workItemLocation)
        {
            return new Uri(repositoryURL + "resource/" + workItemLocation);
        }

        /// <summary>
        /// Records the ID as a side effect; ID 7 yields the base followed by
        /// "resource/itemName/com.ibm.team.workitem.WorkItem/7".
        /// </summary>
        private Uri GetViewWorkItemWebUrl(string repositoryURL, int workItemID)
        {
            if (!WorkItemIdList.Contains(workItemID))
                WorkItemIdList.Add(workItemID);
            return new Uri(repositoryURL + "resource/itemName/com.ibm.team.workitem.WorkItem/" + workItemID);
        }

        /// <summary>
        /// The label text before its first ':' is used as the ID, so "42: Fix crash" gives "42".
        /// That text goes into the URI even when it does not parse as a number, and a label without
        /// ':' returns null.
        /// </summary>
        private Uri GetViewWorkItemWebUrl(string repositoryURL, com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO wiSyncDTO)
        {
            if (!String.IsNullOrEmpty(wiSyncDTO.Label) && wiSyncDTO.Label.Contains(":"))
            {
                string wiIDString = wiSyncDTO.Label.Substring(0, wiSyncDTO.Label.IndexOf(":"));
                int wiID;
                if (int.TryParse(wiIDString, out wiID) && !WorkItemIdList.Contains(wiID))
                    WorkItemIdList.Add(wiID);

                return new Uri(repositoryURL + "resource/itemName/com.ibm.team.workitem.WorkItem/" + wiIDString);

            }
            return null;
        }
    }
}
