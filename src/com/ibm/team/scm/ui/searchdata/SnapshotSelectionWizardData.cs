/*
 * Holds the state shared by the snapshot selection wizard's pages and its caller. This state
 * covers the repository URL, the optional source workspace, the picker's data context, the
 * selected workspace, the listed and selected snapshots, and whether the wizard finished. Setting
 * SelectedWorkspace to a non-null workspace also moves RepositoryURL to that workspace's
 * repository. SelectedSnapshot reads the first entry of SelectedSnapshots.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;


namespace com.ibm.team.scm.ui.searchdata
{
    public class SnapshotSelectionWizardData
    {

        /** Actual search string */
        public String searchPattern { get; set; }

        /** Workspace from which the search is initiated */
        private readonly WorkspaceSyncDTO workspaceSyncDTO;

        /// <summary>
        /// The URL is set by the constructors and updated by SelectedWorkspace. Nothing outside
        /// this class can assign it.
        /// </summary>
        public string RepositoryURL
        {
            get;
            private set;
        }

        /**
         * Constructs SnapshotSelectionWizardData object for use in a wizard
         * 
         * @param workspaceSyncDTO workspace on which snapshot search is performed 
         */
        public SnapshotSelectionWizardData(WorkspaceSyncDTO workspaceSyncDTO)
        {
            this.workspaceSyncDTO = workspaceSyncDTO;
            // The sync DTO must not be null, because its repository URL is read here.
            RepositoryURL = workspaceSyncDTO.RepositoryUrl;
        }


        /// <summary>
        /// With this constructor SourceWorkspace stays null.
        /// </summary>
        public SnapshotSelectionWizardData(String repositoryURL)
        {
            this.RepositoryURL = repositoryURL;
        }

        public WorkspaceSyncDTO SourceWorkspace
        {
            get
            {
                return workspaceSyncDTO;
            }
        }

        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData { get; set; }

        private BasicWorkspaceDetails selectedWorkspace;
        public BasicWorkspaceDetails SelectedWorkspace
        {
            get
            {
                return selectedWorkspace;
            }

            set
            {
                selectedWorkspace = value;
                // Setting null clears the selection but keeps the last repository URL.
                if (selectedWorkspace != null)
                {
                    this.RepositoryURL = selectedWorkspace.repositoryUrl;
                }
            }
        }

        public ObservableCollection<SnapshotListDialogData> SnapshotListForSelectedWorkspace { get; set; }
        public List<SnapshotListDialogData> SelectedSnapshots { get; set; }

        /// <summary>
        /// Returns the first selected snapshot, or null when the list is missing or empty, so with
        /// multiple selection only the first is returned.
        /// </summary>
        public SnapshotListDialogData SelectedSnapshot
        {
            get
            {
                if (SelectedSnapshots == null || SelectedSnapshots.Count == 0)
                    return null;
                return SelectedSnapshots[0];
            }
        }

        /// <summary>
        /// The wizard controller sets this when the wizard returns.
        /// </summary>
        public bool IsFinished { get; set; }
    }
}
