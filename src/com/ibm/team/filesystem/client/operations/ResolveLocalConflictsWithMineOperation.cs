/*
 * Resolves a batch of local conflicts by asking the default FilesystemClient to treat them as
 * merged. Run takes the cfa, sandbox path and workspace from the first artifact in the list and
 * adds one component/versionable pair per artifact. It then attaches the external auto-resolve
 * settings and passes the request to Resolve with eight of its ten progress units.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    public class ResolveLocalConflictsWithMineOperation : AbstractOperation
    {
        /// <summary>
        /// Its elements are treated as sharing one cfa, sandbox and workspace, since only the first
        /// element's values for these reach the request.
        /// </summary>
        private readonly List<LocalConflictArtifact> conflictArtifactList;

        public ResolveLocalConflictsWithMineOperation(List<LocalConflictArtifact> conflictArtifactList)
        {
            this.conflictArtifactList = conflictArtifactList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveAsMergedOperation_progress, 10);

            // Precondition: the list holds at least one artifact; an empty list throws here,
            // before any request is built.
            LocalConflictArtifact localChangeArtifact = conflictArtifactList[0];
            string cfa = localChangeArtifact.componentArtifact.workspaceArtifact.cfa;
            string sandboxPath = localChangeArtifact.conflict.SandboxPath;

            // One entry per artifact in list order; duplicates are not merged, so the same
            // versionable can appear twice.
            ParmsLocalConflictToResolve[] parmsLocalConflicts = new ParmsLocalConflictToResolve[conflictArtifactList.Count];
            int count = 0;
            try
            {
                foreach (LocalConflictArtifact conflictArtifact in conflictArtifactList)
                {
                    ParmsLocalConflictToResolve parmsChange = new ParmsLocalConflictToResolve();
                    parmsChange.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
                    parmsChange.versionableItemId = conflictArtifact.conflict.VersionableItemId;
                    parmsLocalConflicts[count++] = parmsChange;
                }
                             
                ParmsResolveLocalConflicts parms = new ParmsResolveLocalConflicts();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl =  localChangeArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = localChangeArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.sandboxPath = sandboxPath;
                parms.localConflictsToResolve = parmsLocalConflicts;
                // The external auto-resolve settings are read when Run executes, so the values in
                // effect at that moment are sent.
                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                Resolve(cfa, parms, new SubProgressMonitor(monitor, 8));

                return true;
            }
            finally
            {
                monitor.Done(); 
            }
        }

        /// <summary>
        /// Public so a caller holding an already built request can skip Run's assembly. It adds no
        /// progress handling of its own and passes the monitor straight to the client.
        /// </summary>
        public void Resolve(string cfa, ParmsResolveLocalConflicts parms, IProgressMonitor monitor)
        {
            
            FilesystemClient.DefaultInstance.ResolveLocalConflictsAsMerged(cfa, parms, monitor);
        }
    }
}
