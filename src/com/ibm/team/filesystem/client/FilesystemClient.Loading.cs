/*
 * Builds request parameters for loading a workspace into a sandbox, validating such a load,
 * loading one file, checking out-of-sync items, reading sandbox load rules and deleting
 * workspaces, and passes them to the filesystem REST client that FSServiceInterfaceManager
 * returns. Most public methods share one shape: begin work on the caller's monitor with a fixed
 * total, give slices of it to SubProgressMonitors for the client lookup, the parameter building
 * and the REST call, then call Done() in a finally block. Folder-based loads and validations go
 * through EvaluateLoadParms. When no folders are given, it asks ScmClient for every component's
 * root folders through GetAllRootFoldersInWorkspace. Load-rule loads fill a ParmsLoadRule instead.
 * Load, validation, sync and load-rule requests each carry a newly built UpdateSandboxDilemma
 * instruction.
 */
namespace com.ibm.team.filesystem.client
{
    using com.ibm.team.filesystem.client.resources;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.common;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.load;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.rest.client.dilemma;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm;
    using com.ibm.team.scm.dto;
    using com.ibm.team.repository;
    using com.ibm.team.foundation.core.status;
    using com.ibm.team.foundation.core;

    public partial class FilesystemClient
    {
        /// <summary>
        /// Checks a folder-based load without performing it. The folder selection is built the same
        /// way as for LoadWorkspace, through EvaluateLoadParms, but the workspace is not activated
        /// first, and no preserve flags are set.
        /// </summary>
        public LoadEvaluationDTO ValidateLoadWorkspace(string copyFileArea,
            ITeamRepository repository,
            string workspaceItemId,
            FoldersInComponent[] foldersToLoad,
            string sandboxSubfolder,
            IProgressMonitor monitor)
        {
            // The sub-monitors use 1 + 2 + 2 = 5 of the 8 units, and Done() accounts for the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 8);
            try
            {
                // The REST client is looked up per sandbox path, so copyFileArea decides which
                // client handles the request.
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // A null foldersToLoad makes EvaluateLoadParms gather every component's root
                // folders, which is the slowest part of this method.
                ParmsLoad parmsLoad = EvaluateLoadParms(copyFileArea, repository, workspaceItemId, foldersToLoad, sandboxSubfolder, new SubProgressMonitor(monitor, 2));
                // The evaluation DTO from the client is returned as is. An exception from the
                // lookup, evaluation or post propagates after the finally block runs.
                return client.postValidateLoadCFA(parmsLoad, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                // Runs on success and on exception, so the caller's monitor is always completed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Validates a load described by a load-rule file stored in the repository, named by its
        /// component and file item ids. No folder evaluation takes place, so only 1 + 2 of the 5
        /// units go to sub-monitors.
        /// </summary>
        public LoadEvaluationDTO ValidateLoadFromLoadRule(string copyFileArea,
           ITeamRepository repository,
           string workspaceItemId,
           string componentItemId,
           string loadRuleFileItemId,
           IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 5);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // The rule is tied to the sandbox path and to the workspace on the repository's
                // URI. No subFolder is set, so the rule applies relative to the sandbox root.
                ParmsLoadRule parmsLoadRule = new ParmsLoadRule
                {
                    sandboxPath = copyFileArea,
                    workspace = new ParmsWorkspace
                    {
                        repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                        workspaceItemId = workspaceItemId
                    },
                    componentItemId = componentItemId,
                    loadRuleFileItemId = loadRuleFileItemId
                };
                // A fresh dilemma handler is built for each request. Its Instruction answers
                // sandbox-update prompts raised during validation.
                var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                // The ParmsLoad carries only the rule and the handler. Folder and versionable
                // selections stay unset because the rule decides what is loaded.
                ParmsLoad parmsLoad = new ParmsLoad
                {
                    loadRule = parmsLoadRule,
                    sandboxUpdateDilemmaHandler = updateDilemmaHandler
                };
                // Same validation call as the folder-based overload; only the shape of ParmsLoad
                // differs.
                return client.postValidateLoadCFA(parmsLoad, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Validates a load whose rule file lives on the local disk. localLoadRuleFilePath fills
        /// loadRuleFile, and the component and file item ids stay unset.
        /// </summary>
        public LoadEvaluationDTO ValidateLoadFromLoadRule(string copyFileArea,
            ITeamRepository repository,
            string workspaceItemId,
            string localLoadRuleFilePath,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 5);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // Unlike the three-argument LoadWorkspace overload, no loadRuleFileContents are
                // set here, only the path.
                ParmsLoadRule parmsLoadRule = new ParmsLoadRule
                {
                    sandboxPath = copyFileArea,
                    workspace = new ParmsWorkspace
                    {
                        repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                        workspaceItemId = workspaceItemId
                    },
                    loadRuleFile = localLoadRuleFilePath
                };
                // A separate instruction object is made for this request, just as in the other
                // overload.
                var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                ParmsLoad parmsLoad = new ParmsLoad
                {
                    loadRule = parmsLoadRule,
                    sandboxUpdateDilemmaHandler = updateDilemmaHandler
                };
                // 2 of the 5 units go to the post; with 1 for the client, Done() completes the
                // remaining 2.
                return client.postValidateLoadCFA(parmsLoad, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Convenience overload for a plain folder load.
        /// </summary>
        public LoadResultDTO LoadWorkspace(string copyFileArea,
            ITeamRepository repository, string workspaceItemId,
            FoldersInComponent[] foldersToLoad,
            IProgressMonitor monitor)
        {
            // Defaults are: local changes not preserved, file timestamps not preserved, and a null
            // subfolder, so items land relative to the sandbox root. A null foldersToLoad still
            // means every root folder of every component.
            return LoadWorkspace(copyFileArea, repository, workspaceItemId,
                foldersToLoad, false, false, null, monitor);
        }

        /// <summary>
        /// Loads selected folders of a workspace into the sandbox. The workspace is activated
        /// first, then the folder selection is evaluated, and the caller's flags are set on the
        /// result before the load is posted.
        /// </summary>
        public LoadResultDTO LoadWorkspace(string copyFileArea,
           ITeamRepository repository,
           string workspaceItemId,
           FoldersInComponent[] foldersToLoad,
           bool preserveLocalChanges,
		   bool preserveFileTimestamps,
           string sandboxSubfolder,
           IProgressMonitor monitor)
        {
            // The work adds up as 1 for the client, 1 to activate, 2 to evaluate and 10 to load,
            // which is exactly 14.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_loading_workspace, 14);
            try
            {
                // Client lookup takes the first of the 14 units.
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // This ParmsWorkspace is only used for activation; EvaluateLoadParms builds its
                // own copy for the load parameters.
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceItemId;
                ParmsActivate parmsActivate = new ParmsActivate();
                parmsActivate.workspaces = new ParmsWorkspace[] { parmsWorkspace };
                // The workspace is activated in the sandbox's client before the load parameters
                // are built. Cancellation is checked right after, before any folder evaluation
                // starts.
                client.postActivate(parmsActivate, new SubProgressMonitor(monitor, 1));
                ProgressMonitorUtil.CheckCancel(monitor);
                // 2 units cover evaluation, including the root-folder lookup when foldersToLoad is
                // null.
                ParmsLoad parmsLoad = EvaluateLoadParms(copyFileArea, repository, workspaceItemId,
                    foldersToLoad, sandboxSubfolder, new SubProgressMonitor(monitor, 2));
                // These flags are set here because EvaluateLoadParms returns a ParmsLoad that
                // leaves them unset.
                parmsLoad.preserveLocalChanges = preserveLocalChanges;
				parmsLoad.preserveFileTimestamps = preserveFileTimestamps;
                // The load itself takes 10 of the 14 units, the largest share of the progress bar.
                return client.postLoadCFA(parmsLoad, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Loads through a load rule taken from one of two sources, chosen by
        /// useRemoteLoadRuleFile. This overload calls no BeginWork or Done, and its sub-monitors of
        /// 1, 1 and 10 units are taken directly from the caller's monitor.
        /// </summary>
        public LoadResultDTO LoadWorkspace(string copyFileArea,
            ITeamRepository repository,
            string workspaceItemId,
            bool useRemoteLoadRuleFile,
            string localLoadRuleFile,
            string loadLoadRuleFileContent,
            string componentItemId,
            string loadRuleFileItemId,
            string sandboxSubfolder,
            bool preserveLocalChanges,
            IProgressMonitor monitor)
        {
            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace
            {
                repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                workspaceItemId = workspaceItemId
            };
            ParmsActivate parmsActivate = new ParmsActivate
            {
                workspaces = new ParmsWorkspace[] { parmsWorkspace }
            };
            // As in the folder overload, the workspace is activated before the load, and
            // cancellation is checked before the rule is built.
            client.postActivate(parmsActivate, new SubProgressMonitor(monitor, 1));
            ProgressMonitorUtil.CheckCancel(monitor);
			
            // The same ParmsWorkspace instance used for activation is reused on the rule.
            // sandboxSubfolder becomes the rule's subFolder, so a null value means the sandbox
            // root.
            ParmsLoadRule parmsLoadRule = new ParmsLoadRule();
            parmsLoadRule.workspace = parmsWorkspace;
            parmsLoadRule.sandboxPath = copyFileArea;
            parmsLoadRule.subFolder = sandboxSubfolder;

            // Only one source is sent. A remote rule is named by its component and file item ids,
            // and a local one by its path and contents. The unused pair is left unset.
            if (useRemoteLoadRuleFile)
            {
                parmsLoadRule.componentItemId = componentItemId;
                parmsLoadRule.loadRuleFileItemId = loadRuleFileItemId;
            }
            else
            {
                parmsLoadRule.loadRuleFile = localLoadRuleFile;
                parmsLoadRule.loadRuleFileContents = loadLoadRuleFileContent;
            }
            
            // The handler is created after the rule source is chosen; it does not depend on that
            // choice.
            var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
            
            // Only preserveLocalChanges is passed on; this overload has no timestamp flag.
            ParmsLoad parmsLoad = new ParmsLoad
            {
                loadRule = parmsLoadRule,
                sandboxUpdateDilemmaHandler = updateDilemmaHandler,
                preserveLocalChanges = preserveLocalChanges
            };
            // The load DTO is returned directly. Exceptions propagate to the caller with no
            // cleanup in this method.
            return client.postLoadCFA(parmsLoad, new SubProgressMonitor(monitor, 10));
        }

        /// <summary>
        /// Loads one file at a given state into the sandbox and reports per-file outcomes twice.
        /// The raw DTO goes to the out parameter, and a MultiStatus summarises it.
        /// </summary>
        public MultiStatus LoadFile(string copyFileArea,
            ITeamRepository repository,
            string componentId,
            string fileItemId,
            string fileStateId,
            ParmsLocalChangeDilemmaHandler localChangeDilemmaHandler,
            out LoadFileOperationResultDTO result,
            IProgressMonitor monitor)
        {
            // result is cleared first so the out parameter is assigned even if the client lookup
            // or the post throws.
            result = null;
            // 14 units are declared, but only 1 + 3 go to sub-monitors; Done() completes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_loading_file, 14);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // The request names one file item and the exact state to load. The type is fixed
                // to "file", so this path is not used for folders.
                ParmsLoadFileRequest loadFileRequest = new ParmsLoadFileRequest
                {
                    componentItemId = componentId,
                    versionableItemId = fileItemId,
                    versionableItemStateId = fileStateId,
                    versionableItemType = "file"
                };
                var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                // toLoad holds exactly one request, built just above.
                ParmsLoadFiles op = new ParmsLoadFiles();
                op.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                op.toLoad = new ParmsLoadFileRequest[] { loadFileRequest };
                op.sandboxUpdateDilemmaHandler = updateDilemmaHandler;
                // The caller's local-change handler is passed through unchanged, next to the fresh
                // sandbox-update handler.
                op.localChangeDilemmaHandler = localChangeDilemmaHandler;
                // result is assigned before statuses are built, so the caller gets the DTO even if
                // building the MultiStatus fails later.
                result = client.postLoadFiles(op, new SubProgressMonitor(monitor, 3));
                MultiStatus multiStatus = new MultiStatus(FilesystemClientResources.FilesystemClient_error_loading_file);
                // Every file result becomes a status, whatever its severity. An error MultiStatus
                // is returned even when the load succeeds, so callers must inspect its children.
                // If FileResults is null, the MultiStatus comes back with no children.
                if (result.FileResults != null)
                {
                    foreach (LoadFileResultDTO fileResult in result.FileResults)
                    {
                        Severity severity;
                        // The server severity is an int. Any value other than ERROR, WARNING or
                        // CANCEL, including unknown codes, maps to INFO.
                        switch (fileResult.FailureStatus.Severity)
                        {
                            case (int)KnownSeverity.ERROR: severity = Severity.ERROR;
                                break;
                            case (int)KnownSeverity.WARNING: severity = Severity.WARNING;
                                break;
                            case (int)KnownSeverity.CANCEL: severity = Severity.CANCEL;
                                break;
                            default: severity = Severity.INFO;
                                break;
                        }
                        // Each child keeps the result's failure message with the mapped severity.
                        // For example, a file result of severity WARNING becomes a WARNING child.
                        multiStatus.Add(new Status(severity, fileResult.FailureStatus.Message));
                    }
                }
                // The MultiStatus has one child per entry in FileResults, in the same order.
                return multiStatus;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This overload loads relative to the sandbox root, with no subfolder.
        /// </summary>
        static private ParmsLoad EvaluateLoadParms(string copyFileArea,
            ITeamRepository repository,
            string workspaceItemId,
            FoldersInComponent[] foldersToLoad,
            IProgressMonitor monitor)
        {
            // A null subfolder later makes the versionable branch keep each entry's own
            // RelativePath.
            return EvaluateLoadParms(copyFileArea, repository, workspaceItemId,
                foldersToLoad, null, monitor);
        }

        /// <summary>
        /// Turns a list of FoldersInComponent into a ParmsLoad. Entries that name folders become
        /// component-versionable selections, and entries that name one versionable become
        /// versionable selections. The returned object holds those arrays and a dilemma handler,
        /// and callers set preserve flags on it afterwards.
        /// </summary>
        static private ParmsLoad EvaluateLoadParms(string copyFileArea,
            ITeamRepository repository,
            string workspaceItemId,
            FoldersInComponent[] foldersToLoad,
            string sandboxSubfolder,
            IProgressMonitor monitor)
        {
            // With a null selection this uses 1 + 8 of the 10 units. Otherwise only 1 is reported,
            // and Done() completes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 10);
            try
            {
                // One unit is reported before the possibly long root-folder lookup, so progress
                // moves at once.
                monitor.Worked(1);
                // A null selection means "load everything": every root folder of every component
                // in the workspace. An empty array is not null, so it loads nothing here.
                if (foldersToLoad == null)
                {
                    foldersToLoad = GetAllRootFoldersInWorkspace(repository,
                        workspaceItemId, new SubProgressMonitor(monitor, 8));
                }
                // A single ParmsWorkspace instance is shared by every selection built in the loop.
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceItemId;
                // Separate lists keep folder selections and single-versionable selections apart
                // for the two arrays of the result.
                List<ParmsLoadComponentVersionables> componentFoldersToLoad = new List<ParmsLoadComponentVersionables>();
                List<ParmsWorkspaceComponent> parmsWorkspaceComponents = new List<ParmsWorkspaceComponent>();
		List<ParmsLoadVersionable> versionablesToLoad = new List<ParmsLoadVersionable>();

                foreach (FoldersInComponent foldersInComponent in foldersToLoad)
                {
                    // Branch order matters. A non-empty FolderItemIds wins even if
                    // VersionableItemId is also set. An empty array counts the same as null, so
                    // the entry falls through to the versionable or whole-component case.
                    if (foldersInComponent.FolderItemIds != null && foldersInComponent.FolderItemIds.Length > 0)
                    {
                        // One selection per component carries all of that component's folder ids
                        // together.
                        ParmsLoadComponentVersionables parmsLoadFolder = new ParmsLoadComponentVersionables();
                        parmsLoadFolder.sandboxPath = copyFileArea;
                        parmsLoadFolder.workspace = parmsWorkspace;
                        parmsLoadFolder.componentItemId = foldersInComponent.ComponentItemId;
                        parmsLoadFolder.folderItemIds = foldersInComponent.FolderItemIds;
                        // Here sandboxSubfolder is used as given, including null, unlike the
                        // versionable branch, which falls back to the entry's RelativePath.
                        parmsLoadFolder.relativeLoadPath = sandboxSubfolder;
                        componentFoldersToLoad.Add(parmsLoadFolder);
                    }
                    else if (foldersInComponent.VersionableItemId != null)
                    {
                        // This branch loads one item. For example, an entry with empty
                        // FolderItemIds and VersionableItemId "v1" lands here with v1's type and
                        // name.
                        ParmsLoadVersionable parmsLoadVersionable = new ParmsLoadVersionable();
                        parmsLoadVersionable.sandboxPath = copyFileArea;
                        parmsLoadVersionable.workspace = parmsWorkspace;
                        parmsLoadVersionable.componentItemId = foldersInComponent.ComponentItemId;
                        parmsLoadVersionable.versionableItemId = foldersInComponent.VersionableItemId;
                        parmsLoadVersionable.versionableItemType = foldersInComponent.VersionableItemType;
                        // A non-empty sandboxSubfolder overrides each entry's own RelativePath.
                        // Null or "" keeps the per-entry path.
                        parmsLoadVersionable.relativeLoadPath = string.IsNullOrEmpty(sandboxSubfolder) ? foldersInComponent.RelativePath : sandboxSubfolder;
                        // AlternativeName is copied unchanged from the entry onto the request.
                        parmsLoadVersionable.alternativeName = foldersInComponent.AlternativeName;
                        versionablesToLoad.Add(parmsLoadVersionable);
                    }
                    else
                    {
                        ParmsWorkspaceComponent parmsWorkspaceComponent = new ParmsWorkspaceComponent();
                        parmsWorkspaceComponent.workspace = parmsWorkspace;
                        parmsWorkspaceComponent.componentItemId = foldersInComponent.ComponentItemId;
                        parmsWorkspaceComponents.Add(parmsWorkspaceComponent);
                    }
                }

                // Cancellation is checked after the root-folder lookup and the classification,
                // before any ParmsLoad is returned to the caller.
                ProgressMonitorUtil.CheckCancel(monitor);

                var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                
                // Both lists become arrays. A list with no entries yields an empty array, not
                // null.
                return new ParmsLoad
                {
                    componentVersionablesToLoad = componentFoldersToLoad.ToArray(),
                    versionablesToLoad = versionablesToLoad.ToArray(),
                    sandboxUpdateDilemmaHandler = updateDilemmaHandler,
                };
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the REST client which shares of the given components are out of sync with the
        /// workspace. isSingleStep decides whether out-of-sync items are loaded or the operation
        /// cancelled. Errors are traced and turned into an empty result instead of being thrown.
        /// </summary>
        public VerifyInSyncResultDTO GetOutOfSyncItems(string repositoryUrl, string workspaceItemId,
            String[] componentItemIds, bool isSingleStep, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork runs inside the try, so a failure here is also caught below. The
                // finally block then works on whatever monitor is current.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_load_outofsync, 4);
                // Only the repository URL and workspace id identify the workspace; no sandbox path
                // is sent.
                ParmsWorkspace workspace = new ParmsWorkspace();
                ParmsOutOfSyncInstructions parmsOutOfSyncInstructions = new ParmsOutOfSyncInstructions();
                var updateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                ParmsVerifyInSync parmsVerifyInSync = new ParmsVerifyInSync();
                workspace.repositoryUrl = repositoryUrl;
                workspace.workspaceItemId = workspaceItemId;
                // In single-step mode out-of-sync items are loaded and local changes kept.
                // Otherwise both out-of-sync cases are set to "cancel" and local changes are not
                // preserved.
                String operation = isSingleStep ? "load" : "cancel";
                parmsOutOfSyncInstructions.outOfSyncNoPendingChanges = operation;
                parmsOutOfSyncInstructions.outOfSyncWithPendingChanges = operation;
                parmsOutOfSyncInstructions.preserveLocalChanges = isSingleStep;
                // deleteRemovedShares is only ever set to true here. When isSingleStep is false it
                // keeps its default.
                if (isSingleStep)
                {
                    parmsOutOfSyncInstructions.deleteRemovedShares = true;
                }
                // componentItemIds is passed as given, so the caller's array decides which
                // components are checked.
                parmsVerifyInSync.workspace = workspace;
                parmsVerifyInSync.componentItemIds = componentItemIds;
                parmsVerifyInSync.outOfSyncInstructions = parmsOutOfSyncInstructions;
                parmsVerifyInSync.sandboxUpdateDilemmaHandler = updateDilemmaHandler;
                // Ticks are 1 for the client, 2 for the call, and 1 from the finally block, which
                // adds up to the 4 declared in BeginWork.
                return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1))
                .getVerifyInSync(parmsVerifyInSync, new SubProgressMonitor(monitor, 2));
            }
            catch (Exception ex)
            {
                // The message and the full exception text are traced separately at Warning level.
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while fetching out of sync items: \n");
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                // Any failure returns an object whose OutOfSyncShares is null, so callers must
                // treat null shares as a possible failure.
                return new VerifyInSyncResultDTO()
                {
                    OutOfSyncShares = null
                };
            }
            finally
            {
                // This tick runs on the success path and on the caught-exception path, before
                // Done().
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns one FoldersInComponent per component in the workspace, with the item ids of that
        /// component's root entries. It tries a single batch call first and falls back to one
        /// lookup per component if that call throws.
        /// </summary>
        private static FoldersInComponent[] GetAllRootFoldersInWorkspace(ITeamRepository repository,
            string workspaceItemId,
            IProgressMonitor monitor)
        {
            // 8 units are split as 2 for the batch call, or 1 + 1 for the fallback; Done()
            // completes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_root_folders, 8);

            // The list is shared by the try and catch blocks, which is why batch entries added
            // before a failure survive into the fallback.
            List<FoldersInComponent> folderList = new List<FoldersInComponent>();
            ScmClient scmClient = ScmClient.DefaultInstance;
            try
            {
                // This is the batch path. It makes one call for all root entries, grouped by
                // component.
                foreach (ComponentizedFolderEntryReport entryReport
                    in scmClient.GetBatchChildEntriesForRoot(repository, workspaceItemId,
                    new SubProgressMonitor(monitor, 2)))
                {
                    // Each report holds the entries directly under one component's root.
                    FolderEntry[] entries = entryReport.Report.Entries;
                    // A component with no root entries is still added, using the single-argument
                    // constructor. EvaluateLoadParms then sees null FolderItemIds for it.
                    if (entries != null && entries.Length > 0)
                    {
                        // Capacity is preset to the entry count, since every entry yields exactly
                        // one id.
                        List<string> folderItemIds = new List<string>(entries.Length);
                        foreach (FolderEntry entry in entries)
                        {
                            // Only the item id of each entry is kept; names and types are dropped.
                            folderItemIds.Add(entry.Value.ItemId);
                        }
                        // For example, a component with root folders a and b becomes one
                        // FoldersInComponent holding both ids.
                        folderList.Add(new FoldersInComponent(entryReport.Component.ItemId, folderItemIds.ToArray()));
                    }
                    else
                    {
                        folderList.Add(new FoldersInComponent(entryReport.Component.ItemId));
                    }
                }
            }
            catch (Exception)
            {
                // This is the fallback path when the batch call throws. It lists components and
                // then queries each one's "/" children one by one. Any entries already added by
                // the batch loop stay in folderList, so a component can appear twice if the
                // failure happens part way through.
                RTCTrace.Msg(TraceLevel.Warning, "Repository server is not updated to version 1.0.1, will use slower APIs to evaluate component folders");
                // The fallback starts by listing every component the workspace holds.
                Component[] components = scmClient.GetComponentsByWorkspace(repository, workspaceItemId,
                    new SubProgressMonitor(monitor, 1));
                // One unit of the outer monitor is split per component, so progress advances
                // evenly as components are queried.
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 1);
                // One tick per component. With zero components the sub-monitor begins with 0 work
                // and the loop is skipped.
                subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_getting_component_folders, components.Length);
                // Components are queried one at a time, so the fallback makes one call per
                // component.
                foreach (Component component in components)
                {
                    // This lists the component's root ("/") children in the workspace. Only those
                    // direct children become folder ids.
                    Versionable[] componentFolders = scmClient.GetVersionableForPath(repository, "Workspace",
                        workspaceItemId, component.ItemId, "/", false, new SubProgressMonitor(subMonitor, 1)).Children;
                    // Only direct children of "/" are used; nested folders are reached by loading
                    // these parents.
                    if (componentFolders != null && componentFolders.Length > 0)
                    {
                        List<string> folderItemIds = new List<string>(componentFolders.Length);
                        foreach (Versionable folder in componentFolders)
                        {
                            folderItemIds.Add(folder.ItemId);
                        }
                        folderList.Add(new FoldersInComponent(component.ItemId, folderItemIds.ToArray()));
                    }
                    else
                    {
                        // As in the batch path, an empty component is still listed, so
                        // EvaluateLoadParms gets an entry for it.
                        folderList.Add(new FoldersInComponent(component.ItemId));
                    }
                }
                // Done is called only after all components are queried; if a query throws, the
                // exception propagates and the outer finally still runs.
                subMonitor.Done();
            }
            finally
            {
                // The outer monitor is completed on the batch path, on the fallback path, and when
                // the fallback throws.
                monitor.Done();
            }

            // Order follows the batch reports or the component list, whichever path ran.
            return folderList.ToArray();
        }

        /// <summary>
        /// Asks the REST client for load rules derived from the sandbox at copyFileArea, optionally
        /// scoped to a workspace. 1 + 3 of the 5 units go to sub-monitors.
        /// </summary>
        public SandboxLoadRulesResultDTO CreateLoadRule(String copyFileArea,
            String workspaceItemId,
            String repositoryUri,
            IProgressMonitor monitor)
        {
            try
            {
                // BeginWork is inside the try, so the finally block calls Done on the monitor it
                // returns.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                FilesystemClientResources.Creating_Load_Rule_Progress, 5);

                // The client is chosen by the sandbox path, as in the load methods.
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                var parmSandboxLoadRules = new ParmsSandboxLoadRules();
                parmSandboxLoadRules.sandboxPath = copyFileArea;
                // A new sandbox-update handler is attached here too, even though the request only
                // reads load rules.
                parmSandboxLoadRules.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;  
                // The workspace is attached only when both the id and the URI are given. If either
                // is null, the load rules are derived from the sandbox alone.
                if(workspaceItemId != null && repositoryUri != null)
                {
                    parmSandboxLoadRules.workspace = new ParmsWorkspace
                    {
                        workspaceItemId = workspaceItemId,
                        repositoryUrl = repositoryUri,
                    };
                }
                // The DTO returned by getSandboxLoadRules is passed back without changes.
                return client.getSandboxLoadRules(parmSandboxLoadRules, new SubProgressMonitor(monitor, 3));
            }
            finally
            {
                monitor.Done();
            }
        }    

        /// <summary>
        /// Deletes a workspace or stream with no peer, wrapping the full overload in its own
        /// progress task.
        /// </summary>
        public void DeleteWorkspace(ITeamRepository repository, String workspaceId,
            String workspaceName, bool isStream, IProgressMonitor monitor)
        {
            // The task label names the workspace. For a stream the stream label replaces it,
            // formatted with the same name.
            string taskName = String.Format(FilesystemClientResources.FilesystemClient_operation_delete_workspace, workspaceName);
            if (isStream)
            {
                taskName = String.Format(FilesystemClientResources.FilesystemClient_operation_delete_stream, workspaceName);
            }
            // 1 unit before, 8 to the inner call and 1 in the finally give the 10 declared here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 10);
            try
            {
                monitor.Worked(1);
                // The work adds up as 1 before, 8 for the delete and 1 in the finally, which is
                // the 10 declared in BeginWork.
                DeleteWorkspace(repository, workspaceId, workspaceName, String.Empty, isStream, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Deletes a workspace or stream, and optionally a peer workspace in the same request.
        /// </summary>
        public void DeleteWorkspace(ITeamRepository repository, String workspaceId,
            String workspaceName, String peerWorkspaceId, bool isStream, IProgressMonitor monitor)
        {
            string taskName = String.Format(FilesystemClientResources.FilesystemClient_operation_delete_workspace, workspaceName);
            if (isStream)
            {
                taskName = String.Format(FilesystemClientResources.FilesystemClient_operation_delete_stream, workspaceName);
            }
            // The work adds up as 1 + 1 for the client + 4 for the post + 1 in the finally = 7.
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 7);
            try
            {
                monitor.Worked(1);
                // This lookup passes no sandbox path, unlike the load methods.
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance
                    .GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
                // The workspace is addressed by the repository's URI and workspaceId;
                // workspaceName is used only for the progress label.
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceId;
                ParmsDeleteWorkspace parmsDeleteWorkspace = new ParmsDeleteWorkspace();
                parmsDeleteWorkspace.workspace = parmsWorkspace;

                ParmsWorkspace parmsPeerWorkspace = new ParmsWorkspace();
                // A peer is sent only for a non-null, non-empty id. The short overload passes
                // String.Empty, so it never deletes a peer.
                if (peerWorkspaceId != null && peerWorkspaceId != String.Empty)
                {
                    parmsPeerWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    parmsPeerWorkspace.workspaceItemId = peerWorkspaceId;
                    parmsDeleteWorkspace.peerWorkspace = parmsPeerWorkspace;
                }
                // The delete takes 4 of the 7 units. Any exception from it propagates after the
                // finally block runs.
                client.postDeleteWorkspace(parmsDeleteWorkspace, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                // The final unit and Done run whether or not the delete succeeded.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
