/*
 * Searches the snapshots of the workspace chosen on page 1 and returns the ones the user picks to
 * the wizard controller. Typing restarts a 700 ms timer. When it fires, any running search is
 * cancelled and a new one starts through a non-blocking OperationRunner. WorkerRun calls the
 * repository's SCM REST service, and WorkerCompleted refills
 * data.SnapshotListForSelectedWorkspace, which the list control is bound to. Selection changes
 * keep data.SelectedSnapshots and the Finish button in step, and Finish or a double-click hands
 * the selection back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.searchui {
   /// <summary>
   /// Interaction logic for SnapshotSelectionWizard_Page2.xaml
   /// page 2 of snapshot wizard.
   /// </summary>
   public partial class SnapshotSelectionWizard_Page2 : RTCPage {

      /// <summary>
      /// Debounce timer: a search starts only after the text has stopped changing for its interval.
      /// </summary>
      private DispatcherTimer delayTimer = null;

      private SnapshotSelectionWizardData data = null;
      /// <summary>
      /// Cursor override in effect before the wait cursor, restored when a search completes.
      /// </summary>
      private Cursor oldCursor = null;
      private bool multiSelect;
      private ScmSnapshotList snapshots;
      /// <summary>
      /// Most recent search, kept so a newer search can cancel it.
      /// </summary>
      private OperationRunner<ParmsSearchSnapshots, ScmSnapshotList> runner = null;

      /// <summary>
      /// Instantiate a Page2.
      /// </summary>
      /// <param name="windowTitle">The title of the wizard.</param>
      /// <param name="wizardController">The wizard controller.</param>
      public SnapshotSelectionWizard_Page2(string windowTitle, WizardController wizardController, string panelSummary, bool allowMultiSelect)
        : base(windowTitle, wizardController) {
         // Created before InitializeComponent, so delayTimer is already set if the text-changed
         // handler runs while the page is being built.
         delayTimer = new DispatcherTimer();
         delayTimer.Interval = TimeSpan.FromMilliseconds(700);
         delayTimer.Tick += delayTimer_Tick;

        this.InitializeComponent();
        TextBox_SearchString.Focus();

        this.TopStackPanel.PanelSummary = panelSummary;

        data = Controller.WizardData as SnapshotSelectionWizardData;

        // Set the data contect of the whole page to the state object which 
        // is set in the controller.  Anything on this page can just bind to
        // the object being used by all pages in the wizard.
        this.DataContext = data;
        this.ButtonPanel.SetNavigationHandler(this);

        oldCursor = null;

        multiSelect = allowMultiSelect;

        // Bound to the collection that WorkerCompleted clears and refills, so new results show
        // without rebinding.
        this.SnapshotListControl.DataContext = data.SnapshotListForSelectedWorkspace;

        this.SnapshotListControl.OnSelectionChanged_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnSelectionChanged_SnapshotList);
        this.SnapshotListControl.OnMouseDoubleClick_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnMouseDoubleClick_SnapshotList);

        // Extended lets several snapshots be selected at once; Single allows just one.
        if (multiSelect) {
           this.SnapshotListControl.ListView_Snapshots.SelectionMode = SelectionMode.Extended;
        } else {
           this.SnapshotListControl.ListView_Snapshots.SelectionMode = SelectionMode.Single;
        }

        snapshots = null;
      }

      private void delayTimer_Tick(object sender, EventArgs e) {
         // Stopped so one pause fires one search. The older search is cancelled first, and a
         // cancelled run's WorkerCompleted returns without touching the list.
         delayTimer.Stop();
         CancelSearch();
         FetchSnaphots(TextBox_SearchString.Text);
      }

      private void CancelSearch() {
         if (runner != null) {
            try {
               // A failing Cancel is ignored; the new search starts regardless.
               runner.Cancel();
            } catch {}
         }
      }

      /// <summary>
      /// Needs data.SelectedWorkspace to be non-null, since its ItemId is read; page 1 sets it
      /// before moving on. The name searched for is read from the text box, not from searchPattern.
      /// </summary>
      public void FetchSnaphots(String searchPattern) {
         // The list stays disabled and the wait cursor stays on until WorkerCompleted of the
         // latest search restores them, on every outcome including error.
         this.SnapshotListControl.IsEnabled = false;

         // Set the cursor to waiting.
         if (Mouse.OverrideCursor != Cursors.Wait) {
            // Saved only when the cursor isn't already Wait. If searches overlap, the cursor from
            // before the first one is restored rather than Wait.
            oldCursor = Mouse.OverrideCursor;
         }
         Mouse.OverrideCursor = Cursors.Wait;

         IProgressViewer progressViewer = new HiddenProgressViewer();

         ParmsSearchSnapshots parms = new ParmsSearchSnapshots();
         parms.baselineSetName = TextBox_SearchString.Text;
         // Partial-name match, capped at 1024 results.
         parms.baselineSetNameKind = "partial";
         parms.maxResultSize = 1024;
         parms.workspaceItemId = data.SelectedWorkspace.ItemId;

         runner = new OperationRunner<ParmsSearchSnapshots, ScmSnapshotList>(progressViewer);
         runner.IsBlocking = false;
         // WorkerRun fetches; WorkerCompleted then receives the result, the cancellation flag or
         // the error.
         runner.Run(WorkerRun, parms, WorkerCompleted);
      }

      private ScmSnapshotList WorkerRun(ParmsSearchSnapshots parms, IProgressMonitor monitor) {

         // Ten work units, two reported at once.
         monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingSnapshots, 10);
         monitor.Worked(2);

         try {
            // The repository and its REST service are looked up by data.RepositoryURL on each
            // search.
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(data.RepositoryURL);
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.scm.common.rest.IScmRichClientRestService service = manager.GetModeledRestServiceInterface<com.ibm.team.scm.common.rest.IScmRichClientRestService>();

            return service.getSearchSnapshots(parms, monitor);
         } finally {
            // Done runs even if the lookup or the search throws.
            monitor.Done();
         }
      }

      private void WorkerCompleted(ParmsSearchSnapshots input, ScmSnapshotList result, bool isCancelled, Exception error) {
         try {
            if (isCancelled) {
               return;
            }

            if (error != null) {
               // The error is shown through ExceptionHandler and the previous list stays as it
               // was.
               ExceptionHandler.Handle(SCMUILibraryResources.FetchingSnapshotsTitle, SCMUILibraryResources.ProblemFetchingSnapshots, error);
               return;
            }

            // A null result leaves the list unchanged.
            if (result != null) {
               snapshots = result;

               // build column data
               data.SnapshotListForSelectedWorkspace.Clear();

               foreach (ScmSnapshot snapshot in result.Snapshots) {
                  data.SnapshotListForSelectedWorkspace.Add(new SnapshotListDialogData(snapshot, data.RepositoryURL));
               }

            }
         } finally {
            // Runs for every outcome, including the early returns, so the page is never left
            // disabled with a wait cursor; a cancelled run leaves this to the newer search.
            if (!isCancelled) {
               this.SnapshotListControl.IsEnabled = true;
               Mouse.OverrideCursor = oldCursor;
            }
         }
      }

      private void SnapshotListControl_OnSelectionChanged_SnapshotList(object sender, EventArgs e) {

         // Rebuilt from scratch on every change, so it always mirrors the current selection.
         data.SelectedSnapshots = new List<SnapshotListDialogData>();

         if (this.SnapshotListControl.ListView_Snapshots.SelectedItems != null) {
            foreach (object item in this.SnapshotListControl.ListView_Snapshots.SelectedItems) {
               data.SelectedSnapshots.Add(item as SnapshotListDialogData);
            }

            // Finish is enabled only while at least one snapshot is selected.
            if (data.SelectedSnapshots.Count > 0) {
               ButtonPanel.EnableFinishButton = true;
            } else {
               ButtonPanel.EnableFinishButton = false;
            }
         } else {
            ButtonPanel.EnableFinishButton = false;
         }
      }

      private void SnapshotListControl_OnMouseDoubleClick_SnapshotList(object sender, EventArgs e) {
         PerformAction();
      }

      /// <summary>
      /// Shared by double-click and Finish: with at least one row selected it returns Finished with
      /// those rows; with none it returns Canceled.
      /// </summary>
      private void PerformAction() {

         if (this.SnapshotListControl.ListView_Snapshots.SelectedItems != null && 
            this.SnapshotListControl.ListView_Snapshots.SelectedItems.Count > 0) {

            data.SelectedSnapshots = new List<SnapshotListDialogData>();
            foreach (object item in this.SnapshotListControl.ListView_Snapshots.SelectedItems) {
               data.SelectedSnapshots.Add(item as SnapshotListDialogData);
            }

            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
         } else {
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
         }
      }

      public override void Finish() {
         PerformAction();
      }

      private void TextBox_SearchString_TextChanged(object sender, TextChangedEventArgs e) {
         // Every keystroke restarts the 700 ms wait, so typing "abc" quickly produces a single
         // search for "abc".
         if (!delayTimer.IsEnabled) {
            delayTimer.Start();
         } else {
            delayTimer.Stop();
            delayTimer.Start();
         }
      }
   }
}
