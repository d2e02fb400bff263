/*
 * Links one or more change sets to one or more change requests, posting one link request for each
 * pair of change set and link. When the server reports that it could not add the back link, the
 * code tries to add it itself. If that throws, the user is asked through the UI dispatcher whether
 * to continue. The request is then posted again with force set unless the user cancels. Run
 * returns false without any call when the arguments fail validation.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client.operations
{
    public class AssociateChangeRequestOperation : com.ibm.team.foundation.core.operations.AbstractOperation
    {
        public struct Arguments
        {
            public string SourceRepo { get; set; }

            public string WorkspaceId { get; set; }

            public string[] ChangesetIDs { get; set; }

            public Dispatcher dispatcher { get; set; }

            public struct OslcData
            {
                public string OslcLink { get; set; }

                public string Label { get; set; }

                public string repoUrl { get; set; }
                public string repoId { get; set; }
            }

            public OslcData[] OslcLinks { get; set; }

            /// <summary>
            /// Indexed in step with ChangesetIDs: entry i gives the URI and comment of the i-th
            /// change set for the fallback back link.
            /// </summary>
            public string[] changesetUri { get; set; }
            public string[] changesetComment { get; set; }
        }

        private Arguments arguments;
        public AssociateChangeRequestOperation(Arguments arguments)
        {
            this.arguments = arguments;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AssociateChangeRequestProgress, 120);

                if (ValidArguments())
                {
                    IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
                    monitor.Worked(20);
                    // Divides 100 units evenly over all pairs using integer division; for example,
                    // 3 change sets and 2 links give 100 / 3 = 33, then 33 / 2 = 16 per pair. With
                    // more than 100 pairs the share is 0.
                    int subWorked = 100 / arguments.ChangesetIDs.Length / arguments.OslcLinks.Length;

                    int i = 0;
                    foreach (string changesetId in arguments.ChangesetIDs)
                    {
                        foreach (Arguments.OslcData oslcLink in arguments.OslcLinks)
                        {
                            var changeRequestParms = new ParmsPostAddChangeRequest()
                            {
                                workspaceId = arguments.WorkspaceId,
                                changeSetId = changesetId,
                                repositoryUrl = arguments.SourceRepo,
                                targetOslcResourceUri = oslcLink.OslcLink,
                                targetLabel = oslcLink.Label,
                                force = false,
                                targetRepoId = oslcLink.repoId,
                                targetRepositoryURI = oslcLink.repoUrl
                            };
                            var returnVal = client.postAddChangeRequest(changeRequestParms, new SubProgressMonitor(monitor, subWorked));
                            if (!returnVal.BackLinkAdded)
                            {
                                // Starts as OK, so a successful fallback back link also leads to
                                // the forced post below; only a cancelled dialog skips it.
                                MessageBoxResult result = MessageBoxResult.OK;
                                try
                                {
                                    ChangeRequestUtils.TryAddBackLink(arguments.SourceRepo, oslcLink.OslcLink, arguments.changesetUri[i], arguments.changesetComment[i]);
                                }
                                catch (Exception ex)
                                {
                                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "back link creation failed");
                                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex);
                                    // Dispatcher.Invoke runs the dialog on the dispatcher's thread
                                    // and waits for it, so result holds the user's choice before
                                    // the check below.
                                    arguments.dispatcher.Invoke((ThreadStart)delegate
                                    {
                                        result = MessageDialog.OkCancel(FilesystemClientResources.BackLinkCreationFailedTitle, FilesystemClientResources.BackLinkCreationFailedMessage, MessageBoxResult.Cancel);
                                    });
                                }
                                if (result == MessageBoxResult.OK)
                                {
                                    // The second post repeats the same parameters with force set
                                    // and reports no progress of its own; its return value is not
                                    // checked.
                                    changeRequestParms.force = true;
                                    client.postAddChangeRequest(changeRequestParms, new SubProgressMonitor(monitor, 0));
                                }

                            }
                            monitor.Worked(subWorked);
                        }
                        // Advanced once per change set, after all of its links, which keeps i
                        // aligned with the changesetUri and changesetComment entries.
                        i++;
                    }


                    return true;
                }
            }
            finally
            {
                monitor.Done();
            }
            return false;
        }

        /// <summary>
        /// Requires a non-empty source repository and non-empty ChangesetIDs and OslcLinks arrays,
        /// which also keeps the progress division in Run from dividing by zero.
        /// </summary>
        private bool ValidArguments()
        {
            return !(string.IsNullOrEmpty(arguments.SourceRepo)
                || arguments.ChangesetIDs == null || arguments.ChangesetIDs.Length == 0
                || arguments.OslcLinks == null || arguments.OslcLinks.Length == 0);
        }
    }
}
