/*
 * Creates a patch that reverses the given change sets by asking the filesystem client to accept
 * them as a patch with the reverse flag set. Only the repository URL and the change-set ids are
 * sent; no workspace is named. Result holds the returned patch data, and Run returns true whenever
 * the call does not throw.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// Reverse ChangeSet Operation
    ///
    /// <para>
    /// An operation for reversing change- sets
    /// </para>
    /// </summary>
    public class ReverseChangeSetOperation : AbstractOperation
    {
        private readonly string repositoryURL;
        private readonly string[] changeSetItemIds;
        public AcceptAsPatchDTO Result { get; set; }

        public ReverseChangeSetOperation(string repositoryURL, string[] changeSetItemIds)
        {
            this.repositoryURL = repositoryURL;
            this.changeSetItemIds = changeSetItemIds;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units: one here, one after setup, seven for the service call and one in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ReverseChangeSetOperation_operation_description, 10);
            monitor.Worked(1);

            try
            {
	            /* Create the patch using invoke operation service */
                ParmsAcceptAsPatch inargs = new ParmsAcceptAsPatch();
                // This flag is what turns the accept-as-patch request into a reversal.
                inargs.reverse = true;
                inargs.repositoryUrl = repositoryURL;
                inargs.changeSetItemIds = changeSetItemIds;

                monitor.Worked(1);
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service accept and reverse the changes */
                Result = FilesystemClient.DefaultInstance.ReverseChangeSets(inargs, new SubProgressMonitor(monitor, 7));

                return true;
            }
            finally
            {
                // The last unit is reported even when the call throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
