/*
 * Runs a component search against one repository and exposes the matching components as rows in an
 * observable collection. Compute fetches every component of the repository and filters each one
 * through Matches. It fills SearchEntries with one ComponentViewObject per match, tagged with the
 * repository URL. A completed call replaces the previous rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// A component search of one repository: the repository's components whose name starts with
    /// the prefix (any case when asked) and, when an owner is given, that it owns; one row each.
    /// </summary>
    public class ComponentSearchData : ISearchInput
    {
        private readonly string viewId;
        private readonly ITeamRepository repository;
        private readonly string owner;
        private readonly OwnerType ownerType;
        private readonly string prefix;
        private readonly bool ignoreCase;
        /// <summary>
        /// Filled only by Compute; consumers observe it through SearchEntries.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();

        public ComponentSearchData(string viewId, ITeamRepository repository, string owner, OwnerType ownerType, string prefix, bool ignoreCase)
        {
            this.viewId = viewId;
            this.repository = repository;
            this.owner = owner;
            this.ownerType = ownerType;
            this.prefix = prefix;
            this.ignoreCase = ignoreCase;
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
            // Ten units, nine of them for the fetch; the last is settled by Done in the finally
            // block.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResources.FetchingComponents, 10);
            try
            {
                List<ScmComponent> components = ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, new SubProgressMonitor(monitor, 9));
                // Cancellation is checked before the old rows are cleared.
                ProgressMonitorUtil.CheckCancel(monitor);
                resultCollection.Clear();
                // A null component list leaves the collection empty.
                if (components == null)
                {
                    return;
                }
                string repositoryURL = repository.ConnectionInfo.RepositoryURI;
                foreach (ScmComponent component in components)
                {
                    if (Matches(component))
                    {
                        resultCollection.Add(new ComponentViewObject(component, repositoryURL));
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>The name starts with the prefix (none: any name) and the owner, when one was chosen, owns it.</summary>
        private bool Matches(ScmComponent component)
        {
            // Null components and components without a name never match.
            if (component == null || component.Name == null)
            {
                return false;
            }
            // An empty prefix accepts every name. Example: the prefix "core" matches "CoreLib"
            // only when ignoreCase is set, because Ordinal compares exact characters.
            if (!string.IsNullOrEmpty(prefix) && !component.Name.StartsWith(prefix, ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal))
            {
                return false;
            }
            // There is no owner filter when the owner type is UNKNOWN or no owner id was given.
            if (ownerType == OwnerType.UNKNOWN || string.IsNullOrEmpty(owner))
            {
                return true;
            }
            // The owner id must equal the owner's ItemId exactly, case included, and a component
            // with no owner fails.
            return component.Owner != null && owner == component.Owner.ItemId;
        }
    }
}
