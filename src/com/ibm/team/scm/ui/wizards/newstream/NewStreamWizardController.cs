/*
 * Creates a stream through a three-page wizard. The stream can be seeded from a workspace, a
 * baseline set or a list of baseline ids, or made as a duplicate of a workspace. Every constructor
 * fills one shared NewStreamWizardData that the pages read and write. When the wizard runs,
 * CreateStream picks a filesystem client call based on which seed fields are set and collects the
 * new stream's components. RunOperation then adds the stream to a tree container, if one was
 * captured at construction. RunCompleted either reports the error or raises the stream-created
 * event.
 */
using com.ibm.team.foundation.core;
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System.Windows.Controls;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.teamartifact.container;

namespace com.ibm.team.scm.ui.wizards.newstream
{
    public class NewStreamWizardController : WizardControllerWithOperationRunner
    {
        /// <summary>
        /// Single state object shared by all pages and by the operation; the constructor also
        /// publishes it as WizardData so pages can reach it through the controller.
        /// </summary>
        private NewStreamWizardData data;
        /// <summary>
        /// Stays null unless the duplicate constructor received a TreeView parent whose selection
        /// is or sits directly under a container; when set, RunOperation adds the new stream to
        /// that container.
        /// </summary>
        private ScmTreeItem containerNode;
        public NewStreamWizardController(DependencyObject parent)
            : base(parent, SCMUILibraryResources.CREATE_NEW_STREAM_TITLE)
        {
             
            // Every other constructor chains here first, so data exists before they set seed
            // fields on it.
            data = new NewStreamWizardData();
            this.WizardData = data;
            data.IsDuplicating = false;
        }

        public NewStreamWizardController(DependencyObject parent, Workspace workspace, ITeamRepository sourceRepo, bool duplicate)
            : this(parent)
        {
            // Set before IsDuplicating because that setter forces DoesComponentPageExist back to
            // false when duplicating; with duplicate false the component page stays enabled.
            data.DoesComponentPageExist = true;
            data.SeedWorkspace = workspace;
            data.SourceRepository = sourceRepo;
            data.IsDuplicating = duplicate;
            if (duplicate)
            {
                // The default name is the DUPLICATE_OF format applied to the seed workspace's
                // name, so workspace must be non-null in duplicate mode.
                data.StreamName = string.Format(SCMUILibraryResources.DUPLICATE_OF, workspace.Name);
              // The container is captured only in duplicate mode and only when the parent is a
              // TreeView; any other parent leaves containerNode null.
              if (parent is System.Windows.Controls.TreeView)
                    setContainer(parent as System.Windows.Controls.TreeView);
            }
        }

        public NewStreamWizardController(DependencyObject parent, List<string> baselineIds, ITeamRepository sourceRepository)
            : this(parent)
        {
            // With baselines as the seed, Page2 reports no further page through HasNextPage.
            data.DoesComponentPageExist = false;
            // Clearing first means only the ids passed here seed the stream.
            data.SeedBaselineIds.Clear();
            data.SeedBaselineIds.AddRange(baselineIds);
            data.IsDuplicating = false;
            data.SourceRepository = sourceRepository;
        }

        /// <summary>
        /// Snapshot seed: CreateStream checks SeedBaseline before any other seed, so this path wins
        /// even if other fields are filled later.
        /// </summary>
        public NewStreamWizardController(DependencyObject parent, BaselineSet seedBaseline)
            : this(parent)
        {
            data.DoesComponentPageExist = false;
            data.SeedBaseline = seedBaseline;
        }


        /// <summary>
        /// No seed is set here; DoesComponentPageExist keeps its default of false.
        /// </summary>
        public NewStreamWizardController(DependencyObject parent, ITeamRepository sourceRepository)
            : this(parent)
        {
            data.SourceRepository = sourceRepository;
        }

        /// <summary>
        /// Looks at the selected item and, failing that, only its direct parent; a selection that
        /// is neither a container nor a container's child leaves containerNode unchanged.
        /// </summary>
        private void setContainer(System.Windows.Controls.TreeView tree) {
            if (tree != null && tree.SelectedItem is ScmTreeItem) {
                ScmTreeItem curNode = tree.SelectedItem as ScmTreeItem;
                if (curNode.Type == ScmTreeItemType.CONTAINER)
                    containerNode = curNode;
                else if (curNode.Parent != null && curNode.Parent is ScmTreeItem && (curNode.Parent as ScmTreeItem).Type == ScmTreeItemType.CONTAINER)
                    containerNode = curNode.Parent as ScmTreeItem; 
            }
        }

        public override Page CreateFirstPage()
        {
            return new NewStream_Page1(this);
        }

        /// <summary>
        /// Always goes Page1 → Page2 → Page3 regardless of flags; HasNextPage is what decides
        /// whether Page3 is offered. Any other page yields null.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            if (currentPage is NewStream_Page1)
            {
                return new NewStream_Page2(this);
            }
            else if (currentPage is NewStream_Page2)
            {
                return new NewStream_Page3(this);
            }
            return null;
        }

        /// <summary>
        /// Page2 has a successor only when the component page is enabled, which is true just for
        /// the non-duplicating workspace constructor.
        /// </summary>
        public bool HasNextPage(Page currentPage)
        {
            if (currentPage is NewStream_Page1)
            {
                return true;
            }
            else if (currentPage is NewStream_Page2)
            {
                return data.DoesComponentPageExist;
            }
            return false;
        }

        /// <summary>
        /// Progress is 7 units: 2 for CreateStream, 2 for the container add, 2 for the refresh, and
        /// 1 in finally. The container steps are skipped when no container was captured or when its
        /// repository differs from the stream's.
        /// </summary>
        protected override Object RunOperation(Object arg, IProgressMonitor monitor)
        {
            //progressmonitor  fraction is 7%, because here you are using jazz two filesystem API to create new stream, fetch the components for that stream and add these components to a container if selected by user
            monitor = ProgressMonitorUtil.BeginWork(monitor, null, 7);
            try
            {
                StreamWithComponents newStream = CreateStream(new SubProgressMonitor(monitor, 2));
                if (containerNode != null)
                {
                    ContainerWrapper wrapper = containerNode.Handle as ContainerWrapper;
                    // The container's repository is looked up by URL from its wrapper so its id
                    // can be compared with the new stream's.
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // Adding is only attempted when the container and the new stream are in the
                    // same repository; otherwise the stream is created but not placed.
                    if (repository.RepositoryId.Equals(newStream.Stream.Repository.RepositoryId))
                    {
                        // The three single-element lists are parallel: item id, namespace and type
                        // describe the one new stream item.
                        ContainerDataProvider.DefaultInstance.addToContainerHelper(wrapper.ItemId, new List<string> { newStream.Stream.DTO.ItemId},
                                                                                  new List<string> { "com.ibm.team.scm" },
                                                                                  new List<string> { "Workspace" },
                                                                                  repository,  new SubProgressMonitor(monitor, 2));
                    // Refresh sits inside the same repository check, so the container is only
                    // refreshed when something was added to it.
                    ContainerDataProvider.DefaultInstance.refresh_container(this.containerNode, new SubProgressMonitor(monitor, 2));
                    }
                    
                }

                return newStream;
            }
            finally
            {
                // Runs even when creation throws, so the monitor is always closed.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Progress is 100 units: 10 after choosing the owning area, 70 for the create call, 10 for
        /// fetching components, and 10 in finally.
        /// </summary>
        private StreamWithComponents CreateStream(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.CREATE_NEW_STREAM_MESSAGE, data.StreamName), 100);
            try
            {


                String projectAreaOrTeamAreaId;
                String projectAreaOrTeamAreaType;
                // A selected team area takes priority; otherwise data.ProjectArea must be set,
                // because its DTO is read without a null check.
                if (data.TeamArea != null)
                {
                    projectAreaOrTeamAreaId = data.TeamArea.ItemId;
                    projectAreaOrTeamAreaType = ScmClient.TEAM_AREA;
                }
                else
                {
                    projectAreaOrTeamAreaId = data.ProjectArea.DTO.ItemId;
                    projectAreaOrTeamAreaType = ScmClient.PROJECT_AREA;
                }

                monitor.Worked(10);
                StreamWorkingCopy newStreamWC;
                // Seed priority: SeedBaseline, then SeedBaselineIds when non-empty, then
                // duplication, and finally a plain create from SeedWorkspace and the chosen
                // Components.
                if (data.SeedBaseline != null)
                {
                    newStreamWC = FilesystemClient.DefaultInstance.CreateStreamFromSnapshot(data.Repository, data.StreamName, data.StreamDescription, projectAreaOrTeamAreaId, projectAreaOrTeamAreaType, data.SeedBaseline,
                        new SubProgressMonitor(monitor, 70));
                }
                else if (data.SeedBaselineIds.Count > 0)
                {
                    newStreamWC = FilesystemClient.DefaultInstance.CreateStreamFromSnapshot(data.Repository, data.StreamName, data.StreamDescription, projectAreaOrTeamAreaId, projectAreaOrTeamAreaType, data.SeedBaselineIds,
                        new SubProgressMonitor(monitor, 70));
                }
                else if (data.IsDuplicating)
                {
                    // Duplication reads the seed workspace from SourceRepository and creates the
                    // copy in Repository, so the two may differ.
                    newStreamWC = FilesystemClient.DefaultInstance.DuplicateStream(data.SourceRepository, data.Repository, data.StreamName, data.StreamDescription, projectAreaOrTeamAreaId, projectAreaOrTeamAreaType, data.SeedWorkspace, new SubProgressMonitor(monitor, 70));
                }
                else
                {
                    newStreamWC = FilesystemClient.DefaultInstance.CreateStream(data.Repository, data.StreamName, data.StreamDescription, projectAreaOrTeamAreaId, projectAreaOrTeamAreaType, data.SeedWorkspace, data.Components, data.SourceRepository, null,
                        new SubProgressMonitor(monitor, 70));
                }

                List<ComponentWorkingCopy> newComponents = new List<ComponentWorkingCopy>();
                // The component list is read back from the server after creation rather than taken
                // from the wizard selection.
                var resultComponents = FilesystemClient.DefaultInstance.GetComponentsForWorkspace(this.data.Repository, newStreamWC.DTO.ItemId, new SubProgressMonitor(monitor, 10));
                foreach (var component in resultComponents)
                {
                    var baselineDTO = component.Baseline;
                    // Components reported without a baseline are traced and dropped, so the
                    // stream-created event lists only components that have one.
                    if (baselineDTO != null)
                    {
                        // Read scope deferral is optional: a null DefersTo maps to a null id
                        // instead of being dereferenced.
                        var compWC = new ComponentWorkingCopy(component.ItemId, component.Name, newStreamWC.DTO, data.Repository, component.Owner.ItemId,
                                                              baselineDTO.Id, baselineDTO.Name, component.AtBaseline,
                                                              new SourceArtifactVisibility(component.ReadScope.ReadScope,
                                                                                           component.ReadScope.DefersTo == null
                                                                                           ? null
                                                                                           : component.ReadScope.DefersTo.ItemId
                                                                                           ));
                        newComponents.Add(compWC);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CreateStream: Null baseline info for component " + component.Name);
                    }
                }

                return new StreamWithComponents(newStreamWC, newComponents);
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();

            }
        }

        /// <summary>
        /// A cancelled run shows nothing. A TeamRepositoryException is shown in an error dialog
        /// titled with the add-to-container message. Other errors go to ExceptionHandler. Success
        /// raises OnStreamCreated, and any exception from that event is only traced.
        /// </summary>
        protected override void RunCompleted(Object arg, Object result, bool isCancelled, Exception error)
        {
            if (isCancelled) return;

            if (error != null)
            {
                if (error is com.ibm.team.repository.TeamRepositoryException) {
                    ErrorDialog dlg = new ErrorDialog(new DependencyObject(), ScmUILibraryCommonMessages.Add_To_Container_Error_Title, new Status(Severity.ERROR, error.Message));
                    WPFUtil.ShowModalDialog(dlg);
                } else {
                    ExceptionHandler.Handle(Parent, SCMUILibraryResources.CREATE_NEW_STREAM_TITLE, SCMUILibraryResources.CREATE_NEW_STREAM_ERROR, error);
                }
            }
            else
            {
                try
                {
                    StreamWithComponents newStream = result as StreamWithComponents;
                    // A result that is not a StreamWithComponents skips the event without
                    // reporting anything.
                    if (newStream != null)
                    {
                        ScmEventMediator.DefaultInstance.OnStreamCreated(Parent, newStream.Stream, newStream.Components);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "CreateNewStreamDialog::WorkerComplete: error on stream add event " + e);
                }
            }
        }
    }

    /// <summary>
    /// Pairs the created stream with the baseline-bearing components built for it, carrying both
    /// from the worker to RunCompleted.
    /// </summary>
    internal class StreamWithComponents
    {
        internal StreamWorkingCopy Stream { get; private set; }
        internal List<ComponentWorkingCopy> Components { get; private set; }

        internal StreamWithComponents(StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            this.Stream = stream;
            this.Components = components;
        }
    }
}
