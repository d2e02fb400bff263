/*
 * Runs the last page of the new workspace wizard, which lists the components of the seed stream
 * and returns the user's choices to the controller. The constructor fetches the components at once
 * through a blocking OperationRunner, copies them into an observable collection on the UI
 * dispatcher, and the ListBox bound to that collection selects them all when it loads. Each
 * selection change rewrites the wizard data's component list, so Finish reads the current
 * selection. Finish also stores the load choice in the wizard data and, if it differs from the
 * saved preference, in the preferences. WorkerComplete clears the list and disables Finish when
 * the fetch is cancelled or fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository;
using com.ibm.team.repository.common;



namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Interaction logic for NewRepositoryWorkspace_Page3.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_Page3 : RTCPage
    {
        /// <summary>
        /// The same wizard data object that the controller holds; the page writes the selected
        /// components and the load flag into it.
        /// </summary>
        private readonly NewWorkspaceWizardData data;


        /// <summary>
        /// Items source of ListBox_Components; it is filled on the dispatcher after the worker
        /// fetches the components.
        /// </summary>
        public WorkerThreadObservableCollection<Component> ComponentListSource = new WorkerThreadObservableCollection<Component>();


        /// <summary>
        /// Preference value read at construction; Finish compares the checkbox against it so the
        /// preference is written only when the user changed it.
        /// </summary>
        private bool IsWorkspaceToBeLoadedAfterCreation;


        public NewRepositoryWorkspace_Page3(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            data = Controller.WizardData as NewWorkspaceWizardData;
            // The DataContext is set before InitializeComponent so bindings declared in the XAML
            // resolve against the wizard data.
            this.DataContext = data;
            InitializeComponent();

            IsWorkspaceToBeLoadedAfterCreation = ScmPreferences.Instance.IsWorkspaceToBeLoadedAfterCreation;
            CheckBox_Load.IsChecked = IsWorkspaceToBeLoadedAfterCreation;

            ListBox_Components.ItemsSource = ComponentListSource;

            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(Controller.Parent as FrameworkElement, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
            OperationRunner<StreamWorkingCopy, object> opRunner = new OperationRunner<StreamWorkingCopy, object>(progressDialog);
            opRunner.IsBlocking = true;
            // The worker gets data.SeedStream as its input, so the seed stream must be set before
            // this page is created; WorkerComplete receives the outcome.
            opRunner.Run(delegate(StreamWorkingCopy stream, IProgressMonitor monitor)
                {
                    // Progress adds up to 100 units: 10 before the fetch, 80 for the fetch itself
                    // and 10 in the finally block.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
                    try
                    {
                        monitor.Worked(10);
                        List<Component> components = FetchComponentsForStream(stream, new SubProgressMonitor(monitor, 80));
                        UpdateComponentSource updateSorce = delegate { ComponentListSource.Clear(); foreach (Component c in components) { ComponentListSource.Add(c); } };
                        // Hands the collection update to the page's dispatcher, which owns the
                        // ListBox bound to ComponentListSource.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, updateSorce);
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                    return null;
                }, data.SeedStream, WorkerComplete
                );
        }

        /// <summary>
        /// Used when the load checkbox should not be offered; titleString is applied only when
        /// hideLoadMessage is true.
        /// </summary>
        public NewRepositoryWorkspace_Page3(NewRepositoryWorkspaceWizardController controller, bool hideLoadMessage, string titleString)
            : this(controller)
        {
            if (hideLoadMessage)
            {
                CheckBox_Load.Visibility = Visibility.Collapsed;
                WindowTitle = titleString;
            }
        }

        public delegate void UpdateComponentSource();

        /// <summary>
        /// Takes the OperationRunner's completion callback; on success the list was already filled
        /// by the worker, so nothing more happens here.
        /// </summary>
        private void WorkerComplete(StreamWorkingCopy stream, object result,
            bool isCancelled, System.Exception error)
        {
            try
            {
                if (isCancelled || error != null)
                {
                    // On cancel or error the list is emptied and Finish disabled on the
                    // dispatcher, so no partial result can be finished.
                    UpdateComponentSource updateSource = delegate { ComponentListSource.Clear(); Button_Finish.IsEnabled = false; };
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, updateSource);

                    if (error != null)
                    {
                        ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE,
                            SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, error);

                        Button_Finish.IsEnabled = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while reporting is traced as a warning and not rethrown.
                RTCTrace.Msg(TraceLevel.Warning, "NewRepositoryWorkspace_Page3::WorkerComplete: error " + e);
            }
        }

        /// <summary>
        /// Returns the stream's components as a new list, or an empty list when the server returns
        /// null or none or throws a TeamRepositoryException; other exceptions propagate to the
        /// caller.
        /// </summary>
        private List<Component> FetchComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor){
            List<Component> components = null;
            try
            {
                ProjectAreaWorkingCopy processArea = stream.ParentProjectArea;
                // Components are fetched through the stream's project area parent and the stream
                // DTO.
                Component[] compArr = ScmClient.DefaultInstance.GetComponentsByWorkspace(processArea.Parent, stream.DTO, monitor);
                if (compArr != null && compArr.Length > 0)
                {
                    components = new List<Component>(compArr);
                    return components;
                }
            }
            catch (TeamRepositoryException tre)
            {
                RTCTrace.Msg(TraceLevel.Warning, tre);
            }
            // no components
            return new List<Component>();
        }


        /// <summary>
        /// Rebuilds data.Components from the whole current selection on each change, so the list
        /// always mirrors the selection instead of collecting changes.
        /// </summary>
        private void ListBox_Components_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            data.Components.Clear();
            for (int i = 0; i < ListBox_Components.SelectedItems.Count; i++)
            {
                Component component = ListBox_Components.SelectedItems[i] as Component;
                data.Components.Add(component);
            }
        }

        private void OnClickDeselectAllButton(object sender, RoutedEventArgs e)
        {
            this.ListBox_Components.UnselectAll();
        }

        private void OnClickSelectAllButton(object sender, RoutedEventArgs e)
        {
            this.ListBox_Components.SelectAll();
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            this.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        /// <summary>
        /// Copies the checkbox state into the wizard data only when it is not null, then closes the
        /// wizard with a Finished result carrying the wizard data.
        /// </summary>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            NewWorkspaceWizardData wizardData = this.Controller.WizardData as NewWorkspaceWizardData;
            if (wizardData != null)
            {
                if (this.CheckBox_Load.IsChecked != null)
                {
                    wizardData.Load = (bool)this.CheckBox_Load.IsChecked;

                }
            }
            // A null checkbox state never equals the saved bool, so this branch is entered, but
            // the inner null check keeps the preference as it was.
            if (!(this.CheckBox_Load.IsChecked == IsWorkspaceToBeLoadedAfterCreation))
            {
                if (this.CheckBox_Load.IsChecked != null)
                {
                    ScmPreferences.Instance.IsWorkspaceToBeLoadedAfterCreation = (bool)this.CheckBox_Load.IsChecked;
                }
            }
            this.Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, this.Controller.WizardData));
        }

        private void ListBox_Components_Loaded(object sender, RoutedEventArgs e)
        {
            // Every fetched component starts out selected, which also fills data.Components
            // through the selection handler.
            ListBox_Components.SelectAll();
        }

    }
}
