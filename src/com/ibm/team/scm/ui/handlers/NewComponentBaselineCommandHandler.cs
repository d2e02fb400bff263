/*
 * Creates baselines for the component working copies selected in a tree view.
 * CmdExecuted_NewComponentBaseline collects the selected components, checks those under a
 * workspace working copy for conflicting and incoming changes, then calls CreateNewBaselines.
 * CreateNewBaselines asks for a name and comment and runs an operation that sends one request per
 * component through FilesystemClient.CreateBaselines. CreateBaselineComplete reports errors and
 * passes cancelled results to HandleOperationFailure. That method either shows a message, or asks
 * the user and on OK sets a dilemma answer and calls CreateNewBaselines again. The name, comment,
 * dilemma objects and one-shot flags are fields, so they carry across these retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.repository.common;
using IProgressMonitor = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using WorkspaceWrapper = com.ibm.team.scm.common.wrappers.WorkspaceWrapper;
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;

namespace com.ibm.team.scm.ui.handlers
{
    public class NewComponentBaselineCommandHandler
    {
        private DependencyObject parent;
        /// <summary>
        /// Selection from the last execution; it is cleared at the start of each run and reused by
        /// every retry started from HandleOperationFailure.
        /// </summary>
        private List<ComponentWorkingCopy> compWCs = new List<ComponentWorkingCopy>();
        /// <summary>
        /// Holds only the result for the last component checked; it is read nowhere but in the
        /// execute loop.
        /// </summary>
        private bool hasConflictChanges;
        private bool hasIncomingChanges;
        private string baselineName;
        private string baselineComment;
        /// <summary>
        /// Directions set on this object in HandleOperationFailure stay set for every later request
        /// this handler builds.
        /// </summary>
        private ParmsCreateBaselineDilemmaHandler createBaselineDilemma = CreateBaselineDilemma.DefaultInstance;
        private PendingChangesDilemma pendingChangesDilemma = new PendingChangesDilemma();
        private OutOfSyncDilemma outOfSyncDilemma = new OutOfSyncDilemma();
        /// <summary>
        /// Each flag is set once its question has been asked, whatever the answer. The shown code
        /// never clears them, so each question is asked at most once per handler instance and later
        /// repeats fall through to later branches.
        /// </summary>
        private bool flagInaccessibleSubcomponents;
        private bool flagConfigurationsWithUnCheckedInChanges;
        private bool flagConfigurationsWithUncheckedInChangesInSubcomponents;
        private bool flagActiveChangeSetsInSubcomponents;
        private bool flagNotFoundConfigurationsInSubcomponents;

        /// <summary>
        /// The tree view is the owner of the name dialog, progress dialog and message boxes.
        /// </summary>
        public NewComponentBaselineCommandHandler(TreeView parentUI)
        {
            this.parent = parentUI;
        }

        /// <summary>
        /// The command is disabled only when the parameter is a TreeView whose selected item is
        /// non-null and is not a component working copy; any other parameter, or no selection,
        /// enables it.
        /// </summary>
        public void CmdCanExecute_NewComponentBaseline(object sender, CanExecuteRoutedEventArgs e)
        {
            Object eParameter = e.Parameter;
            if (eParameter is TreeView)
            {
                TreeView tParameterTreeview = (TreeView)eParameter;
                // The selected item must be a TreeItem, because this cast is unchecked.
                TreeItem selItem = (TreeItem)tParameterTreeview.SelectedItem;
                if (selItem != null && !(selItem.Handle is ComponentWorkingCopy))
                {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }

        public void CmdExecuted_NewComponentBaseline(object sender, ExecutedRoutedEventArgs e)
        {
            Object eParameter = e.Parameter;
            // Only a CustomTreeView parameter runs the command; any other parameter just marks the
            // event handled.
            if (eParameter is CustomTreeView)
            {
                CustomTreeView tParameterTreeview = (CustomTreeView)eParameter;
                // Items that are not ScmTreeItem, or whose handle is not a ComponentWorkingCopy,
                // are skipped without notice; if none qualify, an empty list still reaches
                // CreateNewBaselines and the name prompt is still shown.
                List<object> selItems = tParameterTreeview.GetSelectedItems();
                compWCs.Clear();
                foreach (object selItem in selItems)
                {
                    if (selItem is ScmTreeItem)
                    {
                        ScmTreeItem scmItem = selItem as ScmTreeItem;
                        ComponentWorkingCopy compWc = scmItem.Handle as ComponentWorkingCopy;
                        if (compWc != null)
                        {
                            compWCs.Add(compWc);
                            // Every component item is expected to have a parent tree item, since
                            // Parent is used without a null check.
                            TreeItem wsItemParent = scmItem.Parent;
                            // Conflict and incoming checks run only for components whose parent
                            // tree item is a workspace working copy.
                            if (wsItemParent.Handle is WorkspaceWorkingCopy)
                            {
                                hasConflictChanges = CheckLoadedComponentChangesUtility.HasConflictingChanges(compWc);
                                if (hasConflictChanges)
                                {
                                    MessageDialog.Info(SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE, SCMUILibraryResources.NEW_BASELINE_WARNING_CONFLICT);
                                    // A conflict on any selected component aborts the whole
                                    // command, and Handled is not set.
                                    return;
                                }

                                hasIncomingChanges = CheckLoadedComponentChangesUtility.HasIncomingChanges(compWc);
                                if (hasIncomingChanges)
                                {
                                    MessageBoxResult confirmation = MessageDialog.OkCancel(SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE, SCMUILibraryResources.NEW_BASELINE_WARNING_INCOMING, MessageBoxResult.Cancel);
                                    if (confirmation == MessageBoxResult.Cancel)
                                    {
                                        // Cancelling the incoming-changes prompt aborts every
                                        // selection, not just this component.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                // Passing true shows the name dialog; only the retries in HandleOperationFailure
                // pass false.
                CreateNewBaselines(compWCs, true);
            }
            e.Handled = true;
        }

        /// <summary>
        /// When promptForBaselineDetails is false the name and comment from the previous prompt are
        /// reused; this is how retries after a dilemma keep the user's input.
        /// </summary>
        private void CreateNewBaselines(List<ComponentWorkingCopy> componentWCs, bool promptForBaselineDetails)
        {
            // Ask for the name and description of the new baseline(s)
            if (promptForBaselineDetails)
            {
                NameAndDescriptionDialog passwordDialog = new NameAndDescriptionDialog(parent, SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE, SCMUILibraryResources.ENTER_NEW_BASELINE_NAME, SCMUILibraryResources.NEW_BASELINE_NAME);
                WPFUtil.ShowModalDialog(passwordDialog);
                // Name and comment are stored in fields so that a retry without a prompt reuses
                // them.
                baselineName = passwordDialog.Result;
                baselineComment = passwordDialog.Description;
            }

            // An empty or cancelled name means no baseline is created.
            if (!string.IsNullOrEmpty(baselineName))
            {
                // The constructor stores a TreeView, which is a FrameworkElement, so this cast
                // returns the same object rather than null.
                ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent as FrameworkElement, SCMUILibraryResources.NEW_BASELINE_DIALOG_TITLE);
                OperationRunner<List<ComponentWorkingCopy>, CreateBaselineResultDTO> op = new OperationRunner<List<ComponentWorkingCopy>, CreateBaselineResultDTO>(dialog);
                op.IsBlocking = true;
                op.Run(delegate(List<ComponentWorkingCopy> compWCs, IProgressMonitor monitor)
                       {
                           // Work is split as 1 to start, 1 after building requests, 7 for the
                           // server call and 1 in finally, making the declared total of 10.
                           monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.NEW_BASELINE_MESSAGE, baselineName), 10);
                           try
                           {
                               monitor.Worked(1);

                               // One request is built per component, all with the same name and
                               // comment. For example, two components in one workspace give two
                               // requests with the same workspace item id and different component
                               // ids.
                               ParmsCreateBaselineRequest[] parmCreateBaselineRequests = new ParmsCreateBaselineRequest[componentWCs.Count];
                               int i = 0;
                               // The delegate reads the captured componentWCs, the same list that
                               // is passed to Run as the operation input.
                               foreach (ComponentWorkingCopy compWC in componentWCs)
                               {
                                   parmCreateBaselineRequests[i] = new ParmsCreateBaselineRequest();
                                   parmCreateBaselineRequests[i].name = baselineName;
                                   parmCreateBaselineRequests[i].comment = baselineComment;
                                   parmCreateBaselineRequests[i].componentItemId = compWC.ItemId;
                                   parmCreateBaselineRequests[i].workspace = new ParmsWorkspace();
                                   parmCreateBaselineRequests[i].workspace.repositoryUrl = compWC.Repository.ConnectionInfo.RepositoryURI;
                                   // The component's parent is cast to an Item to obtain the
                                   // owning workspace id; a parent that is not an Item throws
                                   // here.
                                   parmCreateBaselineRequests[i].workspace.workspaceItemId = compWC.Parent.ItemId;
                                   i++;
                               }
                               monitor.Worked(1);
                               ProgressMonitorUtil.CheckCancel(monitor);
                               ParmsCreateBaselines emr = new ParmsCreateBaselines();
                               // The dilemma instructions are fields, so answers given on earlier
                               // retries carry into this request.
                               emr.pendingChangesDilemmaHandler = pendingChangesDilemma.Instruction;
                               emr.outOfSyncInstructions = outOfSyncDilemma.Instruction;
                               emr.createBaselineDilemmaHandler = createBaselineDilemma;
                               // Unlike the other dilemma answers, the sandbox update instruction
                               // is created fresh on every run, so nothing from an earlier attempt
                               // carries over.
                               emr.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                               emr.requests = parmCreateBaselineRequests;
                               // Takes 7 of the 10 units; the result, including any cancelled or
                               // dilemma details, goes on to CreateBaselineComplete.
                               CreateBaselineResultDTO result = FilesystemClient.DefaultInstance.CreateBaselines(emr, new SubProgressMonitor(monitor, 7));
                               return result;
                           }
                           finally
                           {
                               monitor.Worked(1);
                               monitor.Done();
                           }
                       }, componentWCs, CreateBaselineComplete);
            }
        }

        /// <summary>
        /// An error is reported first. A cancelled result goes to HandleOperationFailure, and this
        /// method stops when that returns false. Otherwise, including a cancelled result that
        /// HandleOperationFailure left unhandled, created baselines lead to a refresh of baseline
        /// information.
        /// </summary>
        private void CreateBaselineComplete(List<ComponentWorkingCopy> componentWCs, CreateBaselineResultDTO result, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                ExceptionHandler.Handle(parent, SCMUILibraryResources.NEW_BASELINE_FAILED_TITLE, SCMUILibraryResources.NEW_BASELINE_FAILED_MESSAGE, error);
            }
            else if (result.Cancelled && !HandleOperationFailure(result))
            {
                return;
            }
            else if (result.Baselines != null && result.Baselines.Length > 0)
            {
                foreach (BaselineDTO baselineDto in result.Baselines)
                {
                    // Each created baseline id is written to the trace at Info level.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Created new baseline " + baselineDto.Id);
                }

                // Parent item ids already refreshed, so that each workspace is refreshed only
                // once.
                List<String> compWCList = new List<string>();
                // update the baseline information
                foreach (ComponentWorkingCopy componentWC in componentWCs)
                {
                    // This is the component's parent item id, which is the same value sent as
                    // workspaceItemId in the request.
                    string compItemId = componentWC.Parent.ItemId;
                    string repUri = componentWC.Repository.ConnectionInfo.RepositoryURI;
                    bool compRootWasProcessed = false;
                    // Linear search of the ids seen so far. For example, with three components
                    // where two share parent A and one has parent B, UpdateBaselineInformation is
                    // called twice, once for A and once for B.
                    foreach (String compId in compWCList)
                    {
                        if (compId.Equals(compItemId))
                        {
                            compRootWasProcessed = true;
                            break;
                        }
                    }
                    if (!compRootWasProcessed)
                    {
                        compWCList.Add(compItemId);
                        com.ibm.team.filesystem.client.ComponentBaselineUpdater.UpdateBaselineInformation(repUri, compItemId);
                    }
                }

                //update the sync cache for the changes we took care of
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
        }

        /// <summary>
        /// Returns false once a failure has been reported or a retry started, true when nothing
        /// recognised needs handling.
        /// </summary>
        private bool HandleOperationFailure(CreateBaselineResultDTO resultDTO)
        {
            // A null result is treated as already handled, so no retry and no message follow.
            if (resultDTO == null)
            {
                return false;
            }
            // The branches are checked in order and only the first match is handled; out-of-sync
            // shares and conflicts cannot be overridden.
            if (resultDTO.OutOfSyncShares != null)
            {
                // The out-of-sync dilemma gets the shares and shows its own handling, and no retry
                // is started here.
                outOfSyncDilemma.Handle(parent, SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline, resultDTO.OutOfSyncShares);
                return false;
            }
            else if (resultDTO.ConfigurationsWithConflicts != null)
            {
                MessageDialog.Info(SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline, SCMUILibraryResources.NEW_BASELINE_WARNING_CONFLICT);
                return false;
            }
            else if (resultDTO.ConfigurationsWithConflictsInSubcomponents != null)
            {
                // Conflicts in subcomponents only inform the user; there is no option to continue.
                string title = SCMUILibraryResources.CreateBaselineDilemma_CannotCreateBaseline;
                string message;
                int count = resultDTO.ConfigurationsWithConflictsInSubcomponents.Length;
                // Only a count of exactly 1 selects the singular text; any other length, zero
                // included, gets the plural text.
                if (count == 1)
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponent;
                }
                else
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ConflictedConfigurationsInSubcomponents;
                }
                MessageDialog.Info(title, message);
                return false;
            }
            else if (resultDTO.InaccessibleConfigurationsInSubcomponents != null && !flagInaccessibleSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                string message;
                int count = resultDTO.InaccessibleConfigurationsInSubcomponents.Length;
                if (count == 1)
                {
                    ConfigurationDescriptorDTO configurationDescriptorDTO = resultDTO.InaccessibleConfigurationsInSubcomponents[0];
                    // A single entry is named by its component item id; with, say, 3 entries the
                    // message shows the count 3 instead.
                    message = String.Format(SCMUILibraryResources.CreateBaselineDilemma_InaccessibleComponentSpecific, configurationDescriptorDTO.ComponentItemId);
                }
                else
                {
                    message = String.Format(SCMUILibraryResources.CreateBaselineDilemma_InaccessibleComponents, count);
                }
                MessageBoxResult result = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                // The flag is set before the answer is checked, so choosing Cancel also suppresses
                // this question for later results.
                flagInaccessibleSubcomponents = true;
                if (result == MessageBoxResult.OK)
                {
                    // Setting the direction to continue makes the retry proceed past inaccessible
                    // subcomponents; OK starts a new run without prompting for the name again.
                    createBaselineDilemma.inaccessibleConfigurationsInSubcomponentsDirection = "continue";
                    // The retry uses the compWCs field, the selection from the last execution,
                    // rather than anything carried in the result.
                    CreateNewBaselines(compWCs, false);
                }
                return false;
            }
            else if (resultDTO.ConfigurationsWithUncheckedInChanges != null && !flagConfigurationsWithUnCheckedInChanges)
            {
                MessageBoxResult result = MessageDialog.OkCancel(parent, SCMUILibraryResources.ConfirmCheckInChanges, SCMUILibraryResources.NewBaselineWarningCheckIn, MessageBoxResult.Cancel);
                // As with the other prompts, the flag is set whether the user chooses OK or
                // Cancel.
                flagConfigurationsWithUnCheckedInChanges = true;
                if (result == MessageBoxResult.OK)
                {
                    // Choosing no for pending changes lets the retry baseline without checking in
                    // the changes.
                    pendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                    CreateNewBaselines(compWCs, false);
                }
                return false;
            }
            else if (resultDTO.ConfigurationsWithUncheckedInChangesInSubcomponents != null && !flagConfigurationsWithUncheckedInChangesInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                string message;
                int count = resultDTO.ConfigurationsWithUncheckedInChangesInSubcomponents.Length;
                if (count == 1)
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponent;
                }
                else
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_UncheckedInChangesInSubcomponents;
                }
                MessageBoxResult result = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                flagConfigurationsWithUncheckedInChangesInSubcomponents = true;
                if (result == MessageBoxResult.OK)
                {
                    // This answer is stored in the shared pending changes instruction, so it
                    // applies to the retry and to any later request from this handler.
                    pendingChangesDilemma.Instruction.pendingChangesInSubcomponentsInstruction = "no";
                    CreateNewBaselines(compWCs, false);
                }
                return false;
            }
            else if (resultDTO.ActiveChangeSetsInSubcomponents != null && !flagActiveChangeSetsInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                string message;
                int count = resultDTO.ActiveChangeSetsInSubcomponents.Length;
                if (count == 1)
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponent;
                }
                else
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_ActiveChangeSetsInSubcomponents;
                }
                MessageBoxResult result = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                flagActiveChangeSetsInSubcomponents = true;
                if (result == MessageBoxResult.OK)
                {
                    // This direction stays set on the shared handler object for later runs as
                    // well.
                    createBaselineDilemma.activeChangeSetsInSubcomponentsDirection = "continue";
                    CreateNewBaselines(compWCs, false);
                }
                return false;
            }
            else if (resultDTO.NotFoundConfigurationsInSubcomponents != null && !flagNotFoundConfigurationsInSubcomponents)
            {
                string title = SCMUILibraryResources.CreateBaselineDilemma_ConfirmBaselineCreation;
                string message;
                int count = resultDTO.NotFoundConfigurationsInSubcomponents.Length;
                if (count == 1)
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_SubcomponentNotInWorkspace;
                }
                else
                {
                    message = SCMUILibraryResources.CreateBaselineDilemma_SubcomponentsNotInWorkspace;
                }
                MessageBoxResult result = MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel);
                flagNotFoundConfigurationsInSubcomponents = true;
                if (result == MessageBoxResult.OK)
                {
                    // As with the other directions, this setting stays in place for later requests
                    // from this handler.
                    createBaselineDilemma.notFoundConfigurationsInSubcomponentsDirection = "continue";
                    CreateNewBaselines(compWCs, false);
                }
                return false;
            }
            // Returning true means no branch applied, either because nothing was reported or
            // because every reported case was already asked about; CreateBaselineComplete then
            // goes on to the baseline refresh branch.
            return true;
        }

    }
}
