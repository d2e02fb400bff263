/*
 * Offers Resume when all selected change sets are suspended and share one workspace and
 * repository. The nested operation first gets a copy file area, then rebuilds workspace, component
 * and change set artifacts from the wrappers. It then runs the sync ResumeOperation, sharing the
 * progress 10/90 between the two steps. SuspendedOfOneWorkspace is also used by
 * DiscardSuspendedChangeSetMenuContribution.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Resume on suspended change sets (all of one workspace): the change sets become active in
    /// their workspace again. The daemon is reached through any copy file area.
    /// </summary>
    public class ResumeChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            List<ChangeSetWrapper> changeSets = OperationMenuCommandHandler.SelectedAll<ChangeSetWrapper>(selection);
            if (changeSets == null || !SuspendedOfOneWorkspace(changeSets))
            {
                return;
            }
            result.Add(OperationMenuCommandHandler.CreateMenuItem(selection, ScmUIResources.RESUME_MENU, MenuGroup.OBJECT_MODIFICATION, 60,
                () => new ResumeSuspendedOperation(changeSets)));
        }

        /// <summary>
        /// True only if every item is suspended, has a workspace, and matches the first item's
        /// workspace and repository URL. For example, two suspended sets in workspace W of
        /// repository R give true; adding one from workspace V gives false. An empty list gives
        /// true, because the loop body never runs.
        /// </summary>
        internal static bool SuspendedOfOneWorkspace(List<ChangeSetWrapper> changeSets)
        {
            foreach (ChangeSetWrapper cs in changeSets)
            {
                if (cs.ContextHint != WrapperContext.SUSPENDED || cs.WorkspaceId == null
                    || cs.WorkspaceId != changeSets[0].WorkspaceId || cs.RepositoryURL != changeSets[0].RepositoryURL)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adapts the wrappers into the artifact graph that ResumeOperation expects, and runs it.
        /// </summary>
        private class ResumeSuspendedOperation : AbstractOperation
        {
            private readonly List<ChangeSetWrapper> changeSets;

            public ResumeSuspendedOperation(List<ChangeSetWrapper> changeSets)
            {
                this.changeSets = changeSets;
            }

            public override bool Run(IProgressMonitor monitor)
            {
                // The first 10 units of progress cover getting a copy file area, which is used
                // only to reach the daemon.
                string cfa = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));
                // The workspace is taken from the first change set. The selection check makes sure
                // all of them share it.
                WorkspaceSyncDTO workspace = new WorkspaceSyncDTO { RepositoryUrl = changeSets[0].RepositoryURL, WorkspaceItemId = changeSets[0].WorkspaceId };
                WorkspaceArtifact workspaceArtifact = new WorkspaceArtifact(cfa, workspace);
                List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
                foreach (ChangeSetWrapper cs in changeSets)
                {
                    // Each change set gets its own component artifact, all under the one workspace
                    // artifact.
                    ComponentArtifact component = new ComponentArtifact(workspaceArtifact, new ComponentSyncDTO { ComponentItemId = cs.ComponentId, ComponentName = cs.ComponentName });
                    // The wrapper's own sync DTO is used when it has one. Otherwise a minimal DTO
                    // with just the change set and component ids is built.
                    ChangeSetSyncDTO changeSet = cs.ChangeSetDTO ?? new ChangeSetSyncDTO { ChangeSetItemId = cs.ChangeSetId, ComponentItemId = cs.ComponentId };
                    artifacts.Add(new ChangeSetArtifact(component, changeSet, ArtifactStatus.Suspended));
                }
                // The remaining 90 units go to the resume. Its result is returned unchanged.
                return new ResumeOperation(artifacts).Run(new SubProgressMonitor(monitor, 90));
            }
        }
    }
}
