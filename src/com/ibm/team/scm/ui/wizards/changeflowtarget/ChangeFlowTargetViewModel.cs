/*
 * Runs flow-target searches and saves for the wizard through two ICommand objects, each of which
 * unpacks its parameter object and calls a private method. Searches go through
 * FlowTargetDataHandler and are cached by search text: the merged result list is kept, and the
 * stream-only and workspace-only lists are derived from it on demand. The active workspace's DTO
 * is fetched once and reused by later searches. Saving changes either the workspace flow target or
 * the flow target of the chosen components, depending on the input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public class ChangeFlowTargetViewModel
    {
        private List<WorkspaceViewModel> _searchResult;
        private ICommand _searchCommand;
        private ICommand _saveCommand;
        private FlowTargetPickerData _data;
        /// <summary>
        /// Last search text used; starting empty means a first search with empty text still runs,
        /// because the cache is null.
        /// </summary>
        private string _searchText = string.Empty;
        private FlowTargetDataHandler handler;
        private ScmClient scmclient = ScmClient.DefaultInstance;

        /// <summary>
        /// Caches for the last search text: the merged list, and the stream-only and workspace-only
        /// subsets built lazily from it.
        /// </summary>
        private List<WorkspaceViewModel> allStreamsCumWorkspaces;
        private List<WorkspaceViewModel> allStreams;
        private List<WorkspaceViewModel> allWorkspaces;
        private WorkspaceDTO _workspaceDto;

        public ChangeFlowTargetViewModel(FlowTargetPickerData _data)
        {
            this._data = _data;
            _searchResult = new List<WorkspaceViewModel>();
            handler = new FlowTargetDataHandler();
            _searchCommand = new SearchWorkspaceCommand(this);
            _saveCommand = new SaveFlowTargetCommand(this);
        }

        public List<WorkspaceViewModel> SearchResult
        {
            get { return _searchResult; }
        }

        public ICommand Search
        {
            get { return _searchCommand; }
        }

        public ICommand Save
        {
            get { return _saveCommand; }
        }

        private void PerformSearch(string _searchText, SelectionType type, IProgressMonitor monitor)
        {
            // The DTO is fetched once per view model; with no active workspace id it stays null
            // and the handler skips the local search.
            if (_workspaceDto == null && _data.Input.ActiveWorkspaceItemId != null)
            {
                _workspaceDto = scmclient.GetWorkspace(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId, null);
            }

            // A case-insensitive match with the previous text reuses the cached results, so "Dev"
            // after "dev" does not query the repository again.
            if (this._searchText.ToLower().Equals(_searchText.ToLower()))
            {
                if (allStreamsCumWorkspaces == null)
                {
                    allStreamsCumWorkspaces = allStreams = allWorkspaces = null;
                    allStreamsCumWorkspaces = handler.PerformSearch(_searchText, _data.Input.TargetRepository, _workspaceDto, monitor);
                }
            }
            else
            {
                // New text: remember it and drop all three caches, so the filtered subsets are
                // rebuilt from the new merged list.
                this._searchText = _searchText;
                allStreamsCumWorkspaces = allStreams = allWorkspaces = null;
                allStreamsCumWorkspaces = handler.PerformSearch(_searchText, _data.Input.TargetRepository, _workspaceDto, monitor);
            }

            // SearchResult is replaced with a new list rather than refilled in place.
            _searchResult = FilterItemsToDisplay(type);
        }

        private void DoSave(BasicWorkspaceDetails selection, bool isIncoming, bool isOutgoing, bool isSetAsDefault, IProgressMonitor monitor)
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            string sel = null;

            // With no selection, a null item id is passed to the client call.
            if (selection != null)
                sel = selection.ItemId;

            // Either changes the flow target of the whole active workspace with the three flags,
            // or changes it only for the listed components.
            if (_data.Input.WorkspaceToBeChanged)
            {                
                client.AddOrChangeWorkspaceFlowTarget(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId,
                    _data.Input.TargetRepository, sel, isIncoming, isOutgoing, isSetAsDefault, true, monitor);
            }
            else
            {
                // Component item ids are gathered into an array, the form
                // ChangeComponentFlowTarget takes.
                var lstDTO = _data.Input.ComponentToChange;
                List<string> list = new List<string>();

                foreach(var item in lstDTO)
                {
                    list.Add(item.ComponentItemId);
                }                

                client.ChangeComponentFlowTarget(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId,
                    _data.Input.TargetRepository, sel, list.ToArray(), monitor);

            }

        }

        /// <summary>
        /// Maps the radio choice to a list: COMMON gives the full merged list, STREAM and WORKSPACE
        /// give subsets that are filtered once and cached until the next new search.
        /// </summary>
        private List<WorkspaceViewModel> FilterItemsToDisplay(SelectionType type)
        {
            if (type.Equals(SelectionType.COMMON))
            {
                return allStreamsCumWorkspaces ?? (allStreamsCumWorkspaces = new List<WorkspaceViewModel>());
            }
            if (type.Equals(SelectionType.STREAM))
            {
                // GetStream fills the new empty list, which is also stored in allStreams, so a
                // later STREAM request for the same text returns it directly.
                return allStreams ?? (allStreams = handler.GetStream(allStreamsCumWorkspaces, allStreams = new List<WorkspaceViewModel>()));
            }
            if (type.Equals(SelectionType.WORKSPACE))
            {
                return allWorkspaces ?? (allWorkspaces = handler.GetWorkspace(allStreamsCumWorkspaces, allWorkspaces = new List<WorkspaceViewModel>()));
            }
            // Any other selection type gets a fresh empty list, and nothing is cached.
            return new List<WorkspaceViewModel>();
        }

        private void UpdateResult(List<WorkspaceViewModel> result)
        {
            _searchResult.Clear();
            foreach (WorkspaceViewModel w in result)
            {
                _searchResult.Add(w);
            }
        }

        private class SearchWorkspaceCommand : ICommand
        {
            private ChangeFlowTargetViewModel _cftViewModel;

            public SearchWorkspaceCommand(ChangeFlowTargetViewModel _cftViewModel)
            {
                this._cftViewModel = _cftViewModel;
            }

            /// <summary>
            /// Always enabled; with the CanExecuteChanged accessors empty, WPF never re-queries
            /// this state.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // The parameter must be a ParmsChangeFlowTarget carrying the text, radio type and
                // progress monitor.
                ParmsChangeFlowTarget cfps = parameter as ParmsChangeFlowTarget;

                _cftViewModel.PerformSearch(cfps.SearchCriteria, cfps.RadioSelectionType, cfps.Monitor);
            }

            event EventHandler ICommand.CanExecuteChanged
            {
                add { }
                remove { }
            }
        }

        private class SaveFlowTargetCommand : ICommand
        {
            private ChangeFlowTargetViewModel _cftViewModel;

            public SaveFlowTargetCommand(ChangeFlowTargetViewModel _cftViewModel)
            {
                this._cftViewModel = _cftViewModel;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // The parameter must be a ParmsSaveFlowTarget carrying the selection, the
                // incoming, outgoing and default flags and the monitor.
                ParmsSaveFlowTarget sfps = parameter as ParmsSaveFlowTarget;

                _cftViewModel.DoSave(sfps.Selection, sfps.IsIncoming, sfps.IsOutgoing, sfps.IsSetAsDefault, sfps.Monitor);
            }

            event EventHandler ICommand.CanExecuteChanged
            {
                add { }
                remove { }
            }
        }
    }
}
