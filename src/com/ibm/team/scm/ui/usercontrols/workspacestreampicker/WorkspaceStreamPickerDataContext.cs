/*
 * Builds the data that the workspace and stream picker binds to. The constructors gather workspace
 * and stream targets for a repository and wrap them in a SearchInputData, along with flags for the
 * repository picker, flow direction and multiple selection. One path reads the current
 * contributor's cached workspaces and the cached streams from WorkspaceRegistry. The other path
 * takes lists from the caller. Both paths add loaded workspaces from the registry whose repository
 * URL matches and whose item ID is not already listed. PopulateItems refills ItemsToDisplay, a
 * WorkerThreadObservableCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.repository;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public class WorkspaceStreamPickerDataContext
    {
        /// <summary>
        /// All three flags default to false.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository)
            :this(repository, false, false, false)
        {
        }

        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool showRepositoryPicker)
            : this(repository, showRepositoryPicker, false, false)
        {
        }
        /// <summary>
        /// AllowMultipleSelection is set after the chained constructor has built SearchInput.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool showRepositoryPicker, bool streamsOnly, bool workspacesOnly, bool allowMultipleWorkspaces)
            : this(repository, showRepositoryPicker, streamsOnly, workspacesOnly)
        {
            AllowMultipleSelection = allowMultipleWorkspaces;
        }

        /// <summary>
        /// Because this field has an initializer, ItemsToDisplay is non-null whichever constructor
        /// is used.
        /// </summary>
        private WorkerThreadObservableCollection<WorkspaceStreamItem> _ItemsToDisplay =
            new WorkerThreadObservableCollection<WorkspaceStreamItem>();

        public WorkspaceStreamPickerDataContext(ITeamRepository repository,
            bool showRepositoryPicker, bool streamsOnly, bool workspacesOnly)
        {           
            // A null repository gives empty workspace and stream lists and a SearchInputData with
            // no repository.
            if (repository != null)
            {
                List<WorkspaceWorkingCopy> workspaceWorkingCopies = WorkspaceRegistry.DefaultInstance.GetCachedWorkspacesForCurrentContributor(repository);
                List<StreamWorkingCopy> streamWorkingCopies = WorkspaceRegistry.DefaultInstance.GetCachedStreamsInRepository(repository);
                // Only this workspace list is merged with loaded workspaces below. The stream list
                // is taken from the cache as it is.
                List<BasicWorkspaceDetails> workspaceTargets = GetTargetList(workspaceWorkingCopies, repository);

                //Get loaded workspaces which may not be in the cache. 
                List<WorkspaceWrapper> workspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
                foreach (WorkspaceWrapper wrapper in workspaces)
                {
                    // The URL test uses string Equals, which is case-sensitive, unlike the ToLower
                    // comparison in SearchStreamWorkspace.
                    if ((wrapper.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI)))
                    {
                        bool foundit = false;
                        // A linear scan by ItemId stops a loaded workspace that is already cached
                        // from being listed twice.
                        foreach (BasicWorkspaceDetails details in workspaceTargets)
                        {
                            if (details.ItemId.Equals(wrapper.ItemId))
                            {
                                foundit = true;
                                break;
                            }
                        }
                        if (!foundit)
                        {
                            // Here the argument that GetTargetList fills from DTO.Stream is false,
                            // and the owner argument is null.
                            BasicWorkspaceDetails details = new BasicWorkspaceDetails(wrapper.ItemId, wrapper.RepositoryURL, wrapper.Name, false, null);
                            workspaceTargets.Add(details);
                        }
                    }                    
                }

               SearchInput = new SearchInputData(repository, streamsOnly, workspacesOnly, workspaceTargets, GetTargetList(streamWorkingCopies, repository));
            }
            else
            {
                SearchInput = new SearchInputData(null, streamsOnly, workspacesOnly, new List<BasicWorkspaceDetails>(0), new List<BasicWorkspaceDetails>(0));
            }
            this.showRepositoryPicker = showRepositoryPicker;
        }
        /// <summary>
        /// There are no flow targets, and flow direction is hidden.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository,
            List<BasicWorkspaceDetails> cachedWorkspaceTargets,
            List<BasicWorkspaceDetails> cachedStreamTargets,
            bool showRepositoryPicker)
            : this (repository, cachedWorkspaceTargets, cachedStreamTargets, showRepositoryPicker, null, false)
        {
        }


        /// <summary>
        /// Loaded workspaces are appended to the caller's cachedWorkspaceTargets list itself.
        /// Unlike the four-flag constructor, this one has no null check on repository before using
        /// its ConnectionInfo.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository,
            List<BasicWorkspaceDetails> cachedWorkspaceTargets,
            List<BasicWorkspaceDetails> cachedStreamTargets,
            bool showRepositoryPicker, List<WorkspaceFlowEntryDTO> flowTargets, bool showFlowDirection)
        {
            //Get loaded workspaces which may not be in the cache. 
            List<WorkspaceWrapper> workspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
            foreach (WorkspaceWrapper wrapper in workspaces)
            {
                if ((wrapper.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI)))
                {
                    bool foundit = false;
                    foreach (BasicWorkspaceDetails details in cachedWorkspaceTargets)
                    {
                        if (details.ItemId.Equals(wrapper.ItemId))
                        {
                            foundit = true;
                            break;
                        }
                    }
                    if (!foundit)
                    {
                        BasicWorkspaceDetails details = new BasicWorkspaceDetails(wrapper.ItemId, wrapper.RepositoryURL, wrapper.Name, false, null);
                        cachedWorkspaceTargets.Add(details);
                    }
                }
            }


            this.showRepositoryPicker = showRepositoryPicker;
            this.flowTargets = flowTargets;
            this.showFlowDirection = showFlowDirection;
            // This SearchInputData constructor receives no streamsOnly or workspacesOnly flags.
            this.SearchInput = new SearchInputData(repository, cachedWorkspaceTargets, cachedStreamTargets);
        }

        public ParmsSearchCriteria SearchCriteria { get; set; }
        /// <summary>
        /// Reads and writes SearchInput.SelectionType directly, so it works only after a
        /// constructor has set SearchInput.
        /// </summary>
        public SelectionType InitialSelectionType { get { return SearchInput.SelectionType; } set { SearchInput.SelectionType = value; } }
        internal bool showRepositoryPicker { get; private set; } 
        public bool IsReplaceContext { get; set; }
        public bool AllowMultipleSelection { get; set; }
        public WorkspaceStreamItem SelectedWorkspace { get; set; }
        public List<WorkspaceStreamItem> SelectedWorkspaces { get; set; }
        public WorkerThreadObservableCollection<WorkspaceStreamItem> ItemsToDisplay { get { return _ItemsToDisplay; } }
        public List<String> TobeExcludedItemIds { get; set; }

        internal SearchInputData SearchInput { get; set; }
        internal List<WorkspaceFlowEntryDTO> flowTargets { get; private set; }
        internal bool showFlowDirection { get; private set; }

        /// <summary>
        /// The same collection instance is cleared and refilled, so bindings to ItemsToDisplay keep
        /// working.
        /// </summary>
        internal void PopulateItems(List<WorkspaceStreamItem> workspaces)
        {
            _ItemsToDisplay.Clear();
            foreach (WorkspaceStreamItem item in workspaces)
            {
                _ItemsToDisplay.Add(item);
            }
        }
        /// <summary>
        /// Each entry takes its repository URI from the repository argument and its ID, name,
        /// stream flag and owner from the working copy's DTO.
        /// </summary>
        private List<BasicWorkspaceDetails> GetTargetList(List<WorkspaceWorkingCopy> workspaceWorkingCopies, ITeamRepository repository)
        {
            List<BasicWorkspaceDetails> targetList = new List<BasicWorkspaceDetails>(workspaceWorkingCopies.Count);
            foreach (WorkspaceWorkingCopy currentWorkspace in workspaceWorkingCopies)
            {
                targetList.Add(new BasicWorkspaceDetails(currentWorkspace.DTO.ItemId, repository.ConnectionInfo.RepositoryURI, currentWorkspace.DTO.Name, currentWorkspace.DTO.Stream, currentWorkspace.DTO.Owner));
            }
            return targetList;
        }
        /// <summary>
        /// This stream overload builds entries the same way from StreamWorkingCopy DTOs.
        /// </summary>
        private List<BasicWorkspaceDetails> GetTargetList(List<StreamWorkingCopy> streamWorkingCopies, ITeamRepository repository)
        {
            List<BasicWorkspaceDetails> targetList = new List<BasicWorkspaceDetails>(streamWorkingCopies.Count);
            foreach (StreamWorkingCopy currentStream in streamWorkingCopies)
            {
                targetList.Add(new BasicWorkspaceDetails(currentStream.DTO.ItemId, repository.ConnectionInfo.RepositoryURI, currentStream.DTO.Name, currentStream.DTO.Stream, currentStream.DTO.Owner));
            }
            return targetList;
        }
    }
}
