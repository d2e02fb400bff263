/*
 * Shows the baselines of one component and lets the user pick one to finish the wizard. The
 * constructor takes the shared RemoteFileSelectionData from the controller and binds the page to
 * it. It then empties that object's baseline collection and starts GetBaselines, which fetches
 * baseline DTOs for data.Repository and data.ComponentId behind a progress dialog. WorkerCompleted
 * wraps each returned DTO in a ListBox_BaselineItem and adds it to the collection, which the list
 * box shows through the DataContext. OnSelectBaseline copies the list choice into
 * data.SelectedBaseline and turns Finish on or off, and Finish hands control back to the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;




namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary>
    /// Interaction logic for BaselineSelectionPage.xaml
    /// </summary>
    public partial class BaselineSelectionPage : RTCPage
    {
        private RemoteFileSelectionData data;
        public BaselineSelectionPage(SelectRemoteFileWizardController controller)
        {
            Controller = controller;

            // The same RemoteFileSelectionData instance is read by the other wizard pages from the
            // controller, so whatever this page sets on it is visible to them.
            data = Controller.WizardData as RemoteFileSelectionData;

            InitializeComponent();

            // wire up page navigation
            ButtonPanel.SetNavigationHandler(this);

            //wire up the proper DataContext
            DataContext = data;

            //Clear the entire working collection.
            ((ICollection<ListBox_BaselineItem>)data.AllBaselinesForComponent).Clear();

            // The collection lives on the shared data object, so it is emptied before this fetch
            // refills it; otherwise baselines left from an earlier run of this page would stay in
            // the list.
            GetBaselines();
        }



        /// <summary>
        /// Gets the list of baselines from the DB
        /// </summary>
        private void GetBaselines()
        {
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(this.Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);

            // The runner takes no real input, since an empty object is passed. It yields the
            // BaselineDTO array and hands it to WorkerCompleted together with the cancel flag and
            // any error.
            OperationRunner<Object, filesystem.rest.client.core.BaselineDTO[]> baselineRunner = new OperationRunner<Object,filesystem.rest.client.core.BaselineDTO[]>(pmd);
            baselineRunner.IsBlocking = true;
            baselineRunner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                // Work is counted in 10 units: 1 before the call, 8 given to the sub-monitor for
                // the server call and 1 in the finally block, so the count reaches 10 whether the
                // call returns or throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_BASELINES_MESSAGE, 10);
                monitor.Worked(1);

                try {

                    // The second argument, commented as the url, is passed as null; the component
                    // id decides which baselines come back.
                    filesystem.rest.client.sync.GetBaselinesDTO baselinesWrapper = filesystem.client.FilesystemClient.DefaultInstance.GetBaselines
                        ( data.Repository, null,   // url,
                         data.ComponentId,        // componentItemId,
                        new SubProgressMonitor(monitor, 8));
                    

                    // A null wrapper falls through to return null, which WorkerCompleted treats
                    // the same as an empty array.
                    if (baselinesWrapper != null) {
                        return baselinesWrapper.BaselinesInRepository;
                    }
                } finally {
                    monitor.Worked(1);
                    monitor.Done();
                }
                return null;

            },
            new object() , new OperationRunner<object, filesystem.rest.client.core.BaselineDTO[]>.RunCompleted(this.WorkerCompleted));

        }
        private void WorkerCompleted(object input, filesystem.rest.client.core.BaselineDTO[] baselines, bool isCancelled, Exception error)
        {
            // On cancel or error Finish is turned off and the list stays as the constructor left
            // it, empty.
            if (isCancelled)
            {
                this.ButtonPanel.EnableFinishButton = false;
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.ADD_COMPONENT_TITLE, SCMUILibraryResources.FETCHING_BASELINES_ERROR, error);
                this.ButtonPanel.EnableFinishButton = false;
                return;          


            }
            try
            {
                // Each DTO becomes one list item in the order returned; a null or empty array adds
                // nothing.
                if ((baselines != null) && (baselines.Length != 0))
                {
                    foreach (filesystem.rest.client.core.BaselineDTO b in baselines)
                    {

                        ListBox_BaselineItem bl = new ListBox_BaselineItem(b);
                        data.AllBaselinesForComponent.Add(bl);


                    }

                }
            }
            catch (Exception e)
            {
                // Failures while building items are only traced, so items added before the failure
                // stay in the list.
                RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "SelectRemoteFile::WorkerCompleted error " + e);
            }

        }

        private void OnSelectBaseline(object sender, SelectionChangedEventArgs e)
        {
            // The as cast turns an empty selection into null, and that null turns Finish off
            // below.
            data.SelectedBaseline = this.ListBox_Baselines.SelectedItem as ListBox_BaselineItem;
            if (data.SelectedBaseline != null)
            {
                ButtonPanel.EnableFinishButton = true;
            }
            else
            {
                ButtonPanel.EnableFinishButton = false;
            }
        }


        /// <summary>
        /// Within this page Finish is turned on only when OnSelectBaseline sees a baseline
        /// selected, so data.SelectedBaseline is set when the controller is told the wizard is
        /// done.
        /// </summary>
        public override void Finish()
        {
            ((SelectRemoteFileWizardController)Controller).RunCompleted();
        }
    }
}
