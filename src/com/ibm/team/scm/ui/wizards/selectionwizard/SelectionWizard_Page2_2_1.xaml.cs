/*
 * Loads the components of the selected workspace into a list so the user can choose one or more
 * for the wizard operation. Loading starts in the constructor. A progress-dialog operation fetches
 * the components with their hierarchy, looks up the workspace, builds the component tree and
 * flattens it. It sorts the result by name and fills AllComponentsFromWS on the UI thread through
 * the dispatcher. The completion callback only acts on cancellation or error: it clears the list,
 * disables Finish and reports the error. The list's selection handler mirrors the chosen items
 * into SelectedComponents and turns Finish on or off. Finish hands the data to the controller's
 * RunBeforeOperation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using CoreOperationRunner = com.ibm.team.foundation.core.operationrunner;
using IProgressMoniter = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;
using IRepository = com.ibm.team.repository.common.ITeamRepository;
using UIProgressMonitorDialog = com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog;
using UISubProgressMonitor = com.ibm.team.foundation.core.operationrunner.SubProgressMonitor;
using UIProgressMonitorUtil  = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;
using System.Diagnostics;


namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_2_1.xaml
    /// </summary>
    public partial class SelectionWizard_Page2_2_1 : com.ibm.team.foundation.ui.wizards.RTCPage
    {
        SelectionWizardData data; 

        //Constructor
        public SelectionWizard_Page2_2_1(SelectionWizardController controller)
            : base()
        {
            Controller = controller;
            data = controller.WizardData as SelectionWizardData;
            InitializeComponent();
            ButtonPanel.SetNavigationHandler(this);
            DataContext = data;
            // This page only completes through Finish, so Next stays off.
            ButtonPanel.EnableNextButton = false;
            // Cleared before the fetch so components from an earlier workspace are not shown while
            // loading.
            data.AllComponentsFromWS.Clear();
            GetComponentsForSelection();            
        }

        private void GetComponentsForSelection()
        {
            //Go get the components to choose from
            //this can return a lot of data so we run it in the
            //background using an ops runner
            UIProgressMonitorDialog progress =
                        new UIProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
            OperationRunner<IRepository, object> runner =
              new OperationRunner<IRepository, object>(progress);
            runner.IsBlocking = true;
            runner.Run(
                (IRepository repository, IProgressMoniter monitor) =>
                {
                    // Progress is split into 100 units: 10 here, 60 for the component fetch, 20
                    // for the workspace fetch and 10 in the finally block, so 10+60+20+10 adds up
                    // to the full 100.
                    monitor = UIProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
                    monitor.Worked(10);
                    try
                    {
                        List<ComponentHierarchyDTO> componentHierarchy;

                        // Fetches from the picker's search repository using the id of the
                        // workspace chosen on the previous page; componentHierarchy receives the
                        // parent-child links between the components.
                        List<WorkspaceComponentDTO> componentList = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(
                        data.WorkspaceStreamPickerData.SearchCriteria.Repository,
                        data.SelectedWorkspace.ItemId,
                        out componentHierarchy,
                        new UISubProgressMonitor(monitor, 60));

                        // The workspace is looked up a second time from the picker's own
                        // selection, in the repository found by that workspace's URL.
                        var workspaceSelect = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;
                        var repoWS = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceSelect.repositoryUrl);
                        com.ibm.team.scm.rest.dto.WorkspaceDTO selectedWorkspace = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetWorkspace(
                                    repoWS,
                                    workspaceSelect.ItemId,
                                    new UISubProgressMonitor(monitor, 20));
                        
                        com.ibm.team.scm.Workspace workspace = null;
                        // If no workspace DTO comes back, null is passed on to the hierarchy
                        // builder.
                        if(selectedWorkspace!=null)
                        {
                            workspace = selectedWorkspace.Workspace;
                        }
                        List<IHierarchicalComponentWorkingCopy> components = SubcomponentsUtil.CreateComponentHierarchy(repository
                                                                            , workspace
                                                                            , componentList
                                                                            , componentHierarchy);
                        // Flattening turns the tree into the single list that the list box
                        // displays.
                        List <ComponentWorkingCopy> compList = SubcomponentsUtil.ConvertComponentTreeToFlatList(components);
                        //Sort all Component Names in ascending order
                        if (compList != null && compList.Count > 1)
                        {
                            // Ordinal, case-insensitive comparison: for example, "alpha", "Beta"
                            // and "gamma" sort in that order, whereas a case-sensitive ordinal
                            // sort would put "Beta" first.
                            compList.Sort(delegate(ComponentWorkingCopy comp1, ComponentWorkingCopy comp2)
                            { return string.Compare(comp1.Name, comp2.Name, StringComparison.OrdinalIgnoreCase); });

                        }
                        // Built on the worker thread but run on the UI thread, because
                        // AllComponentsFromWS is bound to the list box.
                        UpdateComponentSource update = delegate
                        {
                            data.AllComponentsFromWS.Clear();
                            if (compList.Count > 0)
                            {
                                foreach (ComponentWorkingCopy wc in compList)
                                {
                                    // Each working copy is wrapped in a list item, in sorted
                                    // order.
                                    ListBox_ComponentDetailItem selectListItem = new ListBox_ComponentDetailItem(wc);
                                    data.AllComponentsFromWS.Add(selectListItem);
                                }
                            }
                        };
                        // Invoke is synchronous, so the worker waits until the list is filled
                        // before its progress is completed in the finally block.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, update);
                    }
                    finally
                    {
                        // The last 10 units and Done are reported even if a fetch throws, so the
                        // progress dialog is always completed.
                        monitor.Worked(10);
                        monitor.Done();
                    }
                    // The result is not used; the list is already filled inside the operation.
                    return null;
                },
                data.WorkspaceStreamPickerData.SearchCriteria.Repository,
                GetComponentsComplete);
        }

        private void GetComponentsComplete(IRepository repository, object result,
          bool isCancelled, Exception error)
        {
            try
            {
                // A successful fetch needs nothing here, because the operation has already filled
                // the list.
                if (isCancelled || error != null)
                {
                    //Couldn't go get the possible components so clear the list and change the buttons
                    UpdateComponentSource update = delegate
                    {
                        data.AllComponentsFromWS.Clear();
                        ButtonPanel.EnableFinishButton = false;
                    };
                    // The clear is sent through the dispatcher because the collection is bound to
                    // the UI.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, update);
                    if (error != null)
                    {
                        com.ibm.team.foundation.ui.ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, error);
                        ButtonPanel.EnableFinishButton = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception raised while handling the outcome is traced as a warning and not
                // rethrown.
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_2_1::GetComponentsComplete: error " + e);
            }
        }

        private void ListBox_Components_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilt from scratch on each change, so SelectedComponents always matches the list
            // box selection in its SelectedItems order.
            data.SelectedComponents.Clear();
            for (int i = 0; i < ListBox_Components.SelectedItems.Count; ++i)
            {
                ListBox_ComponentDetailItem detailItem =
                    ListBox_Components.SelectedItems[i] as ListBox_ComponentDetailItem;

                data.SelectedComponents.Add(detailItem.ComponentWorkingCopy);
            }

            // Finish is available only while at least one component is selected.
            if (ListBox_Components.SelectedItems.Count == 0)
            {
                ButtonPanel.EnableFinishButton = false;
            }
            else
            {
                ButtonPanel.EnableFinishButton = true;
            }
        }

        /// <summary>
        /// Used to update the component source from a thread that isn't the same as the
        /// one that created the Application and Dispatcher
        /// </summary>
        private delegate void UpdateComponentSource();

        public override void Finish()
        {
            OperationRunner<SelectionWizardData, bool> runner =
                new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
            // Passes the shared data, including SelectedComponents, to the controller's
            // RunBeforeOperation, with RunBeforeOperationCompleted as the callback.
            runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
        }

    }
}
