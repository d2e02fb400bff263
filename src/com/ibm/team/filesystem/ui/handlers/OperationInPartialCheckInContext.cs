/*
 * Before a check-in or deliver runs, gathers the outgoing changes of the selected tree items and
 * warns, with an OK/Cancel dialog, about added or deleted files in controlled projects that are
 * not part of what gets committed. PreRunOperation clears and refills the shared dilemma lists.
 * GetPartialDeliverList maps the added and deleted repository paths into the copy file area as OS
 * paths and drops those already covered. GetUnmarkedResources keeps only the files whose
 * containing projects are all absent from the commit. Control and SetContext must both be set
 * before PreRunOperation, because the warning path reads PendingChanges and the tree item list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers {
    public class OperationInPartialCheckInContext : OperationContext {
        /// <summary>
        /// Reused across runs: PreRunOperation clears its three lists each time, so results from an
        /// earlier operation never leak into the next one.
        /// </summary>
        public PartialDeliverDilemma dilemma;
        /// <summary>
        /// Set only by SetContext; stays null when the input is not exactly a
        /// List&lt;PCTreeItem&gt;.
        /// </summary>
        private List<PCTreeItem> treeitems = null;
        private AbstractPendingChangesControl control = null;

        public OperationInPartialCheckInContext()
            : base(){
            this.dilemma = new PartialDeliverDilemma();
        }

        public PendingChangesControl PendingChanges
        {
            get;
            private set;
        }

        /// <summary>
        /// The field is assigned before the type check, so a rejected value still replaces the
        /// stored control while PendingChanges becomes null and an exception is thrown.
        /// </summary>
        public AbstractPendingChangesControl Control {
            set {
                this.control = value;
                PendingChanges = this.control as PendingChangesControl;
                if (PendingChanges == null) {
                    RTCTrace.Msg(TraceLevel.Error, "OperationInPartialCheckInContext: The context passed wasn't a PendingChangesControl");
                    throw new TeamRepositoryException(FilesystemUIResources.InvalidOperationContext);
                }
            }
        }

        /// <summary>
        /// The `as` cast turns any other input type, including other IList implementations, into
        /// null instead of throwing.
        /// </summary>
        public override void SetContext(Object input) {
            treeitems = (input as List<PCTreeItem>);
        }

        ///
        /// return true to execute the operation; return false to cancel
        /// 
        public override Boolean PreRunOperation(AbstractOperation operation, OperationCommandHandler handler) {
            RTCTrace.Msg(TraceLevel.Info, "Executing OperationInPartialCheckInContext.PreRunOperation()...");

            // Without these clears, a second run would append to the lists left over from the
            // previous run.
            dilemma.FileList.Clear();
            dilemma.AdditionList.Clear();
            dilemma.DeletionList.Clear();

            // The cleared lists are read back below as the outgoing changes of the selected items.
            TreeItemsUtil.GetOutgoingChanges(dilemma, treeitems);
            // Only additions and deletions can leave files outside the committed projects, so
            // edits alone never trigger the warning.
            if (dilemma.AdditionList.Count == 0 && dilemma.DeletionList.Count == 0)
                return true;

            List<String> unmarkedResources = GetPartialDeliverList();
            // OK proceeds, Cancel aborts, and any other dialog result falls through to the final
            // return true; Cancel is the default button.
            if (unmarkedResources.Count != 0) {
                MessageBoxResult result = MessageDialog.DetailedOkCancel(control,
                        handler.ActionTitle, FilesystemUIResources.PartialDeliverWarning, String.Join("\n", unmarkedResources.ToArray()),
                        MessageBoxResult.Cancel);
                if (result == MessageBoxResult.OK)
                    return true;
                else if (result == MessageBoxResult.Cancel)
                    return false;
            }

            return true;
        }

        ////  Returns items that will be committed other than projects in the merge solution.
        private List<String> GetPartialDeliverList() {
            List<String> unmarkedResources = new List<String>();
            if (PendingChanges.FilterProjects != null)
            {
                ////  filter out the projects actually part of the merge solution
                IList<String> itemsToCommitOutsideMergeSolution = this.PendingChanges.FilterProjects(new List<String>(this.dilemma.FileList));

                ////  Compute added resources, deleted resources and project files of selected changes.
                ////  Don't need to distinguish between project files added/removed though since that doesn't require builds.

                List<String> addDelList = new List<String>();
                // Additions and deletions are merged into one list, since either kind can affect a
                // build in the same way.
                addDelList.AddRange(this.dilemma.AdditionList);
                addDelList.AddRange(this.dilemma.DeletionList);

                // Without a copy file area the repository paths cannot be mapped to disk, so no
                // warning is raised.
                String cfa = SyncCache.Instance.GetCopyFileArea();
                if (String.IsNullOrEmpty(cfa))
                    return new List<String>();
                List<String> osAddDelList = new List<String>();
                foreach (String repoPath in addDelList)
                {
                    //  ignore .jazzignore - no build impact
                    if (repoPath.Contains(".jazzignore"))
                        continue;
                    // Invalid repository paths and OS paths that fail validation are skipped
                    // without any error.
                    if (!ResilientPath.ValidateRepositoryPath(repoPath))
                        continue;
                    String osPath = FilesystemClient.DefaultInstance.GetOSPath(cfa, repoPath, null);
                    if (ResilientPath.ValidateFilePath(osPath))
                        osAddDelList.Add(osPath);
                }

                List<String> itemsOutsideProjectToCommit = new List<String>();

                // A change to the solution file itself means the whole solution is being
                // committed, so nothing is reported as left out.
                if (SolutionIncluded(osAddDelList))
                    return itemsOutsideProjectToCommit;

                // A file is treated as covered when its directory text occurs inside any committed
                // project path; for example, C:\ws\App\Foo.cs has directory C:\ws\App, which
                // occurs in C:\ws\App\App.csproj.
                if (itemsToCommitOutsideMergeSolution.Count > 0)
                {
                    foreach (String file in osAddDelList)
                    {
                        bool isProj = false;
                        String fileDir = ResilientPath.GetDirectoryName(file);
                        foreach (String changedFile in itemsToCommitOutsideMergeSolution)
                        {
                            if (changedFile.Contains(fileDir))
                            {
                                isProj = true;
                                break;
                            }
                        }
                        if (!isProj)
                            itemsOutsideProjectToCommit.Add(file);
                    }
                    // When every changed file is covered by a committed project, there is nothing
                    // to warn about.
                    if (itemsOutsideProjectToCommit.Count == 0)
                        return itemsOutsideProjectToCommit;

                    unmarkedResources = GetUnmarkedResources(itemsToCommitOutsideMergeSolution, itemsOutsideProjectToCommit);
                }
                else
                {
                    // When no project files are being committed, every mapped path is checked
                    // against its containing projects.
                    unmarkedResources = GetUnmarkedResources(itemsToCommitOutsideMergeSolution, osAddDelList);
                }
            }
            else
                return unmarkedResources;

            return unmarkedResources;
        }

        /// <summary>
        /// Compares each path with the solution file name using ResilientPath.Equals; returns false
        /// when there are no SCM functions or no solution is open.
        /// </summary>
        private bool SolutionIncluded(List<String> addDelList) {
            IScmFunctions scmFunctions = this.PendingChanges.GetIScmFunctions();
            if (scmFunctions != null) {
                String solution = scmFunctions.GetSolutionFileName();
                if (solution == null)
                    return false;
                foreach (String path in addDelList) {
                    if (ResilientPath.Equals(solution, path))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A file is reported only if at least one controlled project contains it and none of those
        /// projects has an empty file name, is an existing directory, or equals one of projList;
        /// files in no controlled project are never reported.
        /// </summary>
        private List<String> GetUnmarkedResources(IList<String> projList, List<String> resourceList) {
            List<String> result = new List<String>();

            IScmFunctions scmFunctions = this.PendingChanges.GetIScmFunctions();
            if (scmFunctions == null)
                return result;

            foreach (String aFile in resourceList) {
                IList<Microsoft.VisualStudio.Shell.Interop.IVsHierarchy> holders = scmFunctions.GetControlledProjectsContainingFile(aFile);

                if (holders != null && holders.Count > 0) {
                    bool hasNulls = false;
                    bool hasFolders = false;
                    bool hasMatch = false;

                    foreach (Microsoft.VisualStudio.Shell.Interop.IVsHierarchy project in holders)
                    {
                        String projFile = scmFunctions.GetProjectFileName(project, true);
                        if (string.IsNullOrEmpty(projFile))
                            hasNulls = true;
                        else if (ResilientPath.ValidateDirectoryPath(projFile) && System.IO.Directory.Exists(projFile))
                            hasFolders = true;
                        else
                        {
                            foreach (String changedFile in projList)
                            {
                                if (ResilientPath.Equals(projFile, changedFile))
                                    hasMatch = true;
                            }
                        }
                    }

                    if (!hasNulls && !hasFolders && !hasMatch)
                        result.Add(aFile);
                }
            }

            return result;
        }
    }
}
