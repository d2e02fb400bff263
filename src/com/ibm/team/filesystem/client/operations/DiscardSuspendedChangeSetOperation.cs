/*
 * Removes suspended change sets by collecting the ids of the given wrappers, in list order, and
 * sending them in one request to the filesystem client. The request carries a single repository
 * URL, taken from the first wrapper, so the list must be non-empty and every change set is
 * addressed in that repository. Run returns true whenever the call completes without an exception.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// DiscardSuspendedChangeSetOperation class
    /// 
    /// <para>
    /// An operation for removing suspended change sets
    /// </para>
    /// </summary>
    public class DiscardSuspendedChangeSetOperation : AbstractOperation
    {
        private readonly List<ChangeSetWrapper> changeSetWrapperList;

        public DiscardSuspendedChangeSetOperation(List<ChangeSetWrapper> changeSetWrapperList)
        {
            this.changeSetWrapperList = changeSetWrapperList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DiscardOperation_progress, 10);
            // Sized to the wrapper count so each wrapper fills one slot, in list order.
            string[] changeSetItemIds = new string[changeSetWrapperList.Count];
            int index = 0;
            try
            {
                foreach (ChangeSetWrapper wrapper in changeSetWrapperList)
                {
                    changeSetItemIds[index++] = wrapper.ChangeSetId;
                }

                /* Setup Input Args */
                ParmsRemoveSuspendedChangeSets inargs = new ParmsRemoveSuspendedChangeSets();
                // Only the first wrapper's repository URL is used; the other wrappers' URLs are
                // not read.
                inargs.repositoryUrl = changeSetWrapperList[0].RepositoryURL;
                inargs.changeSetItemIds = changeSetItemIds;

                monitor.Worked(2);
                // Cancelling here means no suspended change set has been removed yet.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to discard the suspended change sets */
                FilesystemClient.DefaultInstance.DiscardSuspendedChangeSets(inargs, new SubProgressMonitor(monitor, 8));
                
                /* Return true if we are good */
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
