/*
 * Opens, associates or removes change requests for a selection of files in a sandbox. Each public
 * entry point hands FilesystemUtil.DoLoginOperation a ThreadStart that continues in the matching
 * PostLogin method. That method runs DoGetChangeSetWrappers in a blocking, cancellable
 * OperationRunner behind a ProgressMonitorDialog, which turns the files' outgoing change sets into
 * ChangeSetWrapper objects. The completion callback then passes those wrappers to a command
 * handler bound to the dialog's Dispatcher. The three flows share no state: each builds its own
 * dialog and runner, and a cancel, an error or an empty result stops before any handler is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// A utility with helper methods for working with Change Requests.
    /// </summary>
    public class ChangeRequestUtility
    {
        /// <summary>
        /// Opens a change request on the selected file.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="sharedir">The absolute path of the shareable.</param>
        /// <param name="files">A list of files in the selection.</param>
        public static void OpenCR(string sandbox,
                                  string sharedir,
                                  IList<string> files)
        {
            // The work is not done here. The anonymous ThreadStart captures sandbox, sharedir and
            // files and is given to DoLoginOperation together with the OpenCR resource string and
            // the trailing true flag.
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.OpenCR, new ThreadStart(delegate()
                {
                    OpenCRPostLogin(sandbox, sharedir, files);
                }), true);
        }

        /// <summary>
        /// Runs from the ThreadStart given to the login step. It builds a new ProgressMonitorDialog
        /// on each call, and that same dialog supplies both the Dispatcher for the handler and the
        /// argument to ExecuteCommandExplicitly, so the handler is tied to the dialog created here.
        /// </summary>
        private static void OpenCRPostLogin(string sandbox,
                                            string sharedir,
                                            IList<string> files)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.OpenCR);
            OperationRunner<Object, ChangeSetWrapper[]> runner = new OperationRunner<Object, ChangeSetWrapper[]>(monitorDialog);
            // IsBlocking and CanCancel are set before Run. Because of CanCancel, the completion
            // callback can arrive with isCancelled true, so that flag is checked first.
            runner.IsBlocking = true;
            runner.CanCancel = true;
            // The work delegate ignores its input, since null is passed as Run's second argument,
            // and returns the wrappers. The completion delegate receives those wrappers, the
            // cancel flag and any exception thrown by the work.
            runner.Run(delegate(Object nullObj, IProgressMonitor monitor)
                {
                    return DoGetChangeSetWrappers(sandbox, files, monitor);
                },
                null,
                delegate(Object nullObj, ChangeSetWrapper[] csWrappers, bool isCancelled, Exception e)
                {
                    // Cancellation is tested before the exception, so a cancelled run ends
                    // silently even if an exception came with it.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        // The error is reported under the OpenCR title and error text. The return
                        // keeps the handler from being built on a missing result.
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.OpenCR,
                            ScmWorkItemLibraryResources.OpenCRError, e);
                        return;
                    }

                    // sanity check
                    if (csWrappers.Length == 0)
                    {
                        // The selection has no outgoing change sets, so nothing is opened and the
                        // user gets no message.
                        return;
                    }

                    // The handler gets the dialog's Dispatcher, all wrappers and the
                    // open-change-request command from the current pending-changes commands
                    // provider. ExecuteCommandExplicitly then runs that command with the dialog as
                    // its parameter.
                    OpenChangeRequestHandler openChangeRequestHandler = new OpenChangeRequestHandler(
                        monitorDialog.Dispatcher, 
                        csWrappers, 
                        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand);

                    openChangeRequestHandler.ExecuteCommandExplicitly(monitorDialog);
                });
        }

        /// <summary>
        /// Associate a change request.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="sharedir">The absolute path of the shareable.</param>
        /// <param name="files">A list of files in the selection.</param>
        public static void AssociateCR(string sandbox,
                                       string sharedir,
                                       IList<string> files)
        {
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.AssociateCR,
                                      new ThreadStart(delegate()
                                          {
                                              AssociateCRPostLogin(sandbox, sharedir,
                                                                   files
                                                  );
                                          }), true);
        }

        /// <summary>
        /// Follows the same sequence as OpenCRPostLogin and differs only in its resource strings
        /// and in building an AssociateChangeRequestHandler. The error branch uses else instead of
        /// an early return, with the same effect.
        /// </summary>
        private static void AssociateCRPostLogin(string sandbox,
                                                 string sharedir,
                                                 IList<string> files)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.AssociateCR);
            OperationRunner<Object, ChangeSetWrapper[]> runner = new OperationRunner<Object, ChangeSetWrapper[]>(monitorDialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(delegate(Object nullObj, IProgressMonitor monitor)
                {
                    return DoGetChangeSetWrappers(sandbox, files, monitor);
                },
                null,
                delegate(Object nullObj, ChangeSetWrapper[] csWrappers, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.AssociateCR,
                            ScmWorkItemLibraryResources.AssociateCRError, e);
                    }
                    else
                    {
                        // sanity check
                        if (csWrappers.Length == 0)
                        {
                            // An empty result means no handler is built and no message is shown.
                            return;
                        }

                        // Bound to the provider's associate command rather than the open command.
                        AssociateChangeRequestHandler associateChangeRequestHandler = new AssociateChangeRequestHandler(
                            monitorDialog.Dispatcher, 
                            csWrappers, 
                            FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.
                            AssociateChangeRequestCommand);

                        associateChangeRequestHandler.ExecuteCommandExplicitly(monitorDialog);
                    }
                });
        }

        /// <summary>
        /// Remove a change request from the selected file.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="sharedir">The absolute path of the shareable.</param>
        /// <param name="files">A list of files in the selection.</param>
        public static void RemoveCR(string sandbox,
                                    string sharedir,
                                    IList<string> files)
        {
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.RemoveCR,
                                      new ThreadStart(delegate()
                                          {
                                              RemoveCRPostLogin(sandbox, sharedir, files);
                                          }), true);
        }

        /// <summary>
        /// Mirrors the other two post-login flows, using the RemoveCR strings and a
        /// RemoveChangeRequestHandler bound to the provider's remove command.
        /// </summary>
        private static void RemoveCRPostLogin(string sandbox,
                                              string sharedir,
                                              IList<string> files)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.RemoveCR);
            OperationRunner<Object, ChangeSetWrapper[]> runner = new OperationRunner<Object, ChangeSetWrapper[]>(monitorDialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(delegate(Object nullObj, IProgressMonitor monitor)
                {
                    return DoGetChangeSetWrappers(sandbox, files, monitor);
                },
                null,
                delegate(Object nullObj, ChangeSetWrapper[] csWrappers, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveCR,
                            ScmWorkItemLibraryResources.RemoveCRError, e);
                    }
                    else
                    {
                        // sanity check
                        if (csWrappers.Length == 0)
                        {
                            // An empty result again ends the flow silently.
                            return;
                        }

                        RemoveChangeRequestHandler removeChangeRequestHandler = new RemoveChangeRequestHandler(
                            monitorDialog.Dispatcher, 
                            csWrappers, 
                            FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.
                            RemoveChangeRequestCommand);

                        removeChangeRequestHandler.ExecuteCommandExplicitly(monitorDialog);
                    }
                });
        }

        /// <summary>
        /// Create an array of ChangeSetWrappers with change set and work item information
        /// for the selected files.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="files">A list of files in the selection.</param>
        /// <param name="monitor">A progress Monitor</param>
        public static ChangeSetWrapper[] DoGetChangeSetWrappers(string sandbox,
                                                                IList<string> files,
                                                                IProgressMonitor monitor)
        {
            // The try/finally makes monitor.Done run on both a normal return and an exception.
            // Done is called on the monitor returned by BeginWork, because the parameter is
            // reassigned.
            try
            {
                // BeginWork declares 5 units under the GetChangeSetInfo task. The outgoing-info
                // query is then given a SubProgressMonitor of 80, and each change set reports 2
                // more; for example, three change sets add 3×2 = 6 after the query's 80.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.GetChangeSetInfo, 5);

                // Yields one entry per outgoing change set for the given files in the sandbox. The
                // loop keeps that order, so wrapper i comes from entry i.
                OutgoingFileSyncInformation[] outgoingChangeSetInfo = 
                    FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80), files, sandbox);

                List<ChangeSetWrapper> changeSetList = new List<ChangeSetWrapper>();
                foreach (OutgoingFileSyncInformation changeSet in outgoingChangeSetInfo)
                {
                    // A new list is made for each change set. It stays empty when the DTO's
                    // WorkItems is null or has length 0, so every wrapper receives a non-null
                    // list.
                    List<WorkItemDataInChangeset> workItemsIncluded = new List<WorkItemDataInChangeset>();

                    if (null != changeSet.changeSetSyncDTO.WorkItems && 0 < changeSet.changeSetSyncDTO.WorkItems.Length)
                    {
                        foreach (com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO workItem in
                            changeSet.changeSetSyncDTO.WorkItems)
                        {
                            // Only three fields are copied from each WorkItemSyncDTO: Label
                            // becomes Summary, plus Id and WorkItemItemId.
                            WorkItemDataInChangeset data = new WorkItemDataInChangeset();
                            data.Summary = workItem.Label;
                            data.Id = workItem.Id;
                            data.WorkItemItemId = workItem.WorkItemItemId;

                            workItemsIncluded.Add(data);
                        }
                    }

                    // The fields come from the workspace, component and change-set sync DTOs of
                    // the same entry. The tenth argument is passed as null, and the context is
                    // fixed to CHANGE_REQUEST.
                    ChangeSetWrapper wrapper = new ChangeSetWrapper(
                        changeSet.sourceRepositoryURI,
                        changeSet.wkspSyncDTO.WorkspaceItemId,
                        changeSet.compSyncDTO.ComponentItemId,
                        changeSet.compSyncDTO.ComponentName,
                        changeSet.changesetId,
                        changeSet.changeSetComment,
                        changeSet.changeSetSyncDTO.AuthorContributorItemId,
                        changeSet.changeSetSyncDTO.AuthorContributorName,
                        changeSet.changeSetSyncDTO.LastChangeFormattedDate,
                        null,
                        WrapperContext.CHANGE_REQUEST,
                        workItemsIncluded
                        );
                    changeSetList.Add(wrapper);

                    monitor.Worked(2);
                }

                // An empty query result yields an empty array, which the post-login callbacks
                // treat as nothing to do.
                return changeSetList.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
