/*
 * Keeps the parameters of one Change Explorer input, fixed at construction, and fetches that
 * input's change sets with their folders and changes from the filesystem REST client. The
 * constructor also reads the copy file area from SyncCache once. GetChangeSets is the only
 * operation. Of the stored values it uses only InputUUID, IsIncoming, RepositoryURL, ContextID and
 * ContextIDType. After each completed fetch it records in HasUnresolvedPaths whether any changed
 * folder came back without a path, so that flag is meaningful only after a call has finished.
 */
using System;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.data
{
    /// <summary>
    /// One Change Explorer input as the daemon holds it (its input id) with what the explorer was
    /// asked for, and the fetch of its change sets with their changes.
    /// </summary>
    public class RawChangeSetDataProvider
    {
        public RawChangeSetDataProvider(string componentID, string inputUUID, string repositoryURL, bool isIncoming,
            ChangeSetConfigInput.OpenMode mode, string contextAItemId, string contextAType, string contextBItemId, string contextBType,
            string componentContainerItemIdA, string componentContainerItemIdB, string onlyInGroupNameA, string onlyInGroupNameB,
            string contextID, string contextIDType, string workspaceStreamContextID)
        {
            ComponentID = componentID;
            InputUUID = inputUUID;
            RepositoryURL = repositoryURL;
            IsIncoming = isIncoming;
            Mode = mode;
            ContextAItemId = contextAItemId;
            ContextAType = contextAType;
            ContextBItemId = contextBItemId;
            ContextBType = contextBType;
            ComponentContainerItemIdA = componentContainerItemIdA;
            ComponentContainerItemIdB = componentContainerItemIdB;
            OnlyInGroupNameA = onlyInGroupNameA;
            OnlyInGroupNameB = onlyInGroupNameB;
            ContextID = contextID;
            ContextIDType = contextIDType;
            WorkspaceStreamContextID = workspaceStreamContextID;
            // This is read once here, so a later change of the SyncCache copy file area is not
            // reflected in this object.
            CurrentWorkingCFA = SyncCache.Instance.GetCopyFileArea();
        }

        public string ComponentID { get; private set; }
        public string InputUUID { get; private set; }
        public string RepositoryURL { get; private set; }
        public bool IsIncoming { get; private set; }
        public ChangeSetConfigInput.OpenMode Mode { get; private set; }
        public string ContextAItemId { get; private set; }
        public string ContextAType { get; private set; }
        public string ContextBItemId { get; private set; }
        public string ContextBType { get; private set; }
        public string ComponentContainerItemIdA { get; private set; }
        public string ComponentContainerItemIdB { get; private set; }
        public string OnlyInGroupNameA { get; private set; }
        public string OnlyInGroupNameB { get; private set; }
        public string ContextID { get; private set; }
        public string ContextIDType { get; private set; }
        public string WorkspaceStreamContextID { get; private set; }

        /// <summary>
        /// The copy file area that was current when the input was set up.
        /// </summary>
        public string CurrentWorkingCFA { get; private set; }

        /// <summary>
        /// Set by the last fetch when a changed folder came back without a path: the change sets
        /// were resolved without a context that holds them.
        /// </summary>
        public bool HasUnresolvedPaths { get; private set; }

        /// <summary>
        /// The input's change sets with their folders and changes, paths resolved in the context
        /// the explorer was given (if any).
        /// </summary>
        public ChangeSetSyncDTO[] GetChangeSets(IProgressMonitor monitor)
        {
            // There are 20 work units: 10 go to obtaining the client and 10 to the fetch. The
            // monitor is replaced by the one BeginWork returns, and the finally block calls Done
            // on that one.
            monitor = ProgressMonitorUtil.BeginWork(monitor, null, 20);
            try
            {
                // With no input id, the method returns an empty array without contacting the
                // client, and HasUnresolvedPaths keeps whatever value an earlier call set.
                if (String.IsNullOrEmpty(InputUUID))
                {
                    return new ChangeSetSyncDTO[0];
                }
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                ParmsGetAllStructuralChangesCE parms = new ParmsGetAllStructuralChangesCE();
                parms.inputId = InputUUID;
                parms.incoming = IsIncoming;
                parms.settings = new ParmsResolveChangeSet();
                parms.settings.includeChanges = true;
                parms.settings.includeFoldersInChangeLists = true;
                // A context is sent only when both its id and its type are non-empty, and it takes
                // its repository from RepositoryURL. With either part missing, the changes are
                // resolved with no context.
                if (!String.IsNullOrEmpty(ContextID) && !String.IsNullOrEmpty(ContextIDType))
                {
                    parms.settings.context = new ParmsContext();
                    parms.settings.context.repositoryUrl = RepositoryURL;
                    parms.settings.context.itemId = ContextID;
                    parms.settings.context.type = ContextIDType;
                }
                // A null reply becomes an empty array, so neither the scan below nor the caller
                // ever receives null.
                ChangeSetSyncDTO[] changeSets = client.getAllStructuralChangesCE(parms, new SubProgressMonitor(monitor, 10)) ?? new ChangeSetSyncDTO[0];
                bool unresolved = false;
                foreach (ChangeSetSyncDTO changeSet in changeSets)
                {
                    // A null change set, or one with a null Changes list, cannot contribute an
                    // unresolved folder and is skipped.
                    if (changeSet == null || changeSet.Changes == null)
                    {
                        continue;
                    }
                    foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                    {
                        // A null folder is skipped, but a folder whose Path is null or empty marks
                        // the fetch as unresolved. For example, two change sets where only one
                        // folder has Path "" give true. The loop keeps scanning after a hit, but
                        // the result stays the same.
                        if (folder != null && String.IsNullOrEmpty(folder.Path))
                        {
                            unresolved = true;
                        }
                    }
                }
                // The flag is assigned only after the whole scan, so a fetch that throws leaves
                // the previous value in place.
                HasUnresolvedPaths = unresolved;
                return changeSets;
            }
            finally
            {
                // This runs on every exit, including the early empty return and exceptions.
                monitor.Done();
            }
        }
    }
}
