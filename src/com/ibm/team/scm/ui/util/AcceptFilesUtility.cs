/*
 * Gathers the data an accept of selected files needs and gates the accept on the repository login.
 * PreAcceptChanges resolves the sandbox paths to versionable IDs and reads the incoming change-set
 * data for them from the shared SyncCache. It then loads their resource properties and calls
 * DoIncomingChangeSetsHaveMoreVersionableIds, packing everything into an AcceptData.
 * DoLoginBeforeAccept runs a resource-properties lookup in a progress dialog and invokes the
 * caller's callback only when the share's repository is logged in. AcceptParameters carries the
 * caller's inputs into these calls.
 */
namespace com.ibm.team.scm.ui.util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.filesystem.common.exceptions;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.ui.resources;

#pragma warning disable CS0618
    /// <summary>
    /// This class contains utility methods used for the accept operation.
    /// </summary>
    public class AcceptFilesUtility
    {
        /// <summary>
        /// Returns null, with no monitor work, when versionables is null or empty. Otherwise each
        /// step runs on its own slice of a 100-unit task, and the steps must go in this order
        /// because the ID array from the first step feeds both the cache lookup and the final
        /// comparison. ChangesetArtifacts on the result is left unset here.
        /// </summary>
        public static AcceptData PreAcceptChanges(AcceptParameters parms, IProgressMonitor monitor)
        {
            if (parms.versionables != null && parms.versionables.Count > 0)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
                    string[] versionableIdsArray = FilesystemUtil.GetVersionableIds(parms.sandbox, parms.versionables,
                        new SubProgressMonitor(monitor, 30));

                    // Starts as an empty array; the out argument of the cache call below replaces
                    // it.
                    IncomingFileSyncInformation[] incomingChangeSetDataArray =
                        new IncomingFileSyncInformation[0];
                    SyncCache.Instance.GetChangesetDataForIncomingFiles(parms.versionables, versionableIdsArray,
                        out incomingChangeSetDataArray, new SubProgressMonitor(monitor, 30));

                    AcceptData acceptData = new AcceptData();
                    acceptData.fileSyncData = incomingChangeSetDataArray;
                    acceptData.resourceProperties = FilesystemClient.DefaultInstance.GetResourceProperties(parms.sandbox,
                        parms.versionables.ToArray<string>(), new SubProgressMonitor(monitor, 20));

                    // Sets the flag from FilesystemUtil.IsProperSubSetOf, applied by the method
                    // below to the selected IDs and the IDs touched by all incoming change sets.
                    acceptData.AffectsMoreThanInput = DoIncomingChangeSetsHaveMoreVersionableIds(
                        new SubProgressMonitor(monitor, 30), acceptData.fileSyncData, versionableIdsArray);

                    return acceptData;
                }
                finally
                {
                    // Runs on success and on any exception, so Done is called on the monitor even
                    // if a lookup throws.
                    monitor.Worked(5);
                    monitor.Done();
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the lookup through OperationRunner; the lambda below is its completion callback.
        /// PostLogin is invoked with no arguments, so it must be a parameterless delegate. It is
        /// not invoked when the lookup is cancelled or fails, when the path is not shared, or when
        /// the repository is not logged in.
        /// </summary>
        public static void DoLoginBeforeAccept(string sandbox, string sharedir, Delegate PostLogin)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>
                operationRunner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(
                monitorDialog);
            operationRunner.Run(FilesystemUtil.DoGetResourceProperties,
                new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                (FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error) =>
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (error != null)
                    {
                        // An out-of-sync workspace gets its own warning instead of the generic
                        // accept-failed error dialog.
                        if (error is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE,
                                SCMUILibraryResources.ACCEPT_FAILED, error);
                        }
                    }
                    else
                    {
                        if (properties.Shared)
                        {
                            String repositoryURL =
                                FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                            // Validates the connection on the dispatcher of the thread running
                            // this callback, then checks its login state.
                            ITeamRepository originalRepo = RepositoryConnectionUtils.ValidateRepositoryConnection(
                                Dispatcher.CurrentDispatcher, repositoryURL);

                            if (CommonLoginUtils.IsRepoLoggedIn(originalRepo))
                            {
                                PostLogin.DynamicInvoke((object[])null);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Returns false when either array is null. Incoming IDs are concatenated across change
        /// sets, so duplicates remain. The answer is FilesystemUtil.IsProperSubSetOf applied to the
        /// selection and that combined list.
        /// </summary>
        public static bool DoIncomingChangeSetsHaveMoreVersionableIds(IProgressMonitor monitor,
            IncomingFileSyncInformation[] incomingChangeSetDataArray, string[] versionableIdsArray)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);

            try
            {
                // first check that the input collections are not null
                if (versionableIdsArray == null || incomingChangeSetDataArray == null)
                {
                    return false;
                }

                #region // combine all the versionable ids from the incoming change sets

                List<string> allIncomingVersionableIds = new List<string>();
                foreach (IncomingFileSyncInformation incomingChangeSetDataItem in incomingChangeSetDataArray)
                {
                    allIncomingVersionableIds.AddRange(incomingChangeSetDataItem.versionableIds);
                }

                monitor.Worked(30);

                #endregion

                #region // fill up a list with the provided versionable ids

                List<string> selectionVersionableIds = new List<string>();
                foreach (string versionableIdItem in versionableIdsArray)
                {
                    selectionVersionableIds.Add(versionableIdItem);
                }

                monitor.Worked(30);

                #endregion

                if (FilesystemUtil.IsProperSubSetOf(selectionVersionableIds, allIncomingVersionableIds))
                {
                    return true;
                }

                return false;
            }
            finally
            {
                monitor.Done();
            }
        }
    }

#pragma warning restore CS0618

    /// <summary>
    /// This class is simply a wrapper class with all the relevant data needed for accept operations.
    /// </summary>
    public class AcceptData
    {
        public List<ChangeSetArtifact> ChangesetArtifacts;
        public ResourcePropertiesDTO[] resourceProperties;
        public IncomingFileSyncInformation[] fileSyncData;
        /// <summary>
        /// Stays false unless PreAcceptChanges sets it from the comparison result.
        /// </summary>
        public bool AffectsMoreThanInput = false;
    }

    /// <summary>
    /// This class contains all parameters needed for the accept operation.
    /// </summary>
    public class AcceptParameters
    {
        public string sandbox;
        public string shareDir;
        /// <summary>
        /// When null or empty, PreAcceptChanges returns null instead of an AcceptData.
        /// </summary>
        public IList<string> versionables;
        public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemma;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemma;
        public ParmsOutOfSyncInstructions outOfSyncInstructionsDilemma;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemma;
        public AcceptScmPreferences acceptScmPrefs;
    }
}
