/*
 * Deletes top-level shared folders from a sandbox inside a blocking, cancellable progress dialog,
 * then tells the user to deliver the deletion from pending changes. The work delegate packs the
 * sandbox and relative paths into deletion parameters and gives the deletion utility the full
 * progress budget. The completion delegate does nothing on cancel, sends any exception to the
 * error handler, and otherwise shows an informational deliver message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.util;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui;
using System.Text;

namespace com.ibm.team.scm.workitem.util
{
    public class DeleteAndDeliverUtility
    {
        public static void DeleteAndDeliverTopLevelShares(string sandbox, IList<string> paths, IList<string> relativePaths)
        {
            RTCTrace.Msg(TraceLevel.Info, "DeleteAndDeliverTopLevelShares : Enter");
            // The same dialog is also set as the parent in the deletion parameters built below.
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.DeleteResources);

            new OperationRunner<object, object>(progressDialog)
            {
                IsBlocking = true,
                CanCancel = true
            }.Run(delegate(object obj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.DeleteResourcesInProgress, 100);
                    DeleteTopLevelFolderUtility.DeleteParameters param = new DeleteTopLevelFolderUtility.DeleteParameters
                    {
                        _parent = progressDialog,
                        _topLevelFolders = new List<string>(),
                        _sandbox = sandbox
                    };
                    // Each relative path becomes one top-level folder to delete. The list is
                    // created empty just above, so it holds only these entries.
                    param._topLevelFolders.AddRange(relativePaths);
                    // The sub-monitor claims all 100 units that BeginWork reserved, so the
                    // deletion drives the whole progress bar.
                    DeleteTopLevelFolderUtility.DeleteTopLevelFolderFromSandbox(param, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            }, null,
            delegate(object obj1, object obj2, bool isCancelled, Exception exp)
            {
                if (isCancelled)
                {
                    return;
                }
                if (exp != null)
                {
                    ExceptionHandler.HandleException(ScmWorkItemLibraryResources.DeleteResources, ScmWorkItemLibraryResources.DeleteResourcesError, exp);
                }
                else
                {
                    StringBuilder message = new StringBuilder();
                    message.Append(ScmWorkItemLibraryResources.DeliverUsePC);
                    // The navigation hint goes on its own line, and only when the client
                    // environment reports that users need help finding pending changes.
                    if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
                    {
                        message.AppendLine();
                        message.Append(FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION);
                    }
                    MessageDialog.Info(ScmUILibraryCommonMessages.DELIVER_TITLE, message.ToString());
                }
            });
        }
    }
}
