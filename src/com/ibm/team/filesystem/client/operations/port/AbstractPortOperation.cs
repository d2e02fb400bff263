/*
 * Base for port operations: it fixes the repository, workspace and component ids at construction
 * and creates four dilemma objects with their own defaults. Subclasses read these objects in Run,
 * and callers may replace or adjust them before running.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations.port
{
    public abstract class AbstractPortOperation : AbstractOperation
    {
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public UpdateDilemma UpdateDilemma { get; set; }

        /// <summary>
        /// These can only be set inside this class, so the ids stay as passed to the constructor.
        /// </summary>
        protected string RepositoryUrl { get; private set; }
        protected string WorkspaceId { get; private set; }
        protected string ComponentId { get; private set; }

        public AbstractPortOperation(string repositoryUrl, string workspaceId, string componentId)
        {
            RepositoryUrl = repositoryUrl;
            WorkspaceId = workspaceId;
            ComponentId = componentId;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            UpdateDilemma = new UpdateDilemma();
        }
    }
}
