/*
 * Delivers selected files after a login step. It looks up the outgoing change sets that contain
 * the files, optionally asks for work items to associate, and passes everything to
 * CheckInDeliverUtility for commenting, association and delivery. DeliverWithProgress copies the
 * file list to an array and defers the rest to a login operation. The post-login method runs the
 * lookup under a progress dialog and decides in the completion delegate, where an error, an empty
 * result or a cancelled work-item picker ends the flow.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.common.query;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.util
    {
    public static class DeliverAndAssociateWorkItem
        {
        public static void DeliverWithProgress(String sandbox,
            IList<String> files,
            String checkInComment,
            DeliverScmPreferences deliverScmOptions,
            DeliverWorkItemPreferences deliverWorkItemOptions)
            {
            // A null or empty sandbox, or a null file list, returns with no message. An empty list
            // still goes on to the login.
            if(String.IsNullOrEmpty(sandbox) || files == null)
                {
                return;
                }

            // Convert to list to array
            String[] filesArray = new String[files.Count];
            for(int i = 0; i < files.Count; i++)
                {
                filesArray[i] = files[i];
                }

            // The post-login step is wrapped in a ThreadStart that captures the array copy.
            // DoLoginOperation decides whether and when it runs.
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.Deliver, new ThreadStart(() => DeliverWithProgressPostLogin(sandbox, filesArray, checkInComment, deliverScmOptions, deliverWorkItemOptions)), true);
            }

        private static void DeliverWithProgressPostLogin(String sandbox, 
            String[] files, 
            String checkinComment, 
            DeliverScmPreferences deliverOptions,
            DeliverWorkItemPreferences deliverWorkItemOptions)
            {
            RTCTrace.Msg(TraceLevel.Info, "DeliverWithProgress : Enter");
            OperationRunner<Object, OutgoingFileSyncInformation[]> checkInOperation;

            // Unlike the deliver-all path, this runner does not set IsBlocking or CanCancel, and
            // its dialog has no parent window.
            checkInOperation = new OperationRunner<System.Object, OutgoingFileSyncInformation[]>(new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Deliver));

            checkInOperation.Run(
                delegate(Object inparm, IProgressMonitor monitor)
                {
                    try
                        {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.DeliverInProgress, 10);

                        // Query the changeset for the files
                        return FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 100), files, sandbox);
                        }
                    finally
                        {
                        monitor.Done();
                        }
                }, null,
                    delegate(Object inparm, OutgoingFileSyncInformation[] outgoingChangeSetInfo, bool isCancelled, Exception e)
                    {
                        // A cancel ends silently; an error is reported and ends the flow.
                        if (!isCancelled)
                        {
                            if (e != null)
                            {
                                ExceptionHandler.Handle(ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.DeliverError, e);
                                return;
                            }
                            // A null or empty lookup result means none of the files has an
                            // outgoing change, so the user is told and nothing is delivered.
                            if (outgoingChangeSetInfo == null || outgoingChangeSetInfo.Length == 0)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "DeliverAndAssociateWorkItem : Outgoing changeset information is empty");
                                MessageDialog.Info(ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.DeliverNoOutgoing);
                                return;
                            }

                            WorkItemSummary[] newWorkItemsToAssociate = null;
                            // Work items are asked for only in the Visual Studio client in GUI
                            // mode, and only when ScmWorkItemUtil says a change set needs them. In
                            // every other case newWorkItemsToAssociate stays null.
                            if(ClientEnvironment.ClientContext == ClientContext.VisualStudio)
                                {
                                if(ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.GUI))
                                    {
                                    if(ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingChangeSetInfo))
                                        {
                                        bool operationCancelled;
                                        // A null parent is passed, matching the parentless
                                        // progress dialog. A cancelled picker stops the deliver.
                                        newWorkItemsToAssociate = ScmWorkItemUtil.GetNewWorkItemsForAssociation(null, outgoingChangeSetInfo, deliverWorkItemOptions, out operationCancelled);
                                        if(operationCancelled)
                                            {
                                            return;
                                            }
                                        }
                                    }
                                }

                            // Now go Associate Work Item and Deliver
                            CheckInDeliverUtility.AddCommentWIAndDeliverWithProgress(sandbox, files, checkinComment, newWorkItemsToAssociate,
                                outgoingChangeSetInfo, deliverOptions);
                        }
                    });
            }

      }
   }
