/*
 * Opens a compare editor on two review entries selected together, using a background operation.
 * The handler keeps the repository URI and both entries. Each time the command runs, it builds a
 * new CompareWithEachOtherOperation from them and reports the outcome through the base class. The
 * one exception is an ExternalComparePreferencesException, which goes to the external-compare
 * failure handler. The operation checks that both entries refer to the same versionable item and
 * fetches a CFA string. It then opens the editor on the two entries' after-states, with each
 * entry's ItemEntryName as a path hint.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.handler
{
    /// <summary>
    /// The entries and URI are fixed when the handler is built, so every run of the command
    /// compares the same two entries.
    /// </summary>
    public class CompareWithOtherCommandHandler: OperationCommandHandler
    {
        private readonly ChangeSummaryReviewEntry reviewEntry1;
        private readonly ChangeSummaryReviewEntry reviewEntry2;
        private readonly string repositoryUri;

        public CompareWithOtherCommandHandler(DependencyObject parent,
                                              RoutedUICommand command,
                                              String repositoryUri,
                                              ChangeSummaryReviewEntry reviewEntry1,
                                              ChangeSummaryReviewEntry reviewEntry2)
            : base (parent, command)
		{
            this.reviewEntry1 = reviewEntry1;
            this.reviewEntry2 = reviewEntry2;
            this.repositoryUri = repositoryUri;
		}

        public override string ActionTitle
        {
            get
            {
                return ChangeSummaryViewResources.CompareWithEachOther_Title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSummaryViewResources.CompareWithEachOther_Failed;
            }
        }

        /// <summary>
        /// Entries are passed in the order received, so reviewEntry1 supplies the before side and
        /// reviewEntry2 the after side of the comparison.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareWithEachOtherOperation(reviewEntry1, reviewEntry2, repositoryUri);    
        }

        /// <summary>
        /// Triggered when run completed or failed
        /// </summary>
        /// <param name="operation">operation associated with this action</param>
        /// <param name="result">true if the operation completed successfully</param>
        /// <param name="cancelled">true if the operation was cancelled by the user</param>
        /// <param name="error">reason for failure</param>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // External compare preference failures are passed, with the exception's error field,
            // to the external-compare failure handler instead of to the base class's completion
            // handling.
            if (error is ExternalComparePreferencesException) {
                com.ibm.team.filesystem.ui.util.CompareUtility.HandleExternalCompareFailure(((ExternalComparePreferencesException) error).error);
            } else {
                base.RunCompleted(operation, result, cancelled, error);
            }
    }

    }

    /// <summary>
    /// Compare operation for the Compare with Each other on a two selected items
    /// </summary>
    internal class CompareWithEachOtherOperation : AbstractOperation
    {
        private readonly ChangeSummaryReviewEntry input1;
        private readonly ChangeSummaryReviewEntry input2;
        private readonly String repositoryUri;
        private string itemId;
        /// <summary>
        /// These start empty, but the constructor always overwrites them with each entry's
        /// ItemEntryName.
        /// </summary>
        private string beforePathHint = String.Empty;
        private string afterPathHint = String.Empty;

        public CompareWithEachOtherOperation(ChangeSummaryReviewEntry input1, ChangeSummaryReviewEntry input2, string repositoryUri)
        {
            this.input1 = input1;
            this.input2 = input2;
            this.repositoryUri = repositoryUri;
            this.beforePathHint = input1.ItemEntryName;
            this.afterPathHint = input2.ItemEntryName;
        }

        /// <summary>
        /// Run for this operation
        /// </summary>
        /// <param name="monitor">progress monitor</param>
        /// <returns>true if successful else false</returns>
        public override bool Run(IProgressMonitor monitor)
        {
            // The monitor gets 20 units of work: 10 are handed to fetching the CFA and 6 to
            // opening the editor.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    ChangeSummaryViewResources.OperationInProgressMessage,
                                                    20);
            // A missing entry is rejected before any repository work is started.
            if (input1 == null || input2 == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Invalid input in CompareWithEachOtherOperation, " +
                                               "both the inputs should be non-null");
                return false;
            }

            // Both entries must have a versionable handle with the same ItemId, as with two
            // versions of one file. Entries for different items, or with no handle, fall through
            // to the info trace and the operation returns false.
            if (input1.VersionableHandle != null &&
                input2.VersionableHandle != null &&
                input1.VersionableHandle.ItemId.Equals(input2.VersionableHandle.ItemId))
            {
                try
                {
                    // An exception from GetCFA or OpenOnRawChange leaves Run after the finally
                    // block marks the monitor done.
                    String cfa = ChangeSummaryUtil.GetCFA(new SubProgressMonitor(monitor, 10),
                                                          true);
                    String itemId = input1.VersionableHandle.ItemId;
                    // input1's AfterStateId is one side and input2's AfterStateId the other, with
                    // the external editor option requested.
                    com.ibm.team.filesystem.client.operations.OpenCompareEditor.OpenOnRawChange(repositoryUri, cfa, itemId,
                                                                               input1.AfterStateId, beforePathHint,
                                                                               input2.AfterStateId, afterPathHint,
                                                                               com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor,
                                                                               new SubProgressMonitor(monitor, 6));
                    return true;
                }
                finally
                {
                    monitor.Done();
                }

            }
            else
            {
                RTCTrace.Msg(TraceLevel.Info, "Invalid input to CompareWithEachOtherOperation. " +
                                              "Both the review entires should be for the same file item");
            }

            // Only an opened editor counts as success.
            return false;
        }
    }
}
