/*
 * Moves files or folders within a sandbox once the user is logged in, warning first when history
 * may be lost. MoveFilesOrFolders runs a login operation whose continuation asks for a destination
 * folder and then checks whether the move crosses components. That check is a blocking
 * OperationRunner job that fetches resource properties for the destination and the sources. It
 * hands its verdict back through local variables captured by the job's delegates. Depending on the
 * verdict, an OK/Cancel warning may be shown. If the user goes ahead, an optional refresh notice
 * appears, then MoveFilesUtility performs the move.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.util
{
    class MoveInSolutionHelper
    {
        /// <summary>
        /// Key under which DoNotAskAgainCheckbox keeps the user's choice to hide the solution
        /// refresh notice.
        /// </summary>
        private const string REFRESH_PROJECT_STORE_NAME = "ManuallyRefreshProjectsAfterMove";

        /// <summary>
        /// The move itself runs only inside the ThreadStart continuation given to the login
        /// operation.
        /// </summary>
        public void MoveFilesOrFolders(string sandbox, IList<String> oldFileOrFolderFullNames)
        {
            FilesystemUtil.DoLoginOperation(sandbox, oldFileOrFolderFullNames,
                                             ScmUIResources.MOVE_FILE_OR_FOLDER_ACTION_NAME, new ThreadStart(() =>
                {
                    MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames);
                }), true);
        }


        private void MoveFilesOrFoldersPostLogin(String sandbox, IList<String> oldFileOrFolderFullNames){
            String destinationFolder = MoveFilesUtility.GetDestinationFolder(sandbox, oldFileOrFolderFullNames);
            // A null or empty destination ends the flow with no warning, notice or move.
            if (string.IsNullOrEmpty(destinationFolder))
            {
                return;
            }

	    bool failedToDetermine;
            bool isAcrossComponents = IsMoveAcrossComponents(sandbox, oldFileOrFolderFullNames, destinationFolder, out failedToDetermine);

            // Starts as true, so a move known to stay in one component goes ahead without any
            // prompt.
            bool proceedWithUncheckingOutAndMove = true;

            // A failed check takes precedence: when the components could not be determined, the
            // generic warning is shown and the cross-component result is not consulted.
            if (failedToDetermine)
            {
                proceedWithUncheckingOutAndMove = ShowGenericWarningForLossOfHistory();
            }
            else if (isAcrossComponents)
            {
                proceedWithUncheckingOutAndMove = ShowWarningForLossOfHistory();
            }

            if (proceedWithUncheckingOutAndMove)
            {
                // The refresh notice comes before the move and only after the user has accepted
                // any history warning.
                InformUserForSolutionRefresh();

		//Do the actual move
                MoveFilesUtility.MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames,
                                                destinationFolder);
            }
        }

        /// <summary>
        /// Returns true when a shared source lies in a different component than the destination.
        /// failedToDetermine is set on cancellation or error, on a destination without a component
        /// id, and on an unshared source. A false return with failedToDetermine set does not mean
        /// the move stays in one component.
        /// </summary>
        private bool IsMoveAcrossComponents(string sandbox, IList<String> oldFileOrFolderFullNames,
                                            string destinationFolder, out bool failedToDetermine)
        {
            failedToDetermine = false;

            // These locals are written by the work delegate and read by the completion delegate.
            ResourcePropertiesDTO destinationResourceProperty = null;
            ResourcePropertiesDTO[] movedFilesResourceProperties = null;

            bool foundCrossComponentMove = false;
            bool cantDecide = false;

            VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.MoveFileOrFolderTitle);
            // The code after Run reads values set inside the delegates, so it relies on this run
            // blocking until they have finished.
            new OperationRunner<Object, Object>(viewer) { IsBlocking = true }.Run(delegate(Object nullObj, IProgressMonitor monitor)
            {
                // Ten units in total: three go to the destination lookup and six to the source
                // lookups.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);

                try{
                    FilesystemClient fileClient = FilesystemClient.DefaultInstance;

                    destinationResourceProperty = fileClient.GetResourcePropertiesFromOSPath(destinationFolder, new SubProgressMonitor(monitor, 3));
                    movedFilesResourceProperties = fileClient.GetResourcePropertiesFromOSPaths(oldFileOrFolderFullNames.ToArray(), new SubProgressMonitor(monitor, 6));

                    return null;
                }finally{
                    // Called in finally so the monitor is closed even if a property lookup throws.
                    monitor.Done();
                }
            }, null, delegate(Object nullObj, Object result, bool isCancelled, Exception error) {
                // On cancellation or error, foundCrossComponentMove stays false and only
                // cantDecide reports the outcome.
                if(isCancelled || error != null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to determine if resource move from solution explorer is across components::\n Operation Cancelled: " + isCancelled + "\nError: " + error);
                    cantDecide = true;
                    return;
                }
                String destinationCompItemID = null;
                if (destinationResourceProperty != null && destinationResourceProperty.Shared && destinationResourceProperty.Share != null)
                {
                    destinationCompItemID = destinationResourceProperty.Share.ComponentItemId;
                }
                // A destination that is unshared or has no component id makes the result
                // undecidable, and the sources are not examined.
                cantDecide = (destinationCompItemID == null);

                if (!cantDecide && movedFilesResourceProperties != null)
                {
                    foreach (ResourcePropertiesDTO resource in movedFilesResourceProperties)
                    {
                        // The first deciding source ends the loop. With destination component A
                        // and sources A, B, the B source marks a cross-component move. With
                        // sources A followed by an unshared item, the result becomes undecidable.
                        // A shared source whose component id is null counts as cross-component.
                        if (resource.Shared && resource.Share != null)
                        {
                            String sourceCompItemId = resource.Share.ComponentItemId;
                            if (sourceCompItemId == null || !sourceCompItemId.Equals(destinationCompItemID))
                            {
                                foundCrossComponentMove = true;
                                break;
                            }
                        }
                        else
                        {
                            cantDecide = true;
                            break;
                        }
                    } // foreach
                }
            }); // new OpRunner

            failedToDetermine = cantDecide;
            return foundCrossComponentMove;
         }


        private bool ShowGenericWarningForLossOfHistory()
        {
            return ShowOkCancelMessage(ScmUIResources.GenericHistoryWillBeLostMessage);
        }

	    private bool ShowWarningForLossOfHistory() {
            return ShowOkCancelMessage(ScmUIResources.HistoryWillBeLostMessage);
	    }

        private bool ShowOkCancelMessage(string message)
        {
            // OK is the default button, and any result other than OK, such as closing the dialog,
            // counts as declining the move.
            MessageBoxResult result = MessageDialog.OkCancel(null /* owner */, ScmUIResources.MoveFileOrFolderTitle, message,
                                                             System.Drawing.SystemIcons.Warning, MessageBoxResult.OK /* default */);
            return result == MessageBoxResult.OK;
        }

        private void InformUserForSolutionRefresh()
        {
            //Shows dialog to user informing that the solution may need to be manually refreshed. Clicking ok reloads projects in solution (if needed), but only if the user has autoload turned off
            DoNotAskAgainCheckbox checkbox = new DoNotAskAgainCheckbox(REFRESH_PROJECT_STORE_NAME, ScmUIResources.DONT_SHOW_AGAIN);
            // Once the user has ticked the checkbox, the notice is skipped on later moves.
            if (checkbox.DoNotShowAgain())
            {
                return;
            }

            string message = ScmUIResources.SolutionRefreshNeededMessage;
            BasicMessageDialog warningDlg = new BasicMessageDialog(null /* owner */, ScmUIResources.MoveFileOrFolderTitle, message,
                     System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK /* default */);

            // The checkbox bound to REFRESH_PROJECT_STORE_NAME becomes the dialog's content, so
            // the user can opt out from within this notice.
            warningDlg.SetDialogContent(checkbox.CreateDialogContent());
            // The dialog is modal and its result is ignored, so the move starts only after the
            // user closes it, whichever way it is closed.
            WPFUtil.ShowModalDialog(warningDlg);
        }
    }
}
