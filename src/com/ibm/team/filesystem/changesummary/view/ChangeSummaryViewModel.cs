using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// The change summary's data: the input change sets keyed by id and component, the reports the
    /// server returned and their parsed form, the context the paths were resolved in, the selected
    /// tree node and the details pane's rows.
    /// </summary>
    public class ChangeSummaryViewModel : INotifyPropertyChanged
    {
        private ChangeSummaryTreeItem selection;
        private bool isDetailsPaneVisible;

        public ChangeSummaryViewModel()
        {
            CsId2CsWrapperMap = new Dictionary<string, ChangeSetWrapper>();
            ComponentId2CsIdMap = new Dictionary<string, List<string>>();
            ComponentId2ComponentWrapperMap = new Dictionary<string, ComponentWrapper>();
            ConsolidatedChangesPathReports = new List<ScmConsolidatedChangeSetsPathReport>();
            DetailsPaneItemsCollection = new ObservableCollection<DetailPaneViewItem>();
            ContextTypeId = String.Empty;
            ContextId = String.Empty;
            ContextName = String.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string RepositoryURI { get; set; }
        public IDictionary<string, ChangeSetWrapper> CsId2CsWrapperMap { get; private set; }
        public IDictionary<string, List<string>> ComponentId2CsIdMap { get; private set; }
        public IDictionary<string, ComponentWrapper> ComponentId2ComponentWrapperMap { get; private set; }
        public ScmConsolidatedChangesReport ConsolidatedChangesReport { get; set; }
        public ConsolidatedChangeSetsParseResult ConsolidatedChangeSetsParseResult { get; set; }
        public List<ScmConsolidatedChangeSetsPathReport> ConsolidatedChangesPathReports { get; private set; }
        public string ContextTypeId { get; set; }
        public string ContextId { get; set; }
        public string ContextName { get; set; }
        internal ChangeSummaryPage LoadedPage { get; set; }
        public ObservableCollection<DetailPaneViewItem> DetailsPaneItemsCollection { get; private set; }

        /// <summary>
        /// Later pages of a component's report are asked for with that component's change sets, so
        /// paging is possible only when every input change set is known under its component.
        /// </summary>
        public bool PagingPossible
        {
            get
            {
                int count = 0;
                foreach (List<string> ids in ComponentId2CsIdMap.Values)
                {
                    count += ids.Count;
                }
                return CsId2CsWrapperMap.Count > 0 && count == CsId2CsWrapperMap.Count;
            }
        }

        public ChangeSummaryTreeItem Selection
        {
            get { return selection; }
            set { selection = value; OnPropertyChanged("Selection"); }
        }

        public bool IsDetailsPaneVisible
        {
            get { return isDetailsPaneVisible; }
            set { isDetailsPaneVisible = value; OnPropertyChanged("IsDetailsPaneVisible"); }
        }

        /// <summary>
        /// Takes the input change sets into the maps. All must come from one repository; a null
        /// wrapper, a wrapper without id or a second repository turns the input down and leaves the
        /// maps empty.
        /// </summary>
        public bool ParseInputChangeSets(ChangeSetWrapper[] inputChangeSets)
        {
            CsId2CsWrapperMap.Clear();
            ComponentId2CsIdMap.Clear();
            ComponentId2ComponentWrapperMap.Clear();
            RepositoryURI = null;
            if (inputChangeSets == null || inputChangeSets.Length == 0)
            {
                return false;
            }
            string repositoryURI = null;
            foreach (ChangeSetWrapper wrapper in inputChangeSets)
            {
                if (wrapper == null || String.IsNullOrEmpty(wrapper.ChangeSetId) || String.IsNullOrEmpty(wrapper.RepositoryURL)
                    || (repositoryURI != null && !String.Equals(repositoryURI, wrapper.RepositoryURL, StringComparison.OrdinalIgnoreCase)))
                {
                    CsId2CsWrapperMap.Clear();
                    ComponentId2CsIdMap.Clear();
                    ComponentId2ComponentWrapperMap.Clear();
                    return false;
                }
                repositoryURI = wrapper.RepositoryURL;
                CsId2CsWrapperMap[wrapper.ChangeSetId] = wrapper;
                if (!String.IsNullOrEmpty(wrapper.ComponentId))
                {
                    List<string> ids;
                    if (!ComponentId2CsIdMap.TryGetValue(wrapper.ComponentId, out ids))
                    {
                        ids = new List<string>();
                        ComponentId2CsIdMap[wrapper.ComponentId] = ids;
                    }
                    if (!ids.Contains(wrapper.ChangeSetId))
                    {
                        ids.Add(wrapper.ChangeSetId);
                    }
                    if (wrapper.ComponentWrapper != null && !ComponentId2ComponentWrapperMap.ContainsKey(wrapper.ComponentId))
                    {
                        ComponentId2ComponentWrapperMap[wrapper.ComponentId] = wrapper.ComponentWrapper;
                    }
                }
            }
            RepositoryURI = repositoryURI;
            return true;
        }

        public void ClearDetailsPaneItemsCollection()
        {
            DetailsPaneItemsCollection.Clear();
        }

        public void AddItemToDetailsPaneItemsCollection(DetailPaneViewItem item)
        {
            if (item != null)
            {
                DetailsPaneItemsCollection.Add(item);
            }
        }

        /// <summary>
        /// Fetches each distinct creator once and writes the name into the rows it created.
        /// </summary>
        public void PopulateAuthorInformation(ITeamRepository repository, List<DetailPaneViewItem> items, IProgressMonitor monitor)
        {
            if (repository == null || items == null)
            {
                return;
            }
            Dictionary<string, string> names = new Dictionary<string, string>();
            foreach (DetailPaneViewItem item in items)
            {
                if (monitor != null && monitor.Canceled)
                {
                    return;
                }
                if (item.CreatorHandle == null || String.IsNullOrEmpty(item.CreatorHandle.ItemId))
                {
                    continue;
                }
                string name;
                if (!names.TryGetValue(item.CreatorHandle.ItemId, out name))
                {
                    ContributorWorkingCopy contributor = AdminClient.DefaultInstance.GetContributorByUUID(repository, item.CreatorHandle.ItemId, monitor);
                    name = contributor != null ? contributor.Name : null;
                    names[item.CreatorHandle.ItemId] = name;
                }
                item.CreatorName = name;
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// One row of the details pane: a change set's change to the selected file.
    /// </summary>
    public class DetailPaneViewItem
    {
        public DetailPaneViewItem(ChangeSummaryReviewEntry reviewEntry)
        {
            ReviewEntry = reviewEntry;
        }

        public ChangeSummaryReviewEntry ReviewEntry { get; private set; }
        public ScmHandle CreatorHandle { get; set; }
        public string CreatorName { get; set; }
        public string Comment { get; set; }
        public string LastModifiedDate { get; set; }
    }

    /// <summary>
    /// Raised when a change summary computation ends: the input it ran on and its status
    /// (true: results, false: failed, null: the change sets touch no items).
    /// </summary>
    public class ConsolidatedChangesComputationCompleteArgs : EventArgs
    {
        public ConsolidatedChangesComputationCompleteArgs(ChangeSetWrapper[] changeSetWrappers, bool? status)
        {
            ChangeSetWrappers = changeSetWrappers;
            Status = status;
        }

        public ChangeSetWrapper[] ChangeSetWrappers { get; private set; }
        public bool? Status { get; private set; }
    }
}
