using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A port waiting in a workspace component's accept queue: its source (usually a change set,
    /// resolved when it could be) and description.
    /// </summary>
    public class PortWrapper : Wrapper
    {
        private readonly ComponentWrapper componentWrapper;

        public PortWrapper(string portItemId, ComponentWrapper componentWrapper, string description, ChangeSetSyncDTO sourceChangeSet)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            PortItemId = portItemId;
            this.componentWrapper = componentWrapper;
            Description = description;
            SourceChangeSet = sourceChangeSet;
        }

        public override string RepositoryURL
        {
            get { return componentWrapper.RepositoryURL; }
        }

        /// <summary>The id of the port's source; may be null.</summary>
        public string PortItemId { get; private set; }

        public ComponentWrapper ComponentWrapper
        {
            get { return componentWrapper; }
        }

        /// <summary>The workspace whose accept queue holds the port.</summary>
        public WorkspaceWrapper Workspace
        {
            get { return componentWrapper.WorkspaceWrapper; }
        }

        public string Description { get; private set; }

        /// <summary>The change set the port brings; null when it could not be resolved.</summary>
        public ChangeSetSyncDTO SourceChangeSet { get; private set; }
    }
}
