using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// The port in progress in a workspace component: the change set it brings, the change set
    /// that receives it and the changes still to resolve.
    /// </summary>
    public class CurrentPortWrapper : PortWrapper
    {
        public CurrentPortWrapper(string portItemId, ComponentWrapper componentWrapper, ChangeSetSyncDTO sourceChangeSet,
            ChangeSetSyncDTO targetChangeSet, PortChangeWrapper[] changes)
            : base(portItemId, componentWrapper, null, sourceChangeSet)
        {
            TargetChangeSet = targetChangeSet;
            Changes = changes;
        }

        /// <summary>The change set the port is applied to; may be null.</summary>
        public ChangeSetSyncDTO TargetChangeSet { get; private set; }

        /// <summary>The changes of the port; null when it has none.</summary>
        public PortChangeWrapper[] Changes { get; private set; }
    }
}
