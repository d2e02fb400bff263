/*
 * Runs the new repository workspace wizard around one shared NewWorkspaceWizardData. Each
 * constructor seeds it for a different starting point: nothing, a sandbox, a stream, a workspace
 * to duplicate, a snapshot or a list of baseline ids. The pages read and fill the data, and
 * CreateNextPage chains them in a fixed order. On finish, RunOperation creates the workspace
 * through CreateNewWorkspace and may add it to a container node chosen from the tree selection.
 * RunCompleted then raises the workspace-created event and can open the load wizard. Every page
 * that is created is recorded so Cleanup can release it.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.NewRepositoryWorkspace;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
    
namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public class NewRepositoryWorkspaceWizardController : WizardControllerWithOperationRunner
    {
        /// <summary>
        /// Wizard data shared with every page through WizardData; each constructor creates a new
        /// instance.
        /// </summary>
        NewWorkspaceWizardData data;
        /// <summary>
        /// Display name of the sandbox given to the constructor, passed to the load wizard when
        /// data.Load is set; null when no sandbox was given.
        /// </summary>
        private readonly string _loadPath;
        /// <summary>
        /// Container tree node that receives the new workspace after creation; set only by
        /// setContainer, so it stays null unless the parent was a TreeView with a suitable
        /// selection.
        /// </summary>
        private ScmTreeItem containerNode;
        /// <summary>
        /// Starts true; CreateNewWorkspace clears it once the workspace exists on the server, so
        /// after that point RunCompleted no longer discards a cancelled run.
        /// </summary>
        private bool isCancellable = true;
        /// <summary>
        /// Each page built by CreateFirstPage or CreateNextPage, kept so Cleanup can call Cleanup
        /// on all of them.
        /// </summary>
        private List<RTCPage> _createdPages = new List<RTCPage>();

        /// <summary>
        /// General entry point: starts on the source page and, when opened from a tree view, takes
        /// the target container from its selection.
        /// </summary>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
            if (parent is TreeView)
            {
                setContainer(parent as TreeView);
            }
        }

        /// <summary>
        /// Same as the tree-view constructor but with a caller-given title and no container lookup.
        /// </summary>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent, string title)
            : base(parent, title, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, string title, SandboxWorkingCopy loadPath)
            : base(parent, title, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
            // Only the sandbox's display name is kept; a null sandbox leaves _loadPath null.
            _loadPath = loadPath != null ? loadPath.DisplayName : null;
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, SandboxWorkingCopy sandboxWorkingCopy)
            : this(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, sandboxWorkingCopy)
        {
        }
        
        /// <summary>
        /// Seeds the workspace from a stream and takes the target repository from that stream;
        /// stream is dereferenced, so it must not be null.
        /// </summary>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent, StreamWorkingCopy stream)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.SeedStream = stream;
            data.TargetRepository = stream.Repository;
            data.IsDuplicating = false;
            if (parent is TreeView)
            {
                setContainer(parent as TreeView);
            }
        }

        /// <summary>
        /// Duplicates an existing workspace: both MyRepository and TargetRepository become the
        /// workspace's parent, and the default name is DUPLICATE_OF formatted with the source
        /// workspace's name.
        /// </summary>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent, WorkspaceWorkingCopy workspace)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.SeedWorkspace = workspace;
            data.MyRepository = workspace.Parent;
            data.IsDuplicating = true;
            data.TargetRepository = workspace.Parent;
            data.WorkspaceName = string.Format(SCMUILibraryResources.DUPLICATE_OF, workspace.DTO.Name);            
            if (parent is TreeView)
            {
                setContainer(parent as TreeView);
            }
        }
        
        /// <summary>
        /// Constructor for creating a new workspace from a snapshot.
        /// </summary>
        /// <param name="parent">The parent DependencyObject.</param>
        /// <param name="repository">The repository containing the seed snapshot.</param>
        /// <param name="baselineSet">The seed snapshot for this workspace.</param>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent, ITeamRepository repository, BaselineSet baselineSet)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.SeedBaselineSet = baselineSet;
            data.MyRepository = repository;
            data.IsDuplicating = false;
        }
        
        /// <summary>
        /// Constructor for creating a new workspace from a snapshot.
        /// </summary>
        /// <param name="parent">The parent DependencyObject.</param>
        /// <param name="repository">The repository containing the seed snapshot.</param>
        /// <param name="baselineIds">The baseline ids of the seed snapshot for this workspace.</param>
        public NewRepositoryWorkspaceWizardController(DependencyObject parent, ITeamRepository repository, List<string> baselineIds)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            // Clear before AddRange so the list holds only the given ids; a null list makes
            // AddRange throw. A non-empty list sends CreateNewWorkspace down its baseline-id
            // branch.
            data.SeedBaselineIds.Clear();
            data.SeedBaselineIds.AddRange(baselineIds);
            data.MyRepository = repository;
            data.IsDuplicating = false;
        }
        
        /// <summary>
        /// Stores the visibility string in the wizard data for use when the workspace is created.
        /// </summary>
        public void SetComponentsVisibilityAtCreate(string visibility)
        {
            data.ComponentsVisibility = visibility;
        }

        /// <summary>
        /// Uses the selected node if it is a container, otherwise its parent if that parent is a
        /// container. For example, a workspace node under a container yields the container; any
        /// other selection leaves containerNode unchanged.
        /// </summary>
        private void setContainer(TreeView tree)
        {
            if (tree != null && tree.SelectedItem is ScmTreeItem)
            {
                ScmTreeItem node = tree.SelectedItem as ScmTreeItem;
                if (node.Type == ScmTreeItemType.CONTAINER)
                {
                    containerNode = node;
                }
                else
                {
                    if (node.Parent != null && node.Parent is ScmTreeItem && (node.Parent as ScmTreeItem).Type == ScmTreeItemType.CONTAINER)
                    {
                        containerNode = node.Parent as ScmTreeItem;
                    }
                }
            }
        }
        
        /// <summary>
        /// The first page is the source page unless ShowWorkspaceSourcePage is false, in which case
        /// the wizard starts directly on Page2.
        /// </summary>
        public override Page CreateFirstPage()
        {
            RTCPage page = null;
            if (data.ShowWorkspaceSourcePage)
            {
                page = new NewRepositoryWorkspace_Page1(this);
            }
            else
            {
                page = new NewRepositoryWorkspace_Page2(this);
            }
            _createdPages.Add(page);
            return page;
        }
        
        /// <summary>
        /// Page order: Page1 goes to the snapshot page or to Page2; the snapshot page and Page2
        /// lead on to Page2 and Page4 respectively; Page4 goes to Page3 only when
        /// ShowComponentsPage is set. Any other case returns null, which ends the sequence.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage page = null;
            if (currentPage is NewRepositoryWorkspace_Page1)
            {
                if (data.ShowSnapshotSearchPage)
                {
                    page = new NewRepositoryWorkspace_PageSnapshot(this);
                }
                else
                {
                    page = new NewRepositoryWorkspace_Page2(this);
                }
            }
            else if (currentPage is NewRepositoryWorkspace_Page2)
            {
                page = new NewRepositoryWorkspace_Page4(this);
            }
            else if (currentPage is NewRepositoryWorkspace_PageSnapshot)
            {
                page = new NewRepositoryWorkspace_Page2(this);
            }
            else if (currentPage is NewRepositoryWorkspace_Page4)
            {
                if (data.ShowComponentsPage)
                {
                    page = new NewRepositoryWorkspace_Page3(this);
                }
            }

            // A null result is not recorded, so _createdPages only ever holds real pages.
            if (page != null)
            {
                _createdPages.Add(page);
            }
            return page;
        }
        
        /// <summary>
        /// Seven work units: two for creation, two for adding to the container, two for the refresh
        /// and one in the finally block. Without a container only two of the seven are reported.
        /// </summary>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, null, 7);

            WorkspaceWithComponents result = CreateNewWorkspace(new SubProgressMonitor(monitor, 2));
            if (containerNode != null)
            {
                try
                {
                    ContainerWrapper container = containerNode.Handle as ContainerWrapper;

                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(container.RepositoryURL);
                    // The add is made only when the container's repository has the same id as the
                    // target repository; otherwise the workspace is created but left out of the
                    // container.
                    if (repository.RepositoryId.Equals(data.TargetRepository.RepositoryId))
                    {                        
                        // Adds the one new workspace item to the container, described by the
                        // "com.ibm.team.scm" namespace and the "Workspace" type, then refreshes
                        // the node so the tree shows it.
                        ContainerDataProvider.DefaultInstance.addToContainerHelper(container.ItemId, new List<string>() { result.Workspace.DTO.ItemId }, new List<string>() { "com.ibm.team.scm" }, new List<string>() { "Workspace" }, repository, new SubProgressMonitor(monitor, 2));
                        ContainerDataProvider.DefaultInstance.refresh_container(containerNode, new SubProgressMonitor(monitor, 2));
                    }
                }
                finally
                {
                    // The last unit is counted even when the add or refresh throws; the exception
                    // still propagates and reaches RunCompleted as the error.
                    monitor.Worked(1);
                }
            }
            return result;
        }
        
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            // A cancel is ignored only while isCancellable is still true, which is before the
            // workspace exists. A cancel after that falls through and the result is still handled.
            if (isCancelled && isCancellable)
            {
                return;
            }

            if (error != null)
            {
                // A TeamRepositoryException is shown in a modal error dialog with its message
                // under the add-to-container error title; any other exception goes to
                // ExceptionHandler with the wizard's title.
                if (error is TeamRepositoryException)
                {
                    ErrorDialog errorDialog = new ErrorDialog(new System.Windows.DependencyObject(), ScmUILibraryCommonMessages.Add_To_Container_Error_Title, new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.Severity.ERROR, error.Message));
                    WPFUtil.ShowModalDialog(errorDialog);
                }
                else
                {
                    ExceptionHandler.Handle(Parent, DialogTitle, SCMUILibraryResources.UNEXPECTED_WIZARD_PROBLEM, error);
                }
            }
            else
            {
                WorkspaceWithComponents wsAndComponents = result as WorkspaceWithComponents;
                if (wsAndComponents != null)
                {
                    WorkspaceWorkingCopy workspace = wsAndComponents.Workspace;
                    List<ComponentWorkingCopy> components = wsAndComponents.Components;
                    // The component-less overload of OnWorkspaceCreated is used when the workspace
                    // has no components; otherwise a copy of the list is passed.
                    if (components.Count == 0)
                    {
                        ScmEventMediator.DefaultInstance.OnWorkspaceCreated(Parent, workspace);
                    }
                    else
                    {
                        ScmEventMediator.DefaultInstance.OnWorkspaceCreated(Parent, workspace, new List<ComponentWorkingCopy>(components));
                    }

                    if (data.Load)
                    {
                        // Component ids are copied in list order; for example, three components
                        // give an array of three ids at indexes 0 to 2.
                        string[] compIds = new string[components.Count];
                        int index = 0;
                        foreach (var c in components)
                        {
                            compIds[index++] = c.ItemId;
                        }
                        // Opens the load wizard for the new workspace in component-load mode,
                        // using the sandbox name kept in _loadPath.
                        new loadrepositoryworkspace.LoadWizardData(Parent, data.MyRepository, workspace.DTO.ItemId, compIds, _loadPath, loadrepositoryworkspace.LoadWizardData.LoadRepoOption.COMPONENT_LOAD).Show();
                    }
                }
            }
        }

        /// <summary>
        /// Twelve work units: two at the start, four for the server call that creates the
        /// workspace, four for reading its components and two in the finally block.
        /// </summary>
        private WorkspaceWithComponents CreateNewWorkspace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.CREATE_NEW_WORKSPACE_MESSAGE, data.WorkspaceName), 12);
            try
            {
                monitor.Worked(2);
                // A seed stream takes precedence over a seed workspace; when neither is set, seed
                // stays null.
                com.ibm.team.scm.Workspace seed = null;
                if (data.SeedStream != null)
                {
                    seed = data.SeedStream.DTO;
                }
                else
                {
                    if (data.SeedWorkspace != null)
                    {
                        seed = data.SeedWorkspace.DTO;
                    }
                }

                // Last cancellation point; once the server call below succeeds the workspace
                // exists and cannot be undone here.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                
                WorkspaceWorkingCopy workspace;
                // Choose the creation path. With no snapshot and no baseline ids, duplicate or
                // create from the seed; with a BaselineSet, create from that snapshot; otherwise
                // create from the ids. For example, the constructor given two baseline ids reaches
                // the last branch.
                if (data.SeedBaselineSet == null && data.SeedBaselineIds.Count == 0)
                {
                    if (data.IsDuplicating)
                    {
                        workspace = FilesystemClient.DefaultInstance.DuplicateWorkspace(data.MyRepository, data.WorkspaceName, data.WorkspaceDescription, data.Visibility, seed, new SubProgressMonitor(monitor, 4));
                    }
                    else
                    {
                        // For a plain create with no target repository set, the workspace's own
                        // repository is used as the target.
                        if(data.TargetRepository == null)
                        {
                            data.TargetRepository = data.MyRepository;
                        }
                        workspace = FilesystemClient.DefaultInstance.CreateWorkspace(data.MyRepository, data.WorkspaceName, data.WorkspaceDescription, data.Visibility, seed, data.TargetRepository, data.Components, new SubProgressMonitor(monitor, 4));
                    }
                }
                else if (data.SeedBaselineSet != null)
                {
                    workspace = FilesystemClient.DefaultInstance.CreateWorkspaceFromSnapshot(data.MyRepository, data.WorkspaceName, data.WorkspaceDescription, data.Visibility, data.SeedBaselineSet, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    workspace = FilesystemClient.DefaultInstance.CreateWorkspaceFromSnapshot(data.MyRepository, data.WorkspaceName, data.WorkspaceDescription, data.Visibility, data.SeedBaselineIds, new SubProgressMonitor(monitor, 4));
                }
                
                // There will be no way to cancel the operation after this point
                this.isCancellable = false;

                // Only components whose baseline could be read are included, so the list can be
                // shorter than the workspace's component count.
                List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
                List<WorkspaceComponentDTO> wsComps = FilesystemClient.DefaultInstance.GetComponentsForWorkspace(data.MyRepository, workspace.DTO.ItemId, new SubProgressMonitor(monitor, 4));
                foreach (WorkspaceComponentDTO wscom in wsComps)
                {
                    BaselineDTO baseline = wscom.Baseline;
                    if (baseline != null)
                    {
                        // The read scope's DefersTo may be null, in which case the visibility gets
                        // a null item id.
                        ComponentWorkingCopy component = new ComponentWorkingCopy(wscom.ItemId, wscom.Name, workspace.DTO, data.MyRepository, wscom.Owner.ItemId, baseline.Id, baseline.Name, wscom.AtBaseline,
                            new SourceArtifactVisibility(wscom.ReadScope.ReadScope, wscom.ReadScope.DefersTo == null ? null : wscom.ReadScope.DefersTo.ItemId));
                        components.Add(component);
                    }
                    else
                    {
                        // the current user may not have access to a component to check for baseline - this
                        // would happen if we're either in a private workspace containing other users' component
                        // or the workspace that's being created is private.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "CreateNewWorkspace: Null baseline info for component " + wscom.Name);
                    }
                }

                return new WorkspaceWithComponents(workspace, components);
            }
            finally
            {
                // Runs on both success and failure, so the monitor is always finished.
                monitor.Worked(2);
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Releases every page this controller created before the base class cleanup.
        /// </summary>
        protected override void Cleanup()
        {
            foreach (RTCPage page in _createdPages)
            {
                page.Cleanup();
            }
            base.Cleanup();
        }
    }

    /// <summary>
    /// Carries the created workspace and its readable components from RunOperation to RunCompleted
    /// as the operation's result object.
    /// </summary>
    internal class WorkspaceWithComponents
    {
        internal WorkspaceWorkingCopy Workspace { get; private set; }
        internal List<ComponentWorkingCopy> Components { get; private set; }

        internal WorkspaceWithComponents(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components)
        {
            this.Workspace = workspace;
            this.Components = components;
        }
    }
}
