/*
 * Runs a stream and workspace search through a SearchHandler and caches the results by selection
 * type. The cache is reused while the search text and repository URI match the previous search,
 * ignoring case. The nested command behind Search takes a ParmsSearchCriteria, puts its repository
 * on the shared SearchInputData and calls PerformSearch. PerformSearch fills the cache for the
 * requested type, then rebuilds SearchResult from it without the ignored workspace IDs. A new text
 * or repository clears all three caches before the handler is called.
 */
using System.Collections.Generic;
using com.ibm.team.scm.common;
using System.Windows.Input;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.scm.client;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    internal class SearchStreamWorkspace
    {
        /// <summary>
        /// PerformSearch assigns a new list here on each search, so a caller holding an earlier
        /// SearchResult reference keeps the old contents.
        /// </summary>
        private List<WorkspaceStreamItem> _searchResult;
        /// <summary>
        /// These hold the last search text and repository URI. They start empty, so the cache
        /// branch in PerformSearch is taken only once both match a real earlier search.
        /// </summary>
        private string _searchText = string.Empty;
        private string _repository = string.Empty;
        private System.Windows.Input.ICommand _searchCommand;
        /// <summary>
        /// This object is shared with the handler calls. Its SelectionType is overwritten before
        /// every handler call, and the command sets SearchRepository.
        /// </summary>
        private SearchInputData searchData;
        private ScmClient scmclient = ScmClient.DefaultInstance;        
        /// <summary>
        /// A null list means that type has not been fetched for the current text and repository.
        /// </summary>
        private List<WorkspaceStreamItem> allStreamsAndWorkspaces;
        private List<WorkspaceStreamItem> allStreams;
        private List<WorkspaceStreamItem> allWorkspaces;
        private SearchHandler handler;

      

        public SearchStreamWorkspace(SearchInputData searchData)
        {
            _searchResult = new List<WorkspaceStreamItem>();
            handler = new SearchHandler();            
            _searchCommand = new SearchWorkspaceCommand(this);
            this.searchData = searchData;
        }
      

        public List<WorkspaceStreamItem> SearchResult
        {
            get { return _searchResult; }
        }

        public ICommand Search
        {
            get { return _searchCommand; }
        }

        /// <summary>
        /// The parameters shadow the fields of the same names, so the fields are reached through
        /// this. For example, searching "Dev" and then "dev" as STREAM on the same repository makes
        /// no second handler call. A later COMMON search fetches only the COMMON list.
        /// </summary>
        private void PerformSearch(string _searchText, ITeamRepository _repository, SelectionType type, List<string> ignoreWorkspaces, IProgressMonitor monitor)
        {
              // Both sides are lowered, so a difference only in case counts as the same search.
              if (this._searchText.ToLower().Equals(_searchText.ToLower()) && this._repository.ToLower().Equals(_repository.ConnectionInfo.RepositoryURI.ToLower()))
            {
                //repo and search string are the same                
                //perform search to get results if search type is not available
                if (type == SelectionType.STREAM && allStreams == null)
                {
                    searchData.SelectionType = type;
                    allStreams = handler.PerformSearch(_searchText, _repository, searchData, monitor);
                }
                else if (type == SelectionType.WORKSPACE && allWorkspaces == null)
                {
                    searchData.SelectionType = type;
                    allWorkspaces = handler.PerformSearch(_searchText, _repository, searchData, monitor);
                }
                else if (type == SelectionType.COMMON && allStreamsAndWorkspaces == null)
                {
                    searchData.SelectionType = type;
                    allStreamsAndWorkspaces = handler.PerformSearch(_searchText, _repository, searchData, monitor);
                }
            }
            else
            {
                // a) either current search is a fresh search string (or) repository is changed, reset the all objects to null;
                this._searchText = _searchText;
                this._repository = _repository.ConnectionInfo.RepositoryURI;
                searchData.SelectionType = type;
               
                // All three caches are cleared, so lists from an earlier text or repository are
                // never shown together with new ones.
                allStreamsAndWorkspaces = allStreams = allWorkspaces = null;
                //perform search for the selected option (type)
                List<WorkspaceStreamItem> result = handler.PerformSearch(_searchText, _repository, searchData, monitor);
                // Only the requested type is filled. The other types stay null and are fetched
                // later through the first branch.
                switch (type)
                {
                    case SelectionType.COMMON:
                        allStreamsAndWorkspaces = result;
                        break;
                    case SelectionType.STREAM:
                        allStreams = result;
                        break;
                    case SelectionType.WORKSPACE:
                        allWorkspaces = result;
                        break;
                }
            }
            // This runs on both branches, so a cache hit still rebuilds the list and applies the
            // current ignore list.
            _searchResult = GetItemsToDisplay(type, ignoreWorkspaces);
        }


        /// <summary>
        /// Copies the cache for the type into a new list. A null cache is replaced by an empty
        /// list, so that type then counts as fetched and will not be searched again for the same
        /// text and repository. Any other type value returns an empty list.
        /// </summary>
        private List<WorkspaceStreamItem> GetItemsToDisplay(SelectionType type, List<string> ignoreWorkspaces)
        {
            //what type of items to be shown
            List<WorkspaceStreamItem> result = new List<WorkspaceStreamItem>();
            if (type.Equals(SelectionType.COMMON))
            {
                //get only atomic recent objects irrespective of search term
                result.AddRange(allStreamsAndWorkspaces ?? (allStreamsAndWorkspaces = new List<WorkspaceStreamItem>()));
            }
            if (type.Equals(SelectionType.STREAM))
            {
               
                //get only streams
                
                result.AddRange(allStreams ?? (allStreams = new List<WorkspaceStreamItem>()));
            }
            if (type.Equals(SelectionType.WORKSPACE))
            {
                //get only workspaces
                result.AddRange(allWorkspaces ?? (allWorkspaces = new List<WorkspaceStreamItem>()));
            }

            //ignore few if there is a list to be ignored
            if (ignoreWorkspaces != null && ignoreWorkspaces.Count > 0)
            {
                // Walking backwards keeps the unvisited indexes valid after RemoveAt. For items
                // 0..2, removing 2 leaves 0 and 1 where they were.
                for (int index = result.Count - 1; index >= 0; index--)
                {
                    WorkspaceStreamItem item = result[index];
                    if (ignoreWorkspaces.Contains(item.Workspace.ItemId))
                    {
                        result.RemoveAt(index);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears and refills the existing _searchResult instance, unlike PerformSearch, which
        /// swaps in a new list.
        /// </summary>
        private void UpdateResult(List<WorkspaceStreamItem> result)
        {
            //populate the all items to the result
            _searchResult.Clear();
            foreach (WorkspaceStreamItem item in result)
            {
                _searchResult.Add(item);
            }
        }

        /// <summary>
        /// CanExecute always returns true and CanExecuteChanged drops its handlers, so bound
        /// controls are never disabled by this command.
        /// </summary>
        private class SearchWorkspaceCommand : ICommand
        {
            private SearchStreamWorkspace searchStreamWorkspace;
            public SearchWorkspaceCommand(SearchStreamWorkspace searchStreamWorkspace)
            {
                this.searchStreamWorkspace = searchStreamWorkspace;
            }
            #region ICommand Members

            public event System.EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
               // Any other parameter type gives null here, and the next line then throws
               // NullReferenceException.
               ParmsSearchCriteria criteria = parameter as ParmsSearchCriteria;
               // The repository is set before PerformSearch so that the handler calls see it on
               // the shared searchData.
               searchStreamWorkspace.searchData.SearchRepository = criteria.Repository;
               searchStreamWorkspace.PerformSearch(criteria.SearchString, criteria.Repository, 
                   criteria. RadioSelectionType, criteria.ignoreWorkspaces, criteria.Monitor);
            }
            #endregion
        }
    }
}
