/*
 * Works out whether the solution currently open in Visual Studio loads content from a given
 * workspace, and optionally from given components. ArePartOfOpenSolution runs
 * SelectionContainsOpenProjects through a blocking OperationRunner. That step collects the
 * solution and project file paths, asks the filesystem client for their shares, and hands the list
 * to IsPartOfSolutionResult. The callback stores the list in sharesInSolution, which the caller
 * then scans. The result is null if the run was cancelled, true on a matching share, and false
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers {
    public class SolutionToComponentMapper {
        private readonly IScmFunctions scmFunctions;
        /// <summary>
        /// Written only by the runner callback; reset at the start of each check so that a
        /// cancelled run leaves it null.
        /// </summary>
        private List<ShareDTO> sharesInSolution = null;

        public SolutionToComponentMapper(IScmFunctions scmFunctions) {
            this.scmFunctions = scmFunctions;
        }

        public bool? ArePartOfOpenSolution(string cfa, string workspaceItemId,
                List<string> componentItemIds, IProgressViewer viewer)
        {
            // Without this reset, a cancelled run would reuse the shares from the previous call.
            sharesInSolution = null;

            // evaluate the files open in the solution to see if it includes the workspace specified
            new OperationRunner<string, List<ShareDTO>>(viewer) {
                // The field is read right after Run, so the run is made blocking.
                IsBlocking = true
            }
            .Run(SelectionContainsOpenProjects, cfa, IsPartOfSolutionResult);

            if (sharesInSolution == null) {
                return null;
            }
            foreach (ShareDTO share in sharesInSolution) {
                if (share.ContextItemId.Equals(workspaceItemId)) {
                    // A null component list matches any component of the workspace; for example,
                    // with a share (W, C1), the list [C2] gives false while null gives true.
                    if (componentItemIds == null || componentItemIds.Contains(share.ComponentItemId)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With no solution open, returns an empty list, which ArePartOfOpenSolution turns into
        /// false; projects without a file name are skipped.
        /// </summary>
        private List<ShareDTO> SelectionContainsOpenProjects(string cfa,
                IProgressMonitor monitor) {

            List<String> files = new List<string>();
            List<ShareDTO> areOpen = new List<ShareDTO>();
            string solutionFilename = scmFunctions.GetSolutionFileName();
            if (solutionFilename != null) {
                files.Add(solutionFilename);
                foreach (var project in scmFunctions.GetLoadedControllableProjects()) {
                    string projFile = scmFunctions.GetProjectFileName(project);
                    if (projFile != null) {
                        files.Add(projFile);
                    }
                }

                ResourcePropertiesDTO[] result =
                    FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPaths(
                        cfa, files.ToArray(), false /*include candidates*/, monitor);

                if (result != null && result.Length > 0) {
                    foreach (ResourcePropertiesDTO props in result) {
                        // Files outside any share have a null Share and are left out.
                        ShareDTO share = props.Share;
                        if (share != null) {
                            areOpen.Add(share);
                        }
                    }
                }
            }

            return areOpen;
        }

        private void IsPartOfSolutionResult(String argument,
                List<ShareDTO> result,
                Boolean isCanceled,
                Exception exception) {

            // Cancellation leaves sharesInSolution null, which ArePartOfOpenSolution reports as
            // null.
            if (isCanceled) {
                return;
            }

            // A failure is logged and treated as "no shares", so the answer becomes false instead
            // of being cancelled.
            if (exception != null) {
                RTCTrace.Msg(TraceLevel.Warning,
                        "Problem while evaluating files open in solution: " + exception);
                result = new List<ShareDTO>();
            }
            this.sharesInSolution = result;
        }
    }
}
