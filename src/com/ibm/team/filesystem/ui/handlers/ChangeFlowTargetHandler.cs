/*
 * Lets the user change the flow target of the workspace selected in a Pending Changes control.
 * CanExecute is true only when exactly one node is selected and a WorkspaceSyncDTO is found for
 * it. Execute reads that workspace again, fills a FlowTargetInputObject with it and its
 * repository, and hands the object to the change flow target wizard launcher.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Changes the flow target of the selected workspace of the Pending Changes view, in the
    /// change flow target wizard.
    /// </summary>
    public class ChangeFlowTargetHandler : CommandHandler
    {
        /// <summary>
        /// This is static, so every instance binds the same command object.
        /// </summary>
        public static readonly RoutedCommand ChangeFlowTargetCommand = new RoutedCommand("ChangeFlowTarget", typeof(ChangeFlowTargetHandler));

        /// <summary>
        /// The control may be null, and SelectedWorkspace then reports no workspace.
        /// </summary>
        private readonly AbstractPendingChangesControl control;

        public ChangeFlowTargetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : base(control, ChangeFlowTargetCommand)
        {
            this.control = control;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.ChangeFlowTarget_Menu; }
        }

        /// <summary>
        /// The menu item carries this handler's command and binding and is placed in the ACTIONS
        /// group.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = MenuGroup.ACTIONS;
            return item;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return SelectedWorkspace() != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            WorkspaceSyncDTO workspace = SelectedWorkspace();
            // The selection may change between CanExecute and Execute, so it is checked again
            // here.
            if (workspace == null)
            {
                return;
            }
            FlowTargetInputObject input = new FlowTargetInputObject();
            // The repository is looked up by the workspace's own URL, not by anything the control
            // holds.
            input.SourceRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspace.RepositoryUrl);
            // The wizard is told to change a workspace, and both its item id and the workspace DTO
            // itself are passed.
            input.WorkspaceToBeChanged = true;
            input.ActiveWorkspaceItemId = workspace.WorkspaceItemId;
            input.WorkspaceToChange = workspace;
            SCMUILibraryLauncher.LaunchChangeFlowTarget(input);
        }

        /// <summary>The workspace of the one selected node; null for none or several.</summary>
        private WorkspaceSyncDTO SelectedWorkspace()
        {
            // GetSelectedItems is called twice, once for the count and once for the item, so both
            // calls must see the same selection.
            if (control == null || control.GetSelectedItems().Count != 1)
            {
                return null;
            }
            return control.GetSelectedItems()[0].FindHandleOfType<WorkspaceSyncDTO>();
        }
    }
}
