/*
 * Delivers outgoing changes for a set of versionable paths in a sandbox. The constructor copies
 * the paths and passes no sync lists to the base class, so this override of DoDeliver is what
 * gathers the data. It runs a blocking, cancellable progress dialog that asks DeliverFilesUtility
 * to compute the outgoing change sets for those paths. The completion callback then either shows a
 * warning prompt or a change-set picker, depending on the client context and mode. It checks that
 * every change set has a usable flow target, turns the change sets into artifacts, and hands them
 * to the inherited RunDeliver.
 */
namespace com.ibm.team.scm.workitem.handlers
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.filesystem.ui.usercontrols;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.scm.workitem.resources;

    /// <summary>
    /// Class represents a Change Deliver handler for Versionables extension points.
    /// </summary>
    public sealed class DeliverVersionablesHandler : GenericDeliverHandler
    {
        /// <summary>
        /// Paths of versionables to deliver changes for. If null or empty, all changes are delivered.
        /// </summary>
        private readonly List<string> _versionables = new List<string>();

        /// <summary>
        /// Constructor for <see cref="DeliverVersionablesHandler"/>.
        /// </summary>
        /// <param name="parent"><see cref="DependencyObject"/> for the UI invoking the deliver.</param>
        /// <param name="sandbox">Sandbox in which the files are stored.</param>
        /// <param name="versionables">List of versionable paths to deliver changes for.</param>
        /// <param name="options">User preferences from the UI for the Deliver operation.</param>
        public DeliverVersionablesHandler(DependencyObject parent, string sandbox, IEnumerable<String> versionables, DeliverScmPreferences options)
            : base(parent, sandbox, null, null, null, null, options)
        {
            // The paths are copied entry by entry, so later changes to the caller's sequence do
            // not reach the deliver.
            _versionables = new List<string>();
            // A null sequence leaves the list empty, and DoDeliver then passes an empty array to
            // PreDeliverChanges.
            if (versionables == null)
            {
                return;
            }

            foreach (String str in versionables)
            {
                _versionables.Add(str);
            }
        }

        /// <summary>
        /// Performs the deliver operation.
        /// </summary>
        protected override void DoDeliver()
        {
            // Ensure runner runs in the UI so progress bar is displayed as concurrent
            OperationRunner<object, DeliverData> runner = new OperationRunner<object, DeliverData>(new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.DELIVER_TITLE)) { IsBlocking = true, CanCancel = true };
            // The first delegate does the server work under the progress monitor, and its
            // DeliverData is handed to the completion delegate below.
            runner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                DeliverData deliverData = null;
                try
                {
                    // Of the 100 work units, 80 go to the sub-monitor given to PreDeliverChanges
                    // and the last 20 are marked after it returns, so a successful run ends at
                    // 100.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.DELIVER_FILES, 100);
                    deliverData = DeliverFilesUtility.PreDeliverChanges(Sandbox, _versionables.ToArray(), Options, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 80));
                    monitor.Worked(20);
                }
                finally
                {
                    // Done runs in the finally block, so the progress dialog finishes even when
                    // PreDeliverChanges throws.
                    monitor.Done();
                }

                return deliverData;
            },
            null,
            delegate(object nullObj1, DeliverData deliverData, bool isCancelled, Exception error)
            {
                // A cancelled run ends quietly, with no message and no deliver.
                if (isCancelled)
                {
                    return;
                }

                // A null result counts as a failure even when no exception was raised; in that
                // case error is null when passed to the handler.
                if (error != null || deliverData == null)
                {
                    ExceptionHandler.Handle(ScmUILibraryCommonMessages.DELIVER_TITLE, ScmUILibraryCommonMessages.ERROR_GETTING_CHANGESETINFO, error);
                    return;
                }

                // In the Visual Studio client in CLIENT_SCM mode no picker is shown, and every
                // computed change set is delivered once the optional warning is passed.
                if (ClientEnvironment.ClientContext == ClientContext.VisualStudio && ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
                {
                    if (deliverData.AffectsMoreThanInput && Options.WarnForExtraFiles)
                    {
                        // No is the default button, so accepting the default cancels the deliver.
                        if (MessageDialog.YesNo(ScmUILibraryCommonMessages.DELIVER_TITLE, ScmUILibraryCommonMessages.Deliver_More_Than_Selected_Warning, MessageBoxResult.No) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Everywhere else the user picks the change sets to deliver in a modal dialog.
                    DeliverChangeSetDialog csPicker = new DeliverChangeSetDialog(deliverData);
                    Boolean? res = csPicker.ShowModalDialogOverridableByChildren();
                    // Only an explicit true result counts as a choice; false or null becomes null
                    // and ends the deliver.
                    OutgoingFileSyncInformation[] changeSets = (res.HasValue && res == true) ? csPicker.PickedChangeSets : null;

                    //If user cancels return
                    if (changeSets == null)
                    {
                        return;
                    }

                    // The user's selection replaces the computed change sets before the
                    // flow-target check and the artifact conversion.
                    deliverData.outgoingChangeSetInformation = changeSets;
                }

                // This check runs on whichever change sets remain after the branch above, before
                // any artifact is built.
                if (!HasFlowTargetsForAllChangesets(deliverData.outgoingChangeSetInformation))
                {
                    HandleNoFlowTarget();
                    return;
                }

                List<ChangeSetArtifact> changeSetArtifactList = FileSyncInfoUtil.CreateChangeSetArtifacts(Sandbox, deliverData.outgoingChangeSetInformation);
                // Only change-set artifacts are delivered; the workspace, component and baseline
                // lists stay empty.
                RunDeliver(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changeSetArtifactList);
            });
        }

        /// <summary>
        /// Returns true if all the changesets involved in the operation has flowtarget configured.
        /// </summary>
        private bool HasFlowTargetsForAllChangesets(OutgoingFileSyncInformation[] outgoingFileSyncInfos)
        {
            foreach (OutgoingFileSyncInformation outFileSyncInfo in outgoingFileSyncInfos)
            {
                // Example: source "A" with target "A" fails, and an empty target fails. An empty
                // source with target "B" passes, because the source is compared only when it is
                // set. An empty array returns true.
                if (string.IsNullOrEmpty(outFileSyncInfo.targetWorkspaceId) ||
                    (!string.IsNullOrEmpty(outFileSyncInfo.sourceWorkspaceId) && outFileSyncInfo.sourceWorkspaceId.Equals(outFileSyncInfo.targetWorkspaceId)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
