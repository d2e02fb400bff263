using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.changeset;
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// An operation to create a change set.
    /// </summary>
    public class CreateChangeSetOperation : AbstractOperation
    {
        #region Fields
        /// <summary>
        /// Each entry gets its own request, so a list of n components makes n server calls in
        /// order.
        /// </summary>
        private readonly List<ComponentArtifact> componentArtifactList;
        #endregion



        #region Properties
        /// <summary>
        /// Get the list of results.
        /// </summary>
        public List<CreateResultDTO> Result { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Construct with a list of components to create change sets in.
        /// </summary>
        /// <param name="componentArtifactList">List of components to create change sets in.</param>
        public CreateChangeSetOperation(List<ComponentArtifact> componentArtifactList)
        {
            this.componentArtifactList = componentArtifactList;
            // Result is cleared at the start of each Run, so it only holds the results of the
            // latest run.
            Result = new List<CreateResultDTO>();
        }

        #endregion

        #region Operation Overrides

        /// <summary>
        /// Runs operation to create a current change set for each component
        /// </summary>
        /// <param name="monitor">Progress monitor.</param>
        /// <returns>True if the operation completed successfully.</returns>
        public override bool Run(IProgressMonitor monitor)
        {
            // Each component is weighted 10 ticks: 2 before the cancel check and 8 for the create
            // call. For example, 4 components give 40 ticks. A null list throws here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CreateChangeSetOperation_progress, 10 * componentArtifactList.Count);
            Result.Clear();
            // cfa holds the artifact currently being processed. It is passed to the create call
            // for that component.
            String cfa = null;
            try
            {
                foreach (ComponentArtifact componentArtifact in componentArtifactList)
                {
                    cfa = componentArtifact.cfa;
                    monitor.Worked(2);
                    ProgressMonitorUtil.CheckCancel(monitor);
                    ParmsCreateChangeSet parmsCreateChangeSet = new ParmsCreateChangeSet();
                    parmsCreateChangeSet.workspace = new ParmsWorkspace();
                    parmsCreateChangeSet.workspace.repositoryUrl = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parmsCreateChangeSet.workspace.workspaceItemId = componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    parmsCreateChangeSet.componentItemId = componentArtifact.component.ComponentItemId;
                    // current = true asks for the new change set to become the current one for its
                    // component in the workspace.
                    parmsCreateChangeSet.current = true;
                    // On cancel or exception the loop stops, and Result keeps the change sets
                    // already created.
                    Result.Add(FilesystemClient.DefaultInstance.CreateChangeSet(cfa, parmsCreateChangeSet, new SubProgressMonitor(monitor, 8)));

                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion
    }
}
