/*
 * Controls a two-page wizard for choosing snapshots. The first page gets a workspace/stream picker
 * for the current repository, and the second page lists snapshots and lets the user select them.
 * Both pages receive this controller and share one SnapshotSelectionWizardData, which is also set
 * as WizardData. When the wizard returns, IsFinished is set true only if it finished with at least
 * one snapshot selected. Otherwise the selection is cleared. One constructor starts from a
 * workspace sync DTO. The others start from a repository URL and can enable the repository picker
 * and multiple selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.searchdata
{

    public class SnapshotSelectionWizardController : WizardController
    {   
        /// <summary>
        /// This one data object is shared by the pages and the caller, which reads the outcome from
        /// it after the wizard closes.
        /// </summary>
        private SnapshotSelectionWizardData data;

        private readonly String windowTitle;
        private readonly String panelSummary;
        private readonly bool showRepoPicker;
        /// <summary>
        /// This stays false for the sync-DTO constructor and the URL-only constructor, so only the
        /// full constructor can allow multiple selection.
        /// </summary>
        private readonly bool allowMultiSelect = false;

        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, WorkspaceSyncDTO workspaceSyncDTO)
            : base(parentControl, title)
        {
            // The repository URL comes from the sync DTO.
            this.data = new SnapshotSelectionWizardData(workspaceSyncDTO);
            this.WizardData = data;
            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            // The repository picker is hidden when the wizard starts from a workspace.
            this.showRepoPicker = false;
        }

        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, String repositoryURL)
            : this(parentControl, title, windowTitle, panelTitle, repositoryURL, false, false)
        {  
        }

        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, String repositoryURL, bool showRepoPicker, bool allowMultipleSelect)
            : base(parentControl, title)
        {
            this.data = new SnapshotSelectionWizardData(repositoryURL);
            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            this.WizardData = data;
            this.showRepoPicker = showRepoPicker;
            this.allowMultiSelect = allowMultipleSelect;
        }

        public override Page CreateFirstPage()
        {
            // The repository is resolved from the data's URL when the first page is created, and
            // that URL may have changed through SelectedWorkspace.
            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryURL);
            data.WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(teamRepository, showRepoPicker, false, false);
            return new SnapshotSelectionWizard_Page1(windowTitle, this);
        }

        public override Page CreateNextPage(Page currentPage)
        {
            // Each move forward installs a new empty snapshot list, so a return visit to page two
            // starts with an empty list.
            data.SnapshotListForSelectedWorkspace = new ObservableCollection<SnapshotListDialogData>();
            return new SnapshotSelectionWizard_Page2(windowTitle, this, panelSummary, allowMultiSelect);
        }

        public override void OnReturn(object sender, WizardReturnEventArgs e)
        {
            // The wizard counts as finished only when the user chose Finish and at least one
            // snapshot is selected. Finish with no selection counts the same as cancel.
            if (e.Result == WizardResult.Finished && data.SelectedSnapshots != null  && data.SelectedSnapshots.Count > 0)
            {
                data.IsFinished = true;
            }
            else
            {
                data.IsFinished = false;
                // The old list is cleared before it is replaced, so anyone still holding it also
                // sees it empty.
                if (data.SelectedSnapshots != null)
                    data.SelectedSnapshots.Clear();
                data.SelectedSnapshots = new List<SnapshotListDialogData>();
            }
            // The data is updated before the base handler runs, so code reacting to the return
            // sees the final state.
            base.OnReturn(sender, e);
        }
    }
}
