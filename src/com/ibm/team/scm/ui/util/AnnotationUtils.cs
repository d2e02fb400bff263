/*
 * Builds per-line annotation (blame) data for a file. BeginAnnotate resolves the repository and
 * runs GetBlames on a non-blocking OperationRunner that reports to the status bar and passes its
 * result to OnRunCompleted. TestAnnotation runs the same GetBlames synchronously on the caller's
 * monitor. GetBlames resolves a file path if none was given, either from the local sandbox or by
 * fetching the version from the server. It then asks the server for per-line change set ids,
 * recomputes them against the local content for local files, and resolves all change sets in one
 * request. It flattens the result into eight entries per line.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Windows;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client.internalimpl;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.client.rest.parameters;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.rest.client.sync;
using System.Runtime.InteropServices;
using System.CodeDom;
using com.ibm.team.scm.common;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.annotation;


namespace com.ibm.team.scm.ui.util
{
    public partial class AnnotationUtils
    {
        private const int NUMBER_OF_PRINT_COLUMNS = 8;
        private static AnnotationUtils instance;

        public static AnnotationUtils Instance
        {
            get
            {
                // Created on first access and reused afterward, so all callers share one instance
                // together with its two fields below.
                return instance ?? (instance = new AnnotationUtils());
            }
        }

        /// <summary>
        /// Gets the file path.  The path may not exist.
        /// </summary>
        /// <param name="repository">The team repository object</param>
        /// <param name="wrapper">The file item wrapper object</param>
        /// <param name="isRemote">Whether the file is a remote file</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The file path</returns>
        public static string GetFilePath(ITeamRepository repository, FileItemWrapper wrapper, bool isRemote, IProgressMonitor monitor)
        {
            // Remote files are fetched from the server. Local files are looked up in the sandbox
            // and fall back to the same server fetch, so an empty result means neither route
            // produced a path.
            return isRemote ?
                GetPathForRemoteFile(repository, wrapper, monitor)
                : GetPathForLocalFile(wrapper, monitor); 
        }

        Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame previousFrame = null;
        com.ibm.team.foundation.ui.annotation.IAnnotationServiceProvider previousService = null;

        public void BeginAnnotate(DependencyObject parent, FileItemWrapper wrapper, String filePath, bool isRemoteFile, CommandHandler historyCommandHandler)
        {
            // A null wrapper is traced and ignored without starting any background work or
            // reporting to the user.
            if (wrapper == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Wrapper is null, can not proceed with annotation. FilePath: " + filePath);
                return;
            }

            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

            // An unknown repository URL ends the request silently, with no trace message.
            if (repository == null)
            {
                return;
            }

            // FilePath may be null here, in which case GetBlames resolves it. Parent and Command
            // are never read by GetBlames.
            ParmsAnnotation parms = new ParmsAnnotation
            {
                Repository = repository,
                FilePath = filePath,
                IsRemoteFile = isRemoteFile,
                Wrapper = wrapper,
                Parent = parent,
                Command = historyCommandHandler,
            };
            DoAnnotationInBackground(parms);
        }

        #region Annotation helper methods 
        private void DoAnnotationInBackground(ParmsAnnotation parms)
        {
            // This is the dispatcher of the calling thread; the progress viewer is bound to it, so
            // status-bar updates are made on the thread that started the annotation.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            new OperationRunner<ParmsAnnotation, IList<String>>(new VsStatusbarProgressViewer(dispatcher, ScmUIResources.Annotating_File))
            {
                // Because IsBlocking is false, Run returns before GetBlames finishes. Its result,
                // or a failure such as InvalidPathException, is delivered later through
                // OnRunCompleted.
                IsBlocking = false
            }.Run(GetBlames, parms, OnRunCompleted);
        }

        /// <summary>
        /// Returns false only when the repository cannot be found. Exceptions from GetBlames reach
        /// the caller. A true return can still leave result null when PrepareAnnotationData finds
        /// no file at the resolved path.
        /// </summary>
        public bool TestAnnotation(FileItemWrapper wrapper, String filePath, bool isRemoteFile, IProgressMonitor monitor, out IList<String> result)
        {
            result = null;
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            if (repository == null)
            {
                return false;
            }
            // Unlike BeginAnnotate, no Parent or Command is set, so the run has no UI context.
            ParmsAnnotation parms = new ParmsAnnotation
            {
                Repository = repository,
                FilePath = filePath,
                IsRemoteFile = isRemoteFile,
                Wrapper = wrapper
            };
            result = GetBlames(parms, monitor);
            return true;
        }
        /// <summary>
        /// Retrieve remote file containing specified fileitem version. If not available in the sandbox, then it is fetched from the server.
        /// </summary>
        /// <param name="repository">The teamrepository object</param>
        /// <param name="wrapper">The fileitemversion wrapper object</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>If the file is returned successfully it returns a string containing the file path to the RTC Temp folder. Else null.</returns>
        private static string GetPathForRemoteFile(ITeamRepository repository, FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            // A null state id is passed on unchanged when no version can be derived from the
            // wrapper.
            String stateId = GetStateIdFromWrapper(wrapper);

            return FilesystemClient.DefaultInstance.GetRemoteFile(repository, wrapper.ContextId, wrapper.ComponentId, wrapper.FileItemId, stateId, wrapper.Name, monitor);
        }

        private static string GetPathForLocalFile(FileItemWrapper wrapper, IProgressMonitor monitor)
        { 
            // Of the 10 units, 5 go to the sandbox search and 3 to the OS-path lookup. The remote
            // fallback is given this monitor directly instead of a sub-monitor.
            monitor.BeginWork(ScmUIResources.Annotating_File, 10);
            try
            {               
                FilesystemClient client = FilesystemClient.DefaultInstance;
                String cfaPath = GetCFA();
                String itemName = client.FindShareableInSandbox(cfaPath, wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId,
                    wrapper.FileItemId, "file", new SubProgressMonitor(monitor, 5));
                
                // A null share name, or an empty OS path at 318, leads to the server fetch at 324
                // of the same version.
                if (itemName != null)
                {
                    //If there's a common path, then combined with the path information, that is the absolute file path.
                    String osPath = client.GetOSPath(cfaPath, itemName, new SubProgressMonitor(monitor, 3)); 

                    if (!String.IsNullOrEmpty(osPath))
                    {
                        return osPath;
                    }
                }

                // The repository is looked up again from the wrapper's URL because this static
                // helper receives none.
                return GetPathForRemoteFile(TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL), wrapper, monitor);
            }
            finally
            {
                // Done runs on every exit, including when the remote fallback returns or throws.
                monitor.Done();
            }
        }



        /// <summary>
        /// An explicit FileItemStateId always wins. Otherwise the id is taken from the describing
        /// DTO that matches the context hint. A missing hint, or a context not listed below, yields
        /// null.
        /// </summary>
        private static string GetStateIdFromWrapper(FileItemWrapper fileItemWrapper)
        {
            if (fileItemWrapper.FileItemStateId != null)
            {
                return fileItemWrapper.FileItemStateId;
            }
            WrapperContext? oldContext = fileItemWrapper.ContextHint;

            if (oldContext != null)
            {
                switch ((WrapperContext)oldContext)
                {
                    // Each case assumes DescribingDTO has the matching type. If it does not, `as`
                    // gives null and the property read throws NullReferenceException.
                    case WrapperContext.LOCAL_CHANGE:
                        // DESCRIBING DTO -> LocalChange LocalChangeSyncDTO
                        LocalChangeSyncDTO localChange = fileItemWrapper.DescribingDTO as LocalChangeSyncDTO;
                        return localChange.TargetVersionableStateId;

                    case WrapperContext.CONFLICT:
                        // DESCRIBING DTO -> Conflict ConflictSyncDTO
                        ConflictSyncDTO conflict = fileItemWrapper.DescribingDTO as ConflictSyncDTO;
                        return conflict.ProposedContributorVersionableStateId;

                    case WrapperContext.TARGET_CONFLICT:
                        // DESCRIBING DTO -> LocalConflict LocalConflictSyncDTO
                        LocalConflictSyncDTO localConflict = fileItemWrapper.DescribingDTO as LocalConflictSyncDTO;
                        return localConflict.ProposedContributorVersionableStateId;

                    case WrapperContext.INCOMING_CHANGE:
                        // A file added by the change uses its after state. Otherwise
                        // LastMergeState is used when present, else AfterStateId; e.g.
                        // LastMergeState "s1" with AfterStateId "s2" returns "s1", and a null
                        // LastMergeState returns "s2".
                        ChangeSyncDTO changeSyncDto = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                        //if it is a added file we need the afterstatId else we need the LastMergeState stateId
                        if (changeSyncDto.AddType == true)
                        {
                            return changeSyncDto.AfterStateId;
                        }
                        return changeSyncDto.LastMergeState == null ? changeSyncDto.AfterStateId : changeSyncDto.LastMergeState;

                    case WrapperContext.OUTGOING_CHANGE:
                    // Outgoing and remote changes share the after state of the change.
                    case WrapperContext.REMOTE_CHANGE:
                        // DESCRIBING DTO -> Change ChangeSyncDTO
                        ChangeSyncDTO change = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                        return change.AfterStateId;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors the context switch of GetStateIdFromWrapper but returns the DTO's path instead
        /// of a state id. Without a context it searches the sandbox, and any exception, including a
        /// DTO of the wrong type, is traced and turned into null.
        /// </summary>
        private static string GetRelativePathFromContext(FileItemWrapper wrapper)
        {
            if (wrapper == null)
                return null;
            try
            {
                WrapperContext? oldContext = wrapper.ContextHint;

                if (oldContext != null)
                {
                    switch ((WrapperContext)oldContext)
                    {
                        case WrapperContext.LOCAL_CHANGE:
                            // DESCRIBING DTO -> LocalChange LocalChangeSyncDTO
                            LocalChangeSyncDTO localChange = wrapper.DescribingDTO as LocalChangeSyncDTO;
                            return localChange.Path;

                        case WrapperContext.CONFLICT:
                            // DESCRIBING DTO -> Conflict ConflictSyncDTO
                            ConflictSyncDTO conflict = wrapper.DescribingDTO as ConflictSyncDTO;
                            return conflict.PathHint;

                        case WrapperContext.TARGET_CONFLICT:
                            // DESCRIBING DTO -> LocalConflict LocalConflictSyncDTO
                            LocalConflictSyncDTO localConflict = wrapper.DescribingDTO as LocalConflictSyncDTO;
                            return localConflict.PathHint;

                        case WrapperContext.INCOMING_CHANGE:
                            // DESCRIBING DTO -> Change ChangeSyncDTO
                            ChangeSyncDTO incomingChange = wrapper.DescribingDTO as ChangeSyncDTO;
                            return incomingChange.PathHint;

                        case WrapperContext.OUTGOING_CHANGE:
                        case WrapperContext.REMOTE_CHANGE:
                            // DESCRIBING DTO -> Change ChangeSyncDTO
                            ChangeSyncDTO change = wrapper.DescribingDTO as ChangeSyncDTO;
                            return change.PathHint;
                    }
                }
                // The search runs without progress reporting, because this helper has no monitor.
                return FilesystemClient.DefaultInstance.FindShareableInSandbox(GetCFA(), wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId, wrapper.FileItemId, "file", new NullProgressMonitor());
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Annotation: Failed to get file path from Context " + e);
            }
            return null;
        }

        private static String GetCFA()
        {
            // The copy file area serves as the sandbox root for every share and OS-path search in
            // this class.
            return SyncCache.Instance.GetCopyFileArea();
        }

        private IList<string> GetBlames(ParmsAnnotation parms, IProgressMonitor monitor)
        {
            // The 100 units are split as 20 for path resolution, 30 for the blame query, 10 for
            // recalculation, 30 for change-set details and 10 for building the result.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.Annotating_File, 100);
            try
            {
                // First, if the absolute file path is not provided in ParmsAnnotation's FilePath parameter we will get the path from the workspace.
                if (parms.FilePath == null)
                {
                    // GetFilePath is static and needs only the repository, wrapper and remote flag
                    // from parms.
                    String filePath = GetFilePath(parms.Repository, parms.Wrapper, parms.IsRemoteFile, new SubProgressMonitor(monitor, 20));

                    if (String.IsNullOrEmpty(filePath))
                    {
                        throw new InvalidPathException(parms.Wrapper.Name); //Fail and return
                    }
                    else
                    {
                        // The resolved path is written back into parms, because
                        // InvokeBlameCalculator and PrepareAnnotationData both read it from there.
                        parms.FilePath = filePath;
                    }
                }

                // The server query needs a baseline or a workspace. If the wrapper has neither,
                // the run fails even though a path was found.
                if (parms.BaselineItemId == null && parms.WorkspaceId == null)
                {
                    throw new InvalidContextException(ScmUIResources.AnnotateCmd_FailedToAnnotate);
                }
                else
                {
                 // Second, retrieve the repo blame data.
                    ParmsGetBlame parmsGetBlame = new ParmsGetBlame
                    {
                        baselineItemId = parms.BaselineItemId,
                        workspaceItemId = parms.WorkspaceId,
                        componentItemId = (parms.WorkspaceId != null) ? parms.ComponentId : null,
                        fileItemId = parms.FileItemId
                    };
                    
                    String[] changeSetIDs = FilesystemClient.DefaultInstance.GetBlame(parmsGetBlame, parms.Repository, new SubProgressMonitor(monitor, 30));
                    
                    // Cancellation is checked between stages, so a cancel takes effect only after
                    // the current stage has finished.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Third, process the source-aware information and recalculate the blame.
                    String[] blameResults = InvokeBlameCalculator(parms, parms.Wrapper, changeSetIDs, (new SubProgressMonitor(monitor, 10)));

                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Fourth, retrieve change set details for each change set ID.
                    BlameItem[] blameItems = this.GetBlameItemsFromChangeSetIDs(parms.Repository, blameResults, new SubProgressMonitor(monitor, 30));

                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Finally, prepare the blame data to be populated in the editor.
                    return PrepareAnnotationData(blameItems, parms, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        private String[] InvokeBlameCalculator(ParmsAnnotation parms, FileItemWrapper wrapper, String[] changeSetIDs, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.Annotating_File, 10);
            try
            {
                // For remote files, or when no path is known, the server's ids are used as they
                // are.
                if (parms.IsRemoteFile || parms.FilePath == null || parms.FilePath.Length == 0)
                {
                    return changeSetIDs;
                }

                string fileBefore = parms.FilePath;
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

                // The local file is the "before" content and the repository version fetched by
                // state id is the "after" content. This fetch uses the caller's monitor instead of
                // a sub-monitor.
                string fileAfter = GetPathForRemoteFile(repository, wrapper, monitor);

                string contentBefore = string.Empty;
                string contentAfter = string.Empty;

                // A file that does not exist contributes an empty string, so the calculator still
                // runs.
                if (File.Exists(fileBefore))
                {
                    using (StreamReader reader = new StreamReader(fileBefore))
                    {
                        contentBefore = reader.ReadToEnd();
                    }
                }

                if (File.Exists(fileAfter))
                {
                    using (StreamReader reader = new StreamReader(fileAfter))
                    {
                        contentAfter = reader.ReadToEnd();
                    }
                }
                    
                // Recalculate.
                BlameCalculator sa = new BlameCalculator();
                // The recalculated ids replace the server's ids for all later steps, and are still
                // indexed by line.
                return sa.processChange(contentBefore, contentAfter, changeSetIDs);
            }
            catch (Exception e)
            {
                // Failures are traced and rethrown, so the annotation reports their cause.
                RTCTrace.Msg(TraceLevel.Error, "Exception in InvokeBlameCalculator: " + e);
                // The bare throw keeps the original stack trace in the rethrown exception.
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        private BlameItem[] GetBlameItemsFromChangeSetIDs(ITeamRepository repository, ICollection<String> changeSetIDs, IProgressMonitor monitor)
        {
            // The output array has the same length and order as the input ids, so each entry stays
            // aligned with its line.
            BlameItem[] blameItems = new BlameItem[changeSetIDs.Count];
            
            // The set removes duplicates, so each change set is requested once; e.g. 200 lines
            // coming from 3 change sets send 3 ids.
            HashSet<string> parms = new HashSet<string>(changeSetIDs);

            //avoid null pointer exception from server.
            if (parms.Contains(null))
            {
                // Null and empty entries are not sent to the server, but they keep their line
                // positions in the loop below.
                parms.Remove(null);
            }
            if (parms.Contains(String.Empty))
            {
                parms.Remove(String.Empty);
            }

            ParmsResolveChangeSet parmsResolveChangeSet = new ParmsResolveChangeSet
            {
                context = null,
                includeFoldersInChangeLists = false,
                includeChanges = false
            };

            ParmsGetChangeSets parmsGetChangeSets = new ParmsGetChangeSets
            {
                changeSetItemIds = parms.ToArray(),
                repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                settings = parmsResolveChangeSet
            };
            //Get changeset details for all given changesetIds synchronously in one shot from repository.
            ChangeSetSyncDTO[] changeSets = FilesystemClient.DefaultInstance.GetChangeSetDTOs(parmsGetChangeSets, monitor);

            //From returned details, create a dictionary with (ItemId, BlameItem) key-value pairs.
            //We will use this dictinary later to populate the display data.
            Dictionary<String, BlameItem> changeSetFromId = new Dictionary<string,BlameItem>(changeSets.Length);

            foreach (ChangeSetSyncDTO changeSet in changeSets)
            {
                // Dictionary.Add throws ArgumentException if the server returns the same change
                // set id twice.
                changeSetFromId.Add(changeSet.ChangeSetItemId, new BlameItem(changeSet));
            }

            int blameItemsIndex = 0;
            // One shared UnknownBlame instance fills every line whose id is an empty string.
            BlameItem toReturn = new UnknownBlame();

            //Iterate blameId results and lookup dictionary to prepare blameItems array containing display data.
            foreach(String blame in changeSetIDs)
            {
                // Mapping: null becomes null, empty becomes UnknownBlame, a returned id becomes
                // its BlameItem, and an id the server did not return becomes null.
                if (blame == null)
                {
                    blameItems[blameItemsIndex++] = null;
                }
                else if (blame == String.Empty)
                {
                    blameItems[blameItemsIndex++] = toReturn;
                }
                else if (changeSetFromId.ContainsKey(blame))
                {
                    blameItems[blameItemsIndex++] = changeSetFromId[blame];
                }
                else
                {
                    blameItems[blameItemsIndex++] = null;
                }
            }
            return blameItems;
        }

        /// <summary>
        /// Joins work item labels with newlines and adds none after the last one; e.g. labels "12"
        /// and "34" give "12\n34". A null or empty array gives an empty string.
        /// </summary>
        private static String GetWorkitemIDs(ChangeSetSyncDTO changeSet)
        {
            WorkItemSyncDTO[] workitems = changeSet.WorkItems;
            if (workitems != null)
            {
                StringBuilder wknLst = new StringBuilder();
                int iWk = 0;
                foreach (WorkItemSyncDTO wk in workitems)
                {
                    wknLst.Append(wk.Label);
                    if (++iWk < workitems.Length)
                        wknLst.Append("\n");
                }
                return wknLst.ToString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Prepares a flat list that contains the annotation information gathered from the repository
        /// and the local file. For each line there are eight consecutive entries, in this order:
        /// 
        ///     line number, content author, changeset UUID, formatted changeset date,
        ///     associated workitems, changeset comment, date value from the repository,
        ///     and the contents of the line.
        /// 
        ///  In case there is some issue with certain entries, those slots will be null. Please be sure to NPE-protect
        ///  when using the returned value.
        /// </summary>
        /// <param name="blameItems">The array of blame items from the repository</param>
        /// <param name="parms">The parameter set for this particular annotation run</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>List containing all annotation information for each line of code in the file, or null if the file does not exist</returns>
        private IList<String> PrepareAnnotationData(BlameItem[] blameItems, ParmsAnnotation parms, IProgressMonitor monitor)
        {
            try
            {
                String filePathIncludingName = parms.FilePath;

                // A missing file makes the method return null, not an empty list.
                if (File.Exists(filePathIncludingName))
                {
                    StreamReader reader = new StreamReader(filePathIncludingName);

                    int lineCount = 0;
                    // The capacity covers eight entries for each blame item.
                    List<String> blame = new List<string>(blameItems.Length * NUMBER_OF_PRINT_COLUMNS);

                    // No blame items give an empty list even though the file exists.
                    if (blameItems.Length == 0)
                    {
                        return blame;
                    }

                    String[] lines = File.ReadAllLines(filePathIncludingName);
                    // The row count follows the blame items, not the file. Extra file lines are
                    // left out, and extra blame items get null text.
                    for (; lineCount < blameItems.Length; lineCount++)
                    {
                        BlameItem item = blameItems[lineCount];

                        blame.Add(Convert.ToString(lineCount + 1));
                        blame.Add(item == null ? null : item.AuthorContributorName);
                        blame.Add(item == null ? null : item.ChangeSetItemId);
                        blame.Add(item == null ? null : item.LastChangeFormattedDate);
                        blame.Add(item == null ? null : item.WorkItemIds);
                        blame.Add(item == null ? null : item.ChangeSetComment);
                        // A null item yields "0" as its date, the same default that BlameItem
                        // gives when it has no change set.
                        blame.Add(item == null ? Convert.ToString(0) : item.LastChangeDate);

                        string newLine = lineCount < lines.Length ? lines[lineCount] : null;
                        blame.Add(newLine);
                    }
                    reader.Close();
                    return blame;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "I/O error occurred while printing annotations: " + e);
                // Any failure, including a property getter throwing, is rethrown with a resource
                // message and the original exception as its inner exception.
                throw new Exception(ScmUIResources.AnnotateCmd_IOReadError, e);
            }
            return null;
        }
        #endregion Annotation Helper Methods

        /// <summary>
        /// Exposes one change set's display fields as strings. Without a change set, which happens
        /// only through the protected constructor, the text fields are null and the date is "0".
        /// </summary>
        private class BlameItem
        {
            private readonly ChangeSetSyncDTO blameChangeSet;
            public BlameItem(ChangeSetSyncDTO changeSetDto)
            {
                blameChangeSet = changeSetDto;
            }

            protected BlameItem()
            {
                // protection for unknown blame
            }


            public virtual string AuthorContributorName
            {
                get { return blameChangeSet == null ? null : blameChangeSet.AuthorContributorName; }
            }

            public virtual string ChangeSetItemId
            {
                get { return blameChangeSet == null ? null : blameChangeSet.ChangeSetItemId; }
            }

            public virtual string LastChangeFormattedDate
            {
                get { return blameChangeSet == null ? null : blameChangeSet.LastChangeFormattedDate; }
            }

            public virtual string LastChangeDate
            {
                get { return blameChangeSet == null ? Convert.ToString(0) : Convert.ToString(blameChangeSet.LastChangeDate); }
            }

            public virtual string ChangeSetComment
            {
                // The comment is cut to at most 100 characters; e.g. a 250-character comment keeps
                // its first 100 characters and a 40-character one stays whole.
                get { return blameChangeSet == null ? null : blameChangeSet.ChangeSetComment.Substring(0, blameChangeSet.ChangeSetComment.Length > 100 ? 100 : blameChangeSet.ChangeSetComment.Length); }
            }

            public virtual string WorkItemIds 
            {
                get { return blameChangeSet == null ? null : GetWorkitemIDs(blameChangeSet); }
            }
        }

        /// <summary>
        /// Stands for lines whose id came back empty. Every field, the date included, is the
        /// literal "unknown_changeset", and all six getters are overridden, so the null change set
        /// in the base class is never read.
        /// </summary>
        private class UnknownBlame : BlameItem
        {
            public UnknownBlame(){}

            public override string AuthorContributorName
            {
                get { return "unknown_changeset";}
            }

            public override string ChangeSetItemId
            {
                get { return "unknown_changeset";}
            }

            public override string LastChangeFormattedDate
            {
                get { return "unknown_changeset";}
            }

            public override string LastChangeDate
            {
                get { return "unknown_changeset"; }
            }

            public override string ChangeSetComment
            {
                get { return "unknown_changeset"; }
            }

            public override string WorkItemIds
            {
                get { return "unknown_changeset"; }
            }
        }
    }
}
