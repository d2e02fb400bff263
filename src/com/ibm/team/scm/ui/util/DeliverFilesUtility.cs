/*
 * Delivers a set of sandbox files in two phases under a progress dialog. PreDeliverChanges runs in
 * the operation runner: it resolves the files to versionable ids, fetches the outgoing change sets
 * that hold them, reads resource properties, and compares the change set ids with the input ids.
 * DeliverWithDilemmas receives that data on completion and stops on cancel, error, empty input or
 * no flow target. Otherwise it lets the caller's picker replace the change sets and hands the
 * rest, with the dilemma handlers copied into DeliverParameters, to FilesystemUtil.DeliverFiles.
 * DoLoginBeforeDeliver is a separate path that checks the share's repository login before calling
 * a post-login delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.util {
    public class DeliverFilesUtility {
        /// <summary>
        /// Copies each dilemma handler and the options into one DeliverParameters, so the runner
        /// can give both phases a single input.
        /// </summary>
        public static void Deliver(string sandbox, string sharedir, string[] versionables, DeliverDilemmas dilemmas, DeliverScmPreferences options) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            DeliverParameters deliverParms = new DeliverParameters();
            deliverParms.sandbox = sandbox;
            deliverParms.versionables = versionables;
            deliverParms.deliverDilemmaHandler = dilemmas.deliverDilemmaHandler;
            deliverParms.pendingChangesDilemmaHandler = dilemmas.pendingChangesDilemmaHandler;
            deliverParms.outOfSyncInstructions = dilemmas.outOfSyncInstructions;
            deliverParms.sandboxUpdateDilemmaHandler = dilemmas.sandboxUpdateDilemmaHandler;
            deliverParms.deliveryRequiresHistoryReorderingDilemmaHandler = dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler;
            deliverParms.options = options;
            
            OperationRunner<DeliverParameters, DeliverData> promtForChangeSetData = new OperationRunner<DeliverParameters, DeliverData>(dialog);
            // The runner calls PreDeliverChanges with deliverParms and a monitor. It then calls
            // DeliverWithDilemmas with the same parameters, the returned DeliverData, the cancel
            // flag and any exception thrown.
            promtForChangeSetData.Run(PreDeliverChanges,
                                      deliverParms,
                                      DeliverWithDilemmas);
        }

        /// <summary>
        /// Same as the full overload, but with the handlers from GetDefaultDeliverDilemmas.
        /// </summary>
        public static void Deliver(string sandbox, string sharedir, string [] versionables, DeliverScmPreferences options) {
            Deliver(sandbox, sharedir, versionables, DeliverDilemmas.GetDefaultDeliverDilemmas(), options);
        }

        /// <summary>
        /// Builds a DeliverParameters without dilemma handlers, since only sandbox, versionables
        /// and options are read while gathering.
        /// </summary>
        public static DeliverData PreDeliverChanges(string sandbox, string[] versionables, DeliverScmPreferences options, IProgressMonitor monitor) {
            return PreDeliverChanges(new DeliverParameters { sandbox = sandbox, versionables = versionables, options = options }, monitor);
        }

        /// <summary>
        /// Returns null when there are no versionables; a failure while gathering is traced and
        /// thrown on, so the caller gets it as the error.
        /// </summary>
        public static DeliverData PreDeliverChanges(DeliverParameters parms, IProgressMonitor monitor) {
            // A null or empty file list skips all server calls and yields null, which
            // DeliverWithDilemmas treats as nothing to deliver.
            if (parms.versionables != null && parms.versionables.Length != 0) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);
                    // Versionable ids are resolved first because both the change set lookup and
                    // the subset check below work on ids, not paths.
                    string[] versionableIds = FilesystemUtil.GetVersionableIds(parms.sandbox, parms.versionables, new SubProgressMonitor(monitor, 20));
                    OutgoingFileSyncInformation[] changeSetDataArray = null;
                    SyncCache.Instance.GetChangesetDataForOutgoingFiles(versionableIds, out changeSetDataArray, new SubProgressMonitor(monitor, 20));
                    DeliverData data = new DeliverData();
                    data.resourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(parms.sandbox, parms.versionables, new SubProgressMonitor(monitor, 20));
                    data.outgoingChangeSetInformation = changeSetDataArray;
                    // Set from DoChangeSetsHaveMoreVersionableIds, which compares the input ids
                    // against every id in the returned change sets.
                    data.AffectsMoreThanInput = DoChangeSetsHaveMoreVersionableIds(new SubProgressMonitor(monitor, 20), changeSetDataArray, versionableIds);

                    monitor.Worked(30);
                    return data;
                }
                catch (Exception exception) {
                    RTCTrace.Exception(exception);
                    // A bare throw keeps the original stack trace, and the finally block still
                    // ends the monitor before the exception leaves.
                    throw;
                }
                finally {
                    monitor.Done();
                }
            }
            return null;
        }

        /// <summary>
        /// As the completion callback, it receives the input parameters and whatever
        /// PreDeliverChanges returned or threw.
        /// </summary>
        private static void DeliverWithDilemmas(DeliverParameters parms, DeliverData deliverData, bool isCancelled, Exception error) {
            if (isCancelled) {
                return;
            }

            // Errors from the gathering phase are reported under the resource-properties message,
            // and nothing is delivered.
            if (error != null) {
                ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                return;
            }

            if (deliverData == null) {
                return;
            }

            // A delivery needs at least one change set whose target workspace is set and differs
            // from its source. For example, source A with target A does not count, and neither
            // does an empty target.
            bool hasFlowTarget = false;
            foreach (var changeSetData in deliverData.outgoingChangeSetInformation) {
                if (!String.IsNullOrEmpty(changeSetData.targetWorkspaceId) && !changeSetData.sourceWorkspaceId.Equals(changeSetData.targetWorkspaceId)) {
                    hasFlowTarget = true;
                    break;
                }
            }

            if(!hasFlowTarget) {
                MessageDialog.Info(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.DELIVER_NOFLOWTARGET);
                return;
            }

            // The optional picker sees the full DeliverData and returns the change sets to
            // deliver. A null return aborts; otherwise its array replaces the gathered one.
            ChangeSetsPicker callback = parms.options.PickChangeSetsCallback;
            if (callback != null) {
                OutgoingFileSyncInformation[] result = callback(deliverData);
                if (result == null) {
                    return;
                }
                deliverData.outgoingChangeSetInformation = result;
            }

            // Only the change set array, not the original file list, goes to the deliver call.
            FilesystemUtil.DeliverFiles(
                parms.sandbox,
                parms.deliverDilemmaHandler,
                parms.pendingChangesDilemmaHandler,
                parms.outOfSyncInstructions,
                parms.sandboxUpdateDilemmaHandler,
                parms.deliveryRequiresHistoryReorderingDilemmaHandler,
                deliverData.outgoingChangeSetInformation
            );

        }

        /// <summary>
        /// Flattens every versionable id of every change set into one list and copies the input ids
        /// into another. It returns FilesystemUtil.IsProperSubSetOf with the input list first and
        /// the change set list second.
        /// </summary>
        private static bool DoChangeSetsHaveMoreVersionableIds(IProgressMonitor monitor, OutgoingFileSyncInformation[] changeSetDataArray, string[] versionableIdsArray) {
            try {
                List<string> changeSetVersionableIds = new List<string>();
                foreach (OutgoingFileSyncInformation changeSetData in changeSetDataArray) {
                    changeSetVersionableIds.AddRange(changeSetData.versionableIds);
                }

                monitor.Worked(30);

                List<string> inputVersionableIds = new List<string>();
                foreach (string versionableId in versionableIdsArray) {
                    inputVersionableIds.Add(versionableId);
                }

                monitor.Worked(30);

                if (FilesystemUtil.IsProperSubSetOf(inputVersionableIds, changeSetVersionableIds))
                    return true;
                else
                    return false;

            }
            finally {
                // Ends the sub-monitor whether or not the comparison completes.
                monitor.Done();
            }
        }

        /// <summary>
        /// Reads the resource properties of sharedir in a progress dialog. When it is shared,
        /// validates the connection to its repository and calls PostLogin with no arguments only if
        /// that repository reports as logged in.
        /// </summary>
        public static void DoLoginBeforeDeliver(string sandbox, string sharedir, Delegate PostLogin) {
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(pmd);
            runner.Run(FilesystemUtil.DoGetResourceProperties,
                       new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                       delegate (FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error) {
                if (isCancelled) {
                    return;
                }

                if (error != null) {
                    ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_TITLE, SCMUILibraryResources.DELIVER_FAILED, error);
                    return;
                }
                // An unshared resource or a failed login ends here without a message, and
                // PostLogin is not called.
                if (properties.Shared) {
                    String repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                    // Uses the dispatcher of the thread running this callback for the connection
                    // check.
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, repoUrl);
                    if (CommonLoginUtils.IsRepoLoggedIn(repository)) {
                        PostLogin.DynamicInvoke(null);
                    }
                }
            });
        }
    }
}
