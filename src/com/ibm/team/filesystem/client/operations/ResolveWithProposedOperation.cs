/*
 * Sends caller-built resolve-with-proposed parameters through the default filesystem client.
 * Before sending, it writes this operation's out-of-sync instructions and missing-required-changes
 * handler, which defaults to "cancel", onto those parameters. The result is kept in Result, and
 * Run returns false when it is marked cancelled.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.conflict;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    public class ResolveWithProposedOperation : AbstractOperation
    {
        /// <summary>
        /// The same object the caller passed in. Run sets fields on it, so the caller sees those
        /// changes.
        /// </summary>
        private readonly ParmsResolveWithProposed conflicts;
        private readonly string cfa;
        public bool flagMissingRequiredChanges = false;
        public ResolveWithProposedResultDTO Result { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public string MissingRequiredChangesDilemmaHandler { get; set; }

        public ResolveWithProposedOperation(ParmsResolveWithProposed conflicts, string cfa)
        {
            this.conflicts = conflicts;
            this.cfa = cfa;
            OutOfSyncDilemma = new OutOfSyncDilemma();
            MissingRequiredChangesDilemmaHandler = "cancel";
        }

        public override bool Run(IProgressMonitor monitor)
        {
            try
            {
                // Progress is split as 2 units for setup and 8 for the remote call. Done in the
                // finally block runs even if the call throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveWithProposedOperation_progress, 10);
                conflicts.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                conflicts.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
                monitor.Worked(2);

                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.ResolveWithProposed(cfa, conflicts, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Done();
            }

            return (!Result.Cancelled);
        }
    }
}
