/*
 * Shows the change set history of one component in one workspace or stream. ComputeResult fetches
 * the component history, then loads the workspace named in that history's context, so the
 * description can be worded differently for a stream and a workspace. It hands back the input's
 * own component wrapper for the rows. Both column flags are on, so the added-by and date-added
 * values filled in by the base class are shown. IsEqual matches on component and repository only,
 * while Equals also requires the same workspace.
 */
using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
 
namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    public class ChangeSetsFromComponent : ChangeSetResultInput
    {
 
        public ChangeSetsFromComponent(ComponentWrapper wrapper)
            : base(wrapper)
        {
        }
 
        public override bool ShowAddedByColumn
        {
            get
            {
                return true;
            }
        }
 
        public override bool ShowDateAddedColum
        {
            get
            {
                return true;
            }
        }
 
        protected override ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository,
            out ComponentWrapper componentWrapper, out String description, IProgressMonitor monitor)
        {
            ComponentWrapper cw = wrapper as ComponentWrapper;
            // 5 units: 4 for the history fetch and 1 for the workspace lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, 5);
            try
            {
 
                string workspaceItemId = cw.WorkspaceId;
                ComponentSyncDTO dto = cw.DescribingDTO as ComponentSyncDTO;
                // When the base class switched to the target repository, that repository's URI
                // differs from the wrapper's URL, and the sync DTO's incoming workspace id is used
                // with it instead of the wrapper's workspace id.
                if (dto != null && !cw.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI) && !String.IsNullOrEmpty(dto.TargetIncomingWorkspaceItemId))
                {
                    workspaceItemId = dto.TargetIncomingWorkspaceItemId;
                }
 
                ScmClient client = ScmClient.DefaultInstance;
                ScmComponentHistory componentHistory = client.GetComponentHistory(repository, workspaceItemId, cw.ComponentId, new SubProgressMonitor(monitor, 4));
                // The description names the workspace found in the history's context item, which
                // is fetched by a separate call.
                WorkspaceDTO workspaceDto = client.GetWorkspace(repository, componentHistory.Context.ItemId, new SubProgressMonitor(monitor, 1));
                if (workspaceDto.Workspace.Stream)
                {
                    description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromComponent_description_stream, cw.ComponentName, workspaceDto.Workspace.Name);
                }
                else{
                	description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromComponent_description, cw.ComponentName, workspaceDto.Workspace.Name);
                }
                // Every row is tied to the same component wrapper this input was constructed with.
                componentWrapper = cw;
                return componentHistory.HistoryEntries;
            }
            finally
            {
                monitor.Done();
            }
        }
 
        /// <summary>
        /// Looser than Equals: the workspace is ignored, so the same component in a different
        /// workspace of the same repository still matches here.
        /// </summary>
        public override bool IsEqual(IHistoryInput input)
        {
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromComponent)
            {
                ChangeSetsFromComponent wrapper = input as ChangeSetsFromComponent;
                ComponentWrapper newComp = Wrapper as ComponentWrapper;
                ComponentWrapper existingComp = wrapper.Wrapper as ComponentWrapper;
                if (existingComp == null || newComp == null)
                {
                    return false;
                }
                return (newComp.ComponentId.Equals(existingComp.ComponentId) && newComp.RepositoryURL.Equals(existingComp.RepositoryURL));
            }
            return false;
        }
 
 
        /// <summary>
        /// Same test as IsEqual, but the workspace ids must match as well.
        /// </summary>
        public override bool Equals(Object obj)
        {
            IHistoryInput input = obj as IHistoryInput;
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromComponent)
            {
                ChangeSetsFromComponent wrapper = input as ChangeSetsFromComponent;
                ComponentWrapper newComp = Wrapper as ComponentWrapper;
                ComponentWrapper existingComp = wrapper.Wrapper as ComponentWrapper;
                if (existingComp == null || newComp == null)
                {
                    return false;
                }
                return (newComp.ComponentId.Equals(existingComp.ComponentId) && newComp.RepositoryURL.Equals(existingComp.RepositoryURL) && newComp.WorkspaceId.Equals(existingComp.WorkspaceId));
            }
            return false;
        }
    }
 
}
