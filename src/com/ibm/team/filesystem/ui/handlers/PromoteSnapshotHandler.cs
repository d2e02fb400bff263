/*
 * Handles the promote-snapshot command for a list of snapshots. It shows a modal search wizard
 * where the user picks a target workspace, then builds a PromoteSnapshotOperation for that target.
 * After a successful run, it opens a snapshot search for the resulting workspace. The overrides
 * fill the OperationCommandHandler hooks for title, error text, enablement, operation creation and
 * completion. The snapshot list and search view provider given to the constructor are shared by
 * the creation and completion steps.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards;
using WizardMainDialogBox = com.ibm.team.scm.ui.wizards.WizardMainDialogBox;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System;

namespace com.ibm.team.filesystem.ui.handlers
{
   public class PromoteSnapshotHandler : OperationCommandHandler
   {
      /// <summary>
      /// Held by reference; the same list goes into the operation, and its first element supplies
      /// the repository URL in both CreateOperation and RunCompleted.
      /// </summary>
      private readonly List<SnapshotWrapper> snapshotWrappers;
      /// <summary>
      /// Used only to build the ShowSnapshotsHandler after a successful promote.
      /// </summary>
      private readonly ISearchViewProvider searchViewProvider;

      /// <summary>
      /// cfa is accepted but never stored or used.
      /// </summary>
      public PromoteSnapshotHandler(DependencyObject parent,
                                    String cfa,
                                    List<SnapshotWrapper> wrappers,
                                    ISearchViewProvider searchViewProvider)
         : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.PromoteSnapshotCommand)
      {
         snapshotWrappers = wrappers;
         this.searchViewProvider = searchViewProvider;
      }

      #region OVERRIDE BASE CLASS BEHAVIOR

      /// <summary>
      /// ActionTitle and ErrorMessage also serve as the title and message when RunCompleted reports
      /// an error from the snapshot search.
      /// </summary>
      public override String ActionTitle
      {
         get { return FilesystemUIResources.SnapshotPromoteTitle; }
      }

      protected override String ErrorMessage
      {
         get { return FilesystemUIResources.GeneralFailedMessage; }
      }

      /// <summary>
      /// Lets the user pick the target workspace
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="ea"></param>
      protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
      {
         FlowTargetInputObject input = new FlowTargetInputObject();
         // Only the first snapshot's repository is read, and it serves as both source and target,
         // so the wizard searches that one repository for the whole list.
         var teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(snapshotWrappers[0].RepositoryURL);
         input.SourceRepository = teamRepository;
         input.TargetRepository = teamRepository;

         SearchWorkspaceStreamWizardData searchWizard = new SearchWorkspaceStreamWizardData(input);

         // The dialog is modal, so CreateOperation does not return until the user closes the
         // wizard.
         bool? result = WPFUtil.ShowModalDialog(new WizardMainDialogBox(this.ParentControl, searchWizard));

         // The dialog result is nullable, and only an explicit true counts as accepting the
         // wizard.
         if (result == true && searchWizard.GetSelectedData() != null)
         {
             // The chosen candidate's Workspace becomes the promote target, and the operation
             // receives the whole snapshot list.
             IFlowTargetCandidate workspaceWrapper = searchWizard.GetSelectedData();
             Workspace workspace = workspaceWrapper.Workspace;

             return new PromoteSnapshotOperation(snapshotWrappers, workspace);
         }

         return null;
      }

      protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled,
                                           System.Exception error)
      {
         // Cancelled or failed runs skip the snapshot search and go straight to the base
         // completion handling.
         if (cancelled || error != null)
         {
            base.RunCompleted(operation, result, cancelled, error);
            return;
         }

         try
         {
             // Only a successful promote with a non-null resulting workspace triggers a refresh of
             // that workspace's snapshot list.
             if (operation != null && operation is PromoteSnapshotOperation)
             {
                 PromoteSnapshotOperation pso = operation as PromoteSnapshotOperation;
                 Workspace workspace = pso.Result;
                 if (workspace != null)
                 {
                     // The count check guards the index read of the first wrapper below.
                     if (snapshotWrappers.Count > 0)
                     {
                         // The wrapper is built from the first snapshot's repository URL and the
                         // returned workspace's fields.
                         new ShowSnapshotsHandler(new WorkspaceWrapper(this.snapshotWrappers[0].RepositoryURL,
                                 workspace.ItemId, workspace.Name, workspace, null, workspace.Stream), searchViewProvider).SearchSnapShots();
                     }
                 }
             }
         }
         catch (System.Exception e)
         {
            // An error from building or running the snapshot search is reported here and does not
            // prevent the base completion call that follows.
            ExceptionHandler.Handle(this.ParentControl, this.ActionTitle, this.ErrorMessage, e);
         }

         // Reached whether the snapshot search succeeded, threw, or was skipped because the
         // operation or its result was unsuitable.
         base.RunCompleted(operation, result, cancelled, error);
      }

      #endregion

      #region BOILER PLATE CODE

      /// <summary>
      /// An empty list still enables the command, although CreateOperation reads element 0.
      /// </summary>
      protected override bool EvaluateCanExecute(Object sender,
                                                 CanExecuteRoutedEventArgs args)
      {
         // Enablement depends only on the list reference; sender and args are not consulted.
         if (this.snapshotWrappers == null)
         {
            return false;
         }

         return true;
      }
      #endregion
   }
}
