/*
 * Wraps calls to the filesystem REST client: content-transfer thread settings, local moves,
 * renames and deletes, moves and renames in the repository workspace, combining a delete with an
 * add, baseline queries, and listing a workspace's components. Each working method starts its
 * monitor with a fixed number of work units and splits them between getting the REST client from
 * FSServiceInterfaceManager.DefaultInstance and the post call. The client is bound to a sandbox
 * path where one is given. Done is called in a finally block. The small overloads only build a
 * parameter object or fill in a default, then delegate to a fuller overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.dtos;
using System.IO;
using com.ibm.team.foundation;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        /// <summary>
        /// Reads the current content-transfer settings. Of 100 units, 20 go to getting a client
        /// that is not bound to any sandbox and 80 to the fetch. The DTO is returned as the service
        /// sends it.
        /// </summary>
        public ContentTransferDTO GetContentTransfer(IProgressMonitor monitor)
        {
            // BeginWork's result replaces the parameter, so every later sub-monitor and the Done
            // in finally use the monitor that was actually started.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_CONTENT_TRANSFER, 100);
            try
            {
                // Get the transfer OBJECT through the service...
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                        new SubProgressMonitor(monitor, 20)).getContentTransfer(
                        new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                // Done runs in finally, so the monitor is finished even when getting the client or
                // the fetch throws.
                monitor.Done();
            }
        }

        /**
         * POST the given number of maximum threads to use for content transfers to the given sandbox
         * 
         * @param sandbox
         * @param maxThreads
         * @param monitor
         */
        public void SetMaximumThreads(string sandbox, int maxThreads, IProgressMonitor monitor)
        {
            // Only maxThreads is set on the new parameter object. Every other field in the posted
            // settings keeps its default value.
            ParmsContentTransfer parmsTransfer = new ParmsContentTransfer();
            parmsTransfer.maxThreads = maxThreads;
            SetContentTransfer(sandbox, parmsTransfer, monitor);
        }

        /**
         * POST the given content transfer settings to the given sandbox
         * 
         * @param sandbox
         * @param parmsTransfer
         * @param monitor
         */
        public void SetContentTransfer(string sandbox, ParmsContentTransfer parmsTransfer, IProgressMonitor monitor)
        {
            // Same 20/80 split as the read. Here the client is bound to the sandbox path, so the
            // settings are posted for that sandbox.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SET_CONTENT_TRANSFER, 100);
            try
            {
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 20)).postContentTransfer(
                        parmsTransfer,
                        new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Sends the same thread limit to every local file area, one after another, with one work
        /// unit each. For example, three sandboxes give three units. An empty list runs no calls.
        /// There is no catch, so an exception from one sandbox stops the loop and the remaining
        /// sandboxes are not updated.
        /// </summary>
        public void SetMaximumThreadsOnAllSandboxes(int maxThreads, IProgressMonitor monitor)
        {
            List<string> sandboxes = FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SET_CONTENT_TRANSFER, sandboxes.Count);
            try
            {
                foreach(string sandbox in sandboxes)
                {
                    // Each call gets its own one-unit sub-monitor and starts and finishes it
                    // inside SetMaximumThreads.
                    SetMaximumThreads(sandbox, maxThreads, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Removes the listed top-level folders from the sandbox's workspace with a single post. Of
        /// 7 units, 1 is reported up front, 1 goes to getting the client and 4 to the post. The
        /// last unit is reported in finally, even when the call throws.
        /// </summary>
        public void DeleteInRepository(string copyFileArea, List<String> topLevelFoldersToDelete, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_moving_resources, 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                ParmsDeleteFoldersInWorkspace parms = new ParmsDeleteFoldersInWorkspace();
                parms.sandboxPath = copyFileArea;
                // With deleteContent true the request also asks for the folders' content to be
                // deleted, not only their workspace entries.
                parms.deleteContent = true;
                // ToArray takes a snapshot of the list. A null list throws here, before anything
                // is posted.
                parms.projectsToDelete = topLevelFoldersToDelete.ToArray();
                // The sandbox-update dilemma instruction comes from a freshly built
                // UpdateSandboxDilemma, not from the caller.
                parms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                restClient.postDeleteFoldersInWorkspace(
                    parms, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// A rename is a one-element move. Rooted paths are therefore converted to sandbox-relative
        /// form by the array Move overload.
        /// </summary>
        public void Rename(String copyFileArea, String oldName, string newName, IProgressMonitor monitor)
        {
            Move(copyFileArea, new string[] { oldName }, new string[] { newName }, monitor);
        }

        /// <summary>
        /// Renames one versionable directly in the repository workspace, which is named by the
        /// share's repository, context item and component. Note that newName comes before oldName
        /// in the parameters. Of 5 units, 1 goes to the client and 4 to the post.
        /// </summary>
        public MoveFoldersInWorkspaceResultDTO RenameInRepository(string sandbox, 
                ResourcePropertiesDTO sourceProperties, string newName, string oldName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MOVING_IN_REPOSITORY, 5);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));
                ParmsMoveFoldersInWorkspace parms = new ParmsMoveFoldersInWorkspace();

                // Exactly one request is built, carrying a one-element name array and a
                // one-element item-id array. Index 0 of each pairs the new name with
                // sourceProperties.ItemId.
                ParmsRenameFolderRequest[] renameFolderRequests = new ParmsRenameFolderRequest[1];
                ParmsRenameFolderRequest renameFolderRequest = new ParmsRenameFolderRequest();
                renameFolderRequest.newNames = new string[1];
                renameFolderRequest.newNames[0] = newName;
                renameFolderRequest.renameFolderItemIds = new string[1];
                renameFolderRequest.renameFolderItemIds[0] = sourceProperties.ItemId;

                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                // The repository URL is looked up from the share's repository id, not taken from
                // the caller.
                parmsWorkspace.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
                parmsWorkspace.workspaceItemId = sourceProperties.Share.ContextItemId;
                renameFolderRequest.workspace = parmsWorkspace;
                renameFolderRequest.componentItemId = sourceProperties.Share.ComponentItemId;
                
                parms.pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler();
                // The pending-changes instruction is fixed to "no" here. Unlike MoveInRepository,
                // the caller cannot supply its own handler.
                parms.pendingChangesDilemmaHandler.pendingChangesInstruction = "no";
                parms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;

                // The change-set comment is formatted with oldName as argument 0 and newName as
                // argument 1.
                renameFolderRequest.changeSetComment = String.Format(FilesystemClientResources.RENAME_COMMENT, oldName, newName);
                renameFolderRequests[0] = renameFolderRequest;
                parms.renameFolderRequests = renameFolderRequests;
                // The whole rename goes out in one post, and the service's result DTO is returned
                // unchanged.
                MoveFoldersInWorkspaceResultDTO moveResultDTO = restClient.postMoveFoldersInWorkspace(
                    parms, new SubProgressMonitor(monitor, 4));
                return moveResultDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Moves pairs of paths within one sandbox. oldNames[i] goes to newNames[i], and newNames
        /// must be at least as long as oldNames. Rooted entries are rewritten in place in the
        /// caller's arrays, so after the call they hold sandbox-relative paths. All pairs go to the
        /// service in one post. Of 7 units, 1 is reported up front, 1 goes to the client, 4 to the
        /// post and 1 to the finally block.
        /// </summary>
        public void Move(String copyFileArea, String[] oldNames, string[] newNames, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_moving_resources, 7);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                bool preserveCase = false;
                // Update new names if they are full paths - relative to sandbox
                for (int i = 0; i < oldNames.Length; i++)
                {
                    // A pair that matches ignoring case is a case-only rename, for example old
                    // "C:\sb\Foo.txt" and new "C:\sb\foo.txt". Such a pair sets preserveCase.
                    if (String.Equals(oldNames[i], newNames[i], StringComparison.OrdinalIgnoreCase))
                    {
                        // ignore case or use full name in name comparisons
                        preserveCase = true;
                    }
                    if (ResilientPath.IsPathRooted(oldNames[i]) == true)
                    {
                        // Rooted source paths are converted with no progress monitor.
                        oldNames[i] = GetSandboxPath(copyFileArea, oldNames[i], null);
                    }
                    if (ResilientPath.IsPathRooted(newNames[i]) == true)
                    {
                        // The file name is read from the caller's absolute path before conversion,
                        // so it keeps exactly the case the caller typed.
                        string destName = ResilientPath.GetFileName(newNames[i]);
                        newNames[i] = GetSandboxPath(copyFileArea, newNames[i], null);
                        if (preserveCase)
                        {
                            // The caller's file name is spliced in after the last
                            // AltDirectorySeparatorChar of the converted path. For example, if the
                            // converted path is "/proj/Foo.txt" and destName is "foo.txt", the
                            // result is "/proj/foo.txt". When no such separator is found, the
                            // converted path is used as returned.
                            int seperatorIndex = newNames[i].LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);
                            if (seperatorIndex != -1)
                            {
                                // case insensitive comparison.  Server has the existing case.  Client has the user desired case.
                                newNames[i] = newNames[i].Substring(0, seperatorIndex + 1) + destName;
                            }
                        }
                    }
                }
                // Builds one ParmsMoveResource for each pair, all sharing the same sandbox path,
                // so the service receives the whole batch in a single request.
                ParmsMoveResources parms = new ParmsMoveResources();
                ParmsMoveResource[] moves = new ParmsMoveResource[oldNames.Length];                
                for (int i = 0; i < oldNames.Length; i++)
                {
                    ParmsMoveResource move = new ParmsMoveResource();
                    move.sandboxPath = copyFileArea;
                    move.source = oldNames[i];
                    move.dest = newNames[i];
                    moves[i] = move;
                }
                parms.moves = moves;
                restClient.postMoveResources(
                    parms, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                // This unit and Done run in finally, so progress completes even when the post
                // throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Moves a single path. The paths are put into the request as given, with no rooted-path
        /// conversion, unlike the array overload.
        /// </summary>
        public void Move(string sandbox, String oldRelativePath, string newRelativePath, IProgressMonitor monitor)
        {
            ParmsMoveResource move = new ParmsMoveResource();
            move.sandboxPath = sandbox;
            move.source = oldRelativePath;
            move.dest = newRelativePath;
            ParmsMoveResources parms = new ParmsMoveResources();
            parms.moves = new ParmsMoveResource[] { move };
            Move(sandbox, parms, monitor);
        }
        
        /// <summary>
        /// Posts an already built move request unchanged. Of 10 units, 2 go to getting the
        /// sandbox-bound client and 8 to the post.
        /// </summary>
        public void Move(string sandbox, ParmsMoveResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_move, 10);
            try
            {
                FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 2)).postMoveResources(
                                        parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Moves one file or folder under parentFolderId in the repository workspace. It sends an
        /// across-component request when targetComponentId differs from the source share's
        /// component, and a within-component request otherwise. All three dilemma handlers are
        /// passed through from the caller. Of 5 units, 1 goes to the client and 4 to the post.
        /// </summary>
        public MoveFoldersInWorkspaceResultDTO MoveInRepository(string sandbox, ResourcePropertiesDTO sourceProperties, string targetComponentId, string targetComponentName, string parentFolderId, ParmsPendingChangesDilemmaHandler changeDilemmaHandler, ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, ParmsSandboxUpdateDilemmaHandler updateInstruction, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MOVING_IN_REPOSITORY, 5);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));
                // Only a type string equal to "file" counts as a file. Any other value gets the
                // folder comments. A null VersionableItemType throws here.
                bool isFile = sourceProperties.VersionableItemType.Equals("file");
                string sourceComponentItemId = sourceProperties.Share.ComponentItemId;
                ParmsMoveVersionablesInWorkspace parms = new ParmsMoveVersionablesInWorkspace();
                // The static String.Equals is an ordinal, case-sensitive comparison, and it treats
                // two nulls as equal. Ids that differ only in case therefore take the
                // across-component branch.
                if (!String.Equals(targetComponentId, sourceComponentItemId))
                {
                    ParmsMoveVersionablesAcrossComponentRequest[] moveAcrossComponentRequests = new ParmsMoveVersionablesAcrossComponentRequest[1];
                    ParmsMoveVersionablesAcrossComponentRequest moveAcrossComponentRequest = new ParmsMoveVersionablesAcrossComponentRequest();
                    ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                    // The workspace is identified the same way in both branches: repository URL
                    // from the share's repository id, and the share's context item id.
                    parmsWorkspace.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
                    parmsWorkspace.workspaceItemId = sourceProperties.Share.ContextItemId;
                    moveAcrossComponentRequest.workspace = parmsWorkspace;
                    moveAcrossComponentRequest.sourceComponentItemId = sourceProperties.Share.ComponentItemId;
                    
                    ParmsVersionable versionable = new ParmsVersionable();
                    versionable.itemId = sourceProperties.ItemId;
                    versionable.versionableItemType = sourceProperties.VersionableItemType;
                    moveAcrossComponentRequest.versionablesToMove = new ParmsVersionable[] { versionable };
                    moveAcrossComponentRequest.targetComponentItemId = targetComponentId;
                    // The item and its new parent go in one-element arrays. Index 0 of
                    // versionablesToMove pairs with index 0 of parentFolderItemIds.
                    moveAcrossComponentRequest.parentFolderItemIds = new string[]{ parentFolderId };
                    // The name shown in the comments is the last segment of the source's relative
                    // path.
                    string versionableName = PathUtil.GetFileNameFromPath(sourceProperties.Path.RelativePath);
                    // The source change set is commented with MOVE_*_TO_COMMENT, formatted with
                    // the item name and the target component name. The target change set uses
                    // MOVE_*_FROM_COMMENT with the source component name.
                    string fileFromComment = isFile ? FilesystemClientResources.MOVE_FILE_TO_COMMENT : FilesystemClientResources.MOVE_FOLDER_TO_COMMENT;
                    string fileToComment = isFile ? FilesystemClientResources.MOVE_FILE_FROM_COMMENT : FilesystemClientResources.MOVE_FOLDER_FROM_COMMENT;
                    moveAcrossComponentRequest.sourceChangeSetComment = String.Format(fileFromComment, versionableName, targetComponentName);
                    moveAcrossComponentRequest.targetChangeSetComment =  String.Format(fileToComment, versionableName, sourceProperties.Share.ComponentName); 
                    moveAcrossComponentRequests[0] = moveAcrossComponentRequest;
                    parms.moveAcrossComponentRequests = moveAcrossComponentRequests;
                }
                else
                {
                    ParmsMoveVersionablesWithinComponentRequest[] moveWithinComponentRequests = new ParmsMoveVersionablesWithinComponentRequest[1];
                    ParmsMoveVersionablesWithinComponentRequest moveWithinComponentRequest = new ParmsMoveVersionablesWithinComponentRequest();
                    ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                    parmsWorkspace.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
                    parmsWorkspace.workspaceItemId = sourceProperties.Share.ContextItemId;
                    moveWithinComponentRequest.workspace = parmsWorkspace;
                    moveWithinComponentRequest.componentItemId = sourceProperties.Share.ComponentItemId;
                    
                    ParmsVersionable versionable = new ParmsVersionable();
                    versionable.itemId = sourceProperties.ItemId;
                    versionable.versionableItemType = sourceProperties.VersionableItemType;
                    moveWithinComponentRequest.versionablesToMove = new ParmsVersionable[]{ versionable };
                    moveWithinComponentRequest.parentFolderItemIds = new string[]{ parentFolderId };
                    string versionableName = PathUtil.GetFileNameFromPath(sourceProperties.Path.RelativePath);
                    // Within a component only one change-set comment is needed, formatted with
                    // just the item name.
                    string fileComment = isFile ? FilesystemClientResources.MOVE_FILE_COMMENT : FilesystemClientResources.MOVE_FOLDER_COMMENT;
                    moveWithinComponentRequest.changeSetComment = String.Format(fileComment, versionableName); 
                    moveWithinComponentRequests[0] = moveWithinComponentRequest;
                    parms.moveWithinComponentRequests = moveWithinComponentRequests; 
                }
                // The handlers are set after the branch, so both request kinds carry the caller's
                // pending-changes, out-of-sync and sandbox-update choices.
                parms.pendingChangesDilemmaHandler = changeDilemmaHandler;
                parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
                parms.sandboxUpdateDilemmaHandler = updateInstruction;
                MoveFoldersInWorkspaceResultDTO moveResultDTO = restClient.postMoveVersionablesInWorkspace(
                   parms, new SubProgressMonitor(monitor, 4));
                return moveResultDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the service to pair a deletion with an addition in the sandbox, converting rooted
        /// paths to sandbox-relative ones first. Of 5 units, 1 goes to the client, 1 to each path
        /// and 2 to the post.
        /// </summary>
        public void CombineDeleteAdd(String copyFileArea, String oldName, String newName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_moving_resources, 5);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));

                if (ResilientPath.IsPathRooted(oldName) == true)
                {
                    // Unlike the array Move, the conversion here gets a one-unit sub-monitor.
                    oldName = GetSandboxPath(copyFileArea, oldName, new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    // The unit is reported even when no conversion is needed, so progress adds up
                    // the same way whichever branch runs.
                    monitor.Worked(1);
                }
                if (ResilientPath.IsPathRooted(newName) == true)
                {
                    newName = GetSandboxPath(copyFileArea, newName, new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    monitor.Worked(1);
                }
                ParmsCombineDeleteAdd parms = new ParmsCombineDeleteAdd();
                parms.sandboxPath = copyFileArea;
                parms.deletion = oldName;
                parms.addition = newName;
                // The old name is sent as the deletion and the new name as the addition.
                restClient.postCombineDeleteAdd(parms, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        /**
	 * Get baselines from parms
	 * 
	 * @param parmsBaseline
	 * @param monitor
	 * 
	 * @return GetBaselinesDTO
	 */
        public GetBaselinesDTO GetBaselines(ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            // Posts a caller-built baseline query. Of 12 units, 1 is reported up front, 2 go to
            // getting a client not bound to any sandbox and 8 to the post. The last unit is
            // reported in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
            try
            {
                monitor.Worked(1);
                return FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postGetBaselines(
                                        parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /**
         * Get baselines from a repository. If a baseline is contained in multiple repositories, then a separate instance will
         * be returned for each repository.
         * 
         * @param repository
         * @param baselineIds
         * @param monitor
         * 
         * @return GetBaselinesDTO
         */
        public GetBaselinesDTO GetBaselines(ITeamRepository repository, List<string> baselineIds, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
            try
            {
                monitor.Worked(1);
                ParmsGetBaselines parms = new ParmsGetBaselines();
                // The repository URL comes from the repository's connection info. The id list is
                // copied to an array, and a null list throws before the post.
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.baselineItemIds = baselineIds.ToArray();
                return FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postGetBaselines(
                                        parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /**
         * Gets the latest baseline on a stream or repository
         * @param repository
         * @param workspaceID
         * @param componentID
         * @param monitor
         * @return the GetBaselinesDTO with the latest baseline, or null
         */
        public GetBaselinesDTO GetBaselines(ITeamRepository repository, string workspaceID, string componentID, IProgressMonitor monitor)
        {
            // Queries the baselines of one component, scoped to a workspace when workspaceID is
            // given. Progress is split the same way as in the other overloads.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
            try
            {
                monitor.Worked(1);
                ParmsGetBaselines parms = new ParmsGetBaselines();
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.componentItemId = componentID;
                parms.workspaceItemId = workspaceID;

                /* only need the latest baseline, received sorted from service */
                if (workspaceID != null)
                {
                    // With no workspace id, max stays unset, so the query returns the component's
                    // repository baselines without that limit.
                    parms.max = 1;
                }

                return FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postGetBaselines(
                                        parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /**
         * Gets the latest baseline on a stream or repository via the PrepareSync Service
         * 
         * @param repository
         * @param workspaceID
         * @param componentID
         * @param cfa
         * @param monitor
         * @return the BaselineDTO with the latest baseline, or null
         */
        public BaselineDTO GetLatestBaselineInWorkspace(ITeamRepository repository, string workspaceID, string componentID, string cfa, IProgressMonitor monitor)
        {
            // Delegates with the repository's connection URI in place of the repository object.
            return GetLatestBaselineInWorkspace(repository.ConnectionInfo.RepositoryURI,
                    workspaceID, componentID, cfa, monitor);
        }

        /**
         * Gets the latest baseline on a stream or repository via the PrepareSync Service
         * @since 1.0
         * 
         * @param repositoryUrl
         * @param workspaceID
         * @param componentID
         * @param cfa
         * @param monitor
         * @return the BaselineDTO with the latest baseline, or null
         */
        public BaselineDTO GetLatestBaselineInWorkspace(string repositoryUrl, string workspaceID, string componentID, string cfa, IProgressMonitor monitor)
        {
            // Returns the latest baseline of a component, either in the workspace or, failing
            // that, in the repository. Of 20 units, 1 is reported up front, 2 go to the
            // sandbox-bound client and 8 to each post. The fallback post takes another 8, and the
            // last unit is reported in finally. When the workspace query answers, only 12 units
            // are reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 20);
            try
            {
                monitor.Worked(1);
                ParmsGetBaselines parms = new ParmsGetBaselines();
                parms.repositoryUrl = repositoryUrl;
                parms.componentItemId = componentID;
                parms.workspaceItemId = workspaceID;
                // only need the latest baseline, received sorted from prepare sync service
                parms.max = 1;

                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance
                                .GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                BaselineHistoryEntryDTO[] entries = restClient.postGetBaselines(parms, new SubProgressMonitor(monitor, 8)).BaselineHistoryEntriesInWorkspace;
                // Keeps the entry with the strictly greatest DeliveryDate above zero, so ties keep
                // the earliest one. For example, dates 5, 9, 9 select the first entry dated 9.
                // Entries dated zero or below are never chosen, and a non-null empty array yields
                // null without falling back.
                long latestDeliveryDate = 0L;
                BaselineDTO latestBaseline = null;
                if (entries != null)
                {
                    foreach (BaselineHistoryEntryDTO entry in entries)
                    {
                        long deliveryDate = entry.DeliveryDate;
                        if (deliveryDate > latestDeliveryDate)
                        {
                            latestBaseline = entry.Baseline;
                            latestDeliveryDate = deliveryDate;
                        }
                    }
                }
                else
                {
                    // The fallback repeats the query with no workspace and no max. It returns the
                    // baseline only when exactly one comes back. Two or more baselines, or none,
                    // give null.
                    ParmsGetBaselines parmsRepo = new ParmsGetBaselines();
                    parmsRepo.repositoryUrl = repositoryUrl;
                    parmsRepo.componentItemId = componentID;
                    parmsRepo.workspaceItemId = null;
                    BaselineDTO[] repoBaselines = restClient.postGetBaselines(parmsRepo, new SubProgressMonitor(monitor, 8)).BaselinesInRepository;
                    return (repoBaselines != null && repoBaselines.Length == 1) ? repoBaselines[0] : null;
                }
                return latestBaseline;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /**
         * Get the baseline hierarchy in the workspace via the PrepareSync Service
         * @param parms
         * @param monitor
         * @return BaselineDTO
         */
        public BaselineDTO GetBaselineHierarchy(ParmsBaseline parms, IProgressMonitor monitor)
        {
            // Posts a hierarchy request through a client not bound to any sandbox, with the same
            // 1/2/8/1 split of 12 units as GetBaselines.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
            try
            {
                monitor.Worked(1);
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2))
                                .postBaselineHierarchy(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public List<WorkspaceComponentDTO> RefreshComponentsForWorkspace(ITeamRepository repository, string workspaceID, IProgressMonitor monitor)
        {
            // Both this method and GetComponentsForWorkspace end in the same request, because the
            // bool overload always asks GetWorkspaceDetails with refreshRepo set to true.
            return GetComponentsForWorkspace(repository, workspaceID, true /*refresh*/, monitor);
        }

        /**
         * Get the workspace components in the workspace
         * 
         * @param repository
         * @param workspaceID
         * @param monitor
         * @return
         */
        public List<WorkspaceComponentDTO> GetComponentsForWorkspace(ITeamRepository repository, string workspaceID, IProgressMonitor monitor)
        {
            return GetComponentsForWorkspace(repository, workspaceID, false /*refresh*/, monitor);
        }
        
        /**
         * Get the workspace components in the workspace
         * 
         * @param repository
         * @param workspaceID
         * @param refresh not used; the workspace is always retrieved from the repository
         * @param monitor
         * @return
         */
        public List<WorkspaceComponentDTO> GetComponentsForWorkspace(ITeamRepository repository, string workspaceID, bool refresh, IProgressMonitor monitor)
        {
            // Of 12 units, 1 is reported up front, 8 go to fetching the workspace details and 1 is
            // reported in finally. The other 2 are never reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
            try
            {
                monitor.Worked(1);

                // The details are fetched with refreshRepo true and compact false, and the
                // components are read from the result.
                WorkspaceDetailsDTO workspaceDetails = GetWorkspaceDetails(repository, workspaceID, true /* refreshRepo */, false /* compact */, new SubProgressMonitor(monitor, 8));
                if (workspaceDetails != null)
                {
                    WorkspaceComponentDTO[] components = workspaceDetails.Components;
                    // Callers always get a new list, never null. It is empty when the details are
                    // null or have no components, and otherwise holds a copy of the components
                    // array.
                    if (components != null && components.Length > 0)
                    {
                        List<WorkspaceComponentDTO> list = new List<WorkspaceComponentDTO>();
                        list.AddRange(components);
                        return list;
                    }
                }
                return new List<WorkspaceComponentDTO>();
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
