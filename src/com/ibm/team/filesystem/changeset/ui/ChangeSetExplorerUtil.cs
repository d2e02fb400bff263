/*
 * Talks to the filesystem daemon through its REST client to build, name and release change
 * explorer inputs, each known only by the id string the daemon returns. Callers get a client with
 * GetClient, pass it to SetupForOpen or SetupForCompare, and must hand the returned id to
 * DeallocateCE when done. HasRelatedChangeSets runs that whole cycle: set up, query components,
 * release, all under one progress monitor.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// The daemon's change explorer inputs: set one up for a list of change sets or for a
    /// comparison of two contexts (the daemon answers with the input's id), ask its name, and
    /// release it.
    /// </summary>
    public static class ChangeSetExplorerUtil
    {
        /// <summary>
        /// Every helper here takes the client as a parameter, so a caller can fetch it once and
        /// reuse it across setup, queries and release.
        /// </summary>
        public static IFilesystemRestClient GetClient(IProgressMonitor monitor)
        {
            return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);
        }

        /// <summary>
        /// The daemon's reply to postOpenCE is returned unchanged; callers treat an empty or null
        /// id as no input created.
        /// </summary>
        public static string SetupForOpen(IFilesystemRestClient client, string repositoryURL, string[] changeSetIds, IProgressMonitor monitor)
        {
            ParmsOpenCE parms = new ParmsOpenCE();
            parms.repositoryUrl = repositoryURL;
            parms.changeSetItemIds = changeSetIds;
            return client.postOpenCE(parms, monitor);
        }

        /// <summary>
        /// contextA and contextB become the first and second sides of the comparison in that order,
        /// so swapping them swaps which side the daemon treats as first.
        /// </summary>
        public static string SetupForCompare(IFilesystemRestClient client, ParmsContext contextA, ParmsContext contextB, string componentId, string[] componentIds, IProgressMonitor monitor)
        {
            ParmsCompareCE parms = new ParmsCompareCE();
            parms.context1 = contextA;
            parms.context2 = contextB;
            parms.component = componentId;
            parms.includedComponents = componentIds;
            return client.postCompareCE(parms, monitor);
        }

        public static string GetInputName(IFilesystemRestClient client, string inputId, IProgressMonitor monitor)
        {
            // An empty or null id returns null without a daemon call.
            if (String.IsNullOrEmpty(inputId))
            {
                return null;
            }
            ParmsInputNameCE parms = new ParmsInputNameCE();
            parms.inputID = inputId;
            return client.getInputNameCE(parms, monitor);
        }

        public static void DeallocateCE(IFilesystemRestClient client, string inputId, IProgressMonitor monitor)
        {
            // Doing nothing on an empty id lets callers release unconditionally after a setup that
            // produced no input.
            if (String.IsNullOrEmpty(inputId))
            {
                return;
            }
            ParmsDeallocateCE parms = new ParmsDeallocateCE();
            parms.inputID = inputId;
            client.postDeallocateCE(parms, monitor);
        }

        /// <summary>
        /// Sets up an input on the given change sets and tells whether the daemon finds any
        /// component with changes in it; the input is released again.
        /// </summary>
        private static int Count(string[] ids)
        {
            // A null list in the reply counts as zero, so a missing category adds nothing to the
            // sum.
            return ids == null ? 0 : ids.Length;
        }

        public static bool HasRelatedChangeSets(string repositoryURL, string[] changeSetIds, IProgressMonitor monitor)
        {
            // Forty units of work are split into four slices of ten: client lookup, setup,
            // component query and release.
            monitor = ProgressMonitorUtil.BeginWork(monitor, null, 40);
            try
            {
                IFilesystemRestClient client = GetClient(new SubProgressMonitor(monitor, 10));
                string inputId = SetupForOpen(client, repositoryURL, changeSetIds, new SubProgressMonitor(monitor, 10));
                // With no id there is nothing to query or release, so the answer is false.
                if (String.IsNullOrEmpty(inputId))
                {
                    return false;
                }
                try
                {
                    ParmsGetComponentsCE parms = new ParmsGetComponentsCE();
                    parms.inputId = inputId;
                    CESyncDTO sync = client.getComponentsCE(parms, new SubProgressMonitor(monitor, 10));
                    // Example: 0 added, 2 changed and a null removed list give 0 + 2 + 0 = 2,
                    // which is above zero, so true; a null reply gives false.
                    return sync != null && (Count(sync.AddedComponents) + Count(sync.ChangedComponents) + Count(sync.RemovedComponents)) > 0;
                }
                finally
                {
                    // The release runs even if the component query throws, so the daemon input is
                    // freed on every path.
                    DeallocateCE(client, inputId, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                // Done runs on every exit, including the early false return.
                monitor.Done();
            }
        }
    }
}
