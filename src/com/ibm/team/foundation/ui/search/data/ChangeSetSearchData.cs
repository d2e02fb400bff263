using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.service.rest;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// A change set search of one repository: the server's change set query with the given
    /// criteria, paged by modification time up to the search options' number of entries, then the
    /// found change sets resolved into result rows.
    /// </summary>
    public class ChangeSetSearchData : ISearchInput
    {
        private readonly string viewId;
        private readonly com.ibm.team.scm.service.rest.ParmsChangeSetSearchCriteria criteria;
        private readonly ITeamRepository repository;
        private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();

        public ChangeSetSearchData(string viewId, com.ibm.team.scm.service.rest.ParmsChangeSetSearchCriteria criteria, ITeamRepository repository)
        {
            this.viewId = viewId;
            this.criteria = criteria;
            this.repository = repository;
        }

        public string Description
        {
            get { return viewId; }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResourceUtil.FetchingChangeSets, 100);
            try
            {
                string repositoryURL = repository.ConnectionInfo.RepositoryURI;
                List<string> ids = FindChangeSetIds(ScmClient.DefaultInstance.SearchOptions.EntriesToShow, new SubProgressMonitor(monitor, 40));
                ProgressMonitorUtil.CheckCancel(monitor);
                ChangeSetSyncDTO[] changeSets = ids.Count == 0 ? new ChangeSetSyncDTO[0]
                    : GetChangeSets(repositoryURL, ids, criteria.contextType, criteria.contextHandleItemId, new SubProgressMonitor(monitor, 60));
                resultCollection.Clear();
                if (changeSets == null)
                {
                    return;
                }
                foreach (ChangeSetSyncDTO dto in changeSets)
                {
                    ChangesetViewObject row = new ChangesetViewObject(dto, repositoryURL, dto.ChangeSetItemId, GetIconType(dto));
                    row.WorkspaceItemId = criteria.contextHandleItemId;
                    row.Comment = LabelUtil.RemoveControlCharacters(GetChangeSetComment(dto));
                    row.Component = dto.ComponentName;
                    row.Creator = dto.AuthorContributorName;
                    row.LastChangeDate = dto.LastChangeDate;
                    row.PlannedForName = GetPlannedForName(dto);
                    row.PlannedForNameImage = GetPlannedForNameImage(dto);
                    row.PlannedForNameImageToolTip = GetPlannedForNameImageTooltip(dto);
                    resultCollection.Add(row);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The ids the query finds, in the server's order, without repeats and at most maxResults;
        /// a further page is asked for (modified before the last one found) while the server has
        /// more and the last page added some.
        /// </summary>
        private List<string> FindChangeSetIds(int maxResults, IProgressMonitor monitor)
        {
            List<string> result = new List<string>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 10);
            try
            {
                IScmRestService service = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRestService>();
                while (true)
                {
                    ItemQueryPageDTO page = service.getFindChangeSets(criteria, new SubProgressMonitor(monitor, 8));
                    int before = result.Count;
                    if (page != null && page.ResultItemIds != null)
                    {
                        foreach (string id in page.ResultItemIds)
                        {
                            if (result.Count >= maxResults)
                            {
                                break;
                            }
                            if (!result.Contains(id))
                            {
                                result.Add(id);
                            }
                        }
                    }
                    if (page == null || !page.HasMore || result.Count == before || result.Count >= maxResults)
                    {
                        break;
                    }
                    ChangeSetSyncDTO[] last = GetChangeSets(repository.ConnectionInfo.RepositoryURI, new List<string> { result[result.Count - 1] }, null, null, new SubProgressMonitor(monitor, 2));
                    if (last == null || last.Length != 1)
                    {
                        break;
                    }
                    criteria.modifiedBeforeTimestamp = last[0].LastChangeDate;
                }
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// The change sets of the ids, resolved in the given context (type and item id) when there
        /// is one, without their changes.
        /// </summary>
        public static ChangeSetSyncDTO[] GetChangeSets(string repositoryURL, List<string> changeSetIds, string contextType, string contextItemId, IProgressMonitor monitor)
        {
            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.includeChanges = false;
            settings.includeFoldersInChangeLists = false;
            settings.skipSubcomponentInfoFile = true;
            if (!string.IsNullOrEmpty(contextType) && !string.IsNullOrEmpty(contextItemId))
            {
                settings.context = new ParmsContext();
                settings.context.repositoryUrl = repositoryURL;
                settings.context.type = contextType;
                settings.context.itemId = contextItemId;
            }
            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            parms.repositoryUrl = repositoryURL;
            parms.changeSetItemIds = changeSetIds.ToArray();
            parms.settings = settings;
            return FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, monitor);
        }

        /// <summary>
        /// The comment shown: the first work item's label and the comment ("label - comment"), or
        /// whichever of the two there is.
        /// </summary>
        public static string GetChangeSetComment(ChangeSetSyncDTO dto)
        {
            string label = dto.WorkItems != null && dto.WorkItems.Length > 0 && dto.WorkItems[0] != null ? dto.WorkItems[0].Label : null;
            string comment = dto.ChangeSetComment;
            if (string.IsNullOrEmpty(label))
            {
                return comment;
            }
            return string.IsNullOrEmpty(comment) ? label : label + " - " + comment;
        }

        /// <summary>Several linked work items, one (or an empty list), or none.</summary>
        public static ChangesetViewObject.IconType GetIconType(ChangeSetSyncDTO dto)
        {
            if (dto != null && dto.WorkItems != null)
            {
                return dto.WorkItems.Length > 1 ? ChangesetViewObject.IconType.MULTI_WORKITEM : ChangesetViewObject.IconType.SINGLE_WORKITEM;
            }
            return ChangesetViewObject.IconType.NO_CHANGESET;
        }

        /// <summary>The iterations the change set's work items are planned for, the first one; empty when none.</summary>
        public static string GetPlannedForName(ChangeSetSyncDTO dto)
        {
            if (dto == null || dto.PlannedFor == null || dto.PlannedFor.Length == 0)
            {
                return string.Empty;
            }
            return dto.PlannedFor[0];
        }

        /// <summary>No image marks the planned-for column (the image names are not known).</summary>
        public static Uri GetPlannedForNameImage(ChangeSetSyncDTO dto)
        {
            return null;
        }

        /// <summary>All the iterations, one a line, when the work items are planned for several; else null.</summary>
        public static string GetPlannedForNameImageTooltip(ChangeSetSyncDTO dto)
        {
            if (dto == null || dto.PlannedFor == null || dto.PlannedFor.Length < 2)
            {
                return null;
            }
            return string.Join(Environment.NewLine, dto.PlannedFor);
        }
    }
}
