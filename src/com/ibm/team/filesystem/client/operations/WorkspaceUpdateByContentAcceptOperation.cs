using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// An operation to update workspace by accepting, whether the context is known or unknown.
    /// </summary>
    public class WorkspaceUpdateByContentAcceptOperation : WorkspaceUpdateOperation
    {
        #region Fields

        /// <summary>
        /// Known-context accepts name their workspace in detail. Unknown-context accepts are passed
        /// as plain change-set accepts.
        /// </summary>
        private readonly List<ParmsWorkspaceAcceptDetailed> knownContext;
        private readonly List<ParmsAcceptChangeSets> unknownContext;

        #endregion

        #region Proterties
        /// <summary>
        /// This is not read within this class.
        /// </summary>
        public bool ScheduleToOpenGapEditor { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Construct with lists of workspace accepts.
        /// </summary>
        /// <param name="knownContext">Known context.</param>
        /// <param name="unknownContext">Unknown context.</param>
        public WorkspaceUpdateByContentAcceptOperation(List<ParmsWorkspaceAcceptDetailed> knownContext, List<ParmsAcceptChangeSets> unknownContext)
        {
            this.knownContext = knownContext;
            this.unknownContext = unknownContext;
        }

        #endregion

        #region Operation Overrides

        /// <summary>
        /// Runs the operation.  Supply an instance of the operation to call this method.
        /// </summary>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>True if the operation completed successfully.</returns>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByAcceptOperation_progress, 10);
            monitor.Worked(1);
            try
            {
                // When both lists are empty, false is returned with Result left unset. The finally
                // block still completes the progress.
                if (knownContext == null || knownContext.Count == 0)
                {
                    if (unknownContext == null || unknownContext.Count == 0)
                    {
                        return false;
                    }
                }

                // Setup the parms
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
                if (knownContext != null && knownContext.Count != 0)
                {
                    parms.workspaceAcceptDetailed = knownContext.ToArray();
                }
                if (unknownContext != null && unknownContext.Count != 0)
                {
                    parms.acceptChangeSets = unknownContext.ToArray();
                }
                parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                monitor.Worked(1);

                // Run the rest client operation
                ProgressMonitorUtil.CheckCancel(monitor);
                // Together with the 1 + 1 + 1 ticks reported around it, this makes up the 10 ticks
                // begun above.
                Result = Run(parms, new SubProgressMonitor(monitor, 7));
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
        #endregion
    }
}
