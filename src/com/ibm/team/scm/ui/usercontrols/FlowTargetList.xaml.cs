/*
 * Shows a workspace's flow targets in a list box and lets the user add more. The constructor fills
 * the list from the workspace DTO and records each target's item id. The add handler opens a
 * workspace/stream picker, skips a pick whose id was recorded, appends the item, then runs a
 * blocking server call that adds the pick as a flow target of the source workspace. Both the list
 * and the server call rely on repositoryURI, repository and sourceWorkspaceId, which the
 * constructor sets.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for FlowTargetList.xaml
    /// </summary>
    public partial class FlowTargetList : UserControl
    {
        private string repositoryURI;
        private string sourceWorkspaceId;
        private ITeamRepository repository;
        /// <summary>
        /// Item ids of the targets shown in the list, checked to reject a second add of the same
        /// workspace.
        /// </summary>
        private List<string> flowTargetItemIds = new List<string>();

        public FlowTargetList(string repositoryURI, WorkspaceDTO workspaceDto)
        {
            this.repositoryURI = repositoryURI;
            // Resolved once here and reused by the add handler, both for the picker and for the
            // server call.
            this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURI);
            InitializeComponent();
            // The source id is set only when the DTO, its Workspace and that ItemId are all
            // non-null; otherwise it stays null.
            if (workspaceDto != null && workspaceDto.Workspace != null && workspaceDto.Workspace.ItemId != null)
                this.sourceWorkspaceId = workspaceDto.Workspace.ItemId;
            // With no DTO or no flow targets the list starts empty, but the control can still add
            // targets.
            if (workspaceDto == null || workspaceDto.FlowTargets == null)
                return;

            foreach (com.ibm.team.scm.Workspace flowTarget in workspaceDto.FlowTargets)
            {
               FlowTargetWorkingCopy flowTargetWorkingCopy=new FlowTargetWorkingCopy(repositoryURI, flowTarget.ItemId);
               flowTargetWorkingCopy.Name = flowTarget.Name;
               flowTargetWorkingCopy.IsStream = flowTarget.Stream;
               ListBox_FlowTargetDetailItem listBoxItem = new ListBox_FlowTargetDetailItem(flowTargetWorkingCopy);
               _ListBox_FlowTargets.Items.Add(listBoxItem);
               flowTargetItemIds.Add(flowTarget.ItemId);
            }
        }

        private void ListBox_Flow_Targets_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnClickAddFlowTargetButton(object sender, RoutedEventArgs e)
        {
            // Just in case we haven't connected to the repository yet, and the user
            // wants to manually add items.
            TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURI);
            WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(this.repository, false);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this.Parent, context);
            
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);
            // DialogResult is a nullable bool, so this passes only for true; false, or null when
            // closed without a choice, leaves the list unchanged.
            if (true.Equals(dialog.DialogResult))
            {
                BasicWorkspaceDetails selectedWorkspace = dialog.SelectedWorkspace;
                if (selectedWorkspace != null)
                {
                    // Checked against the ids loaded by the constructor.
                    if (flowTargetItemIds.Contains(selectedWorkspace.ItemId))
                    {
                        // Item is already in the list.
                        return;
                    }
                    // The repository URI comes from the picker context's search criteria rather
                    // than from the repositoryURI field.
                    FlowTargetWorkingCopy selectedWS = new FlowTargetWorkingCopy(context.SearchCriteria.Repository.ConnectionInfo.RepositoryURI, selectedWorkspace.ItemId);
                    selectedWS.Name = selectedWorkspace.Name;
                    selectedWS.IsStream = selectedWorkspace.Stream;
                    ListBox_FlowTargetDetailItem listBoxItem = new ListBox_FlowTargetDetailItem(selectedWS);
                    // The item is shown before the server call below runs.
                    _ListBox_FlowTargets.Items.Add(listBoxItem); 

                    ProgressMonitorDialog loadingDialog = new ProgressMonitorDialog(sender as DependencyObject, SCMUILibraryResources.FETCHING);
                    OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(loadingDialog);
                    operationRunner.IsBlocking = true;
                    operationRunner.Run(
                        delegate(object nullObj, IProgressMonitor monitor)
                        {
                            // Ten units are begun but only two are reported, one before and one
                            // after the call, and then Done is called.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 10);

                            // add flow target addition

                            monitor.Worked(1);
                            try
                            {
                                // Source and target both use this control's repository; the
                                // NullProgressMonitor keeps the call's own progress off the
                                // dialog.
                                FilesystemClient.DefaultInstance.AddOrChangeWorkspaceFlowTarget(repository, sourceWorkspaceId, repository, selectedWorkspace.ItemId, true, true, false, false, new NullProgressMonitor());
                                return null;
                            }
                            finally
                            {
                                // Runs in finally, so the monitor is completed even when the
                                // server call throws.
                                monitor.Worked(1);
                                monitor.Done();
                            }
                        },
                        null,
                        null);
                }
            }
        }

        private void OnSelectFlowTarget(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
