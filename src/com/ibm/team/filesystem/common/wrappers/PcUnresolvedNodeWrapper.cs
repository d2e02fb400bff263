using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// The "Unresolved" node of a component in the pending changes view (the local changes not
    /// checked in yet): the component and the sandbox (copy file area) they are in.
    /// </summary>
    public class PcUnresolvedNodeWrapper : Wrapper
    {
        public PcUnresolvedNodeWrapper(string cfa, ComponentWrapper componentWrapper)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            CFA = cfa;
            ComponentWrapper = componentWrapper;
        }

        public override string RepositoryURL
        {
            get { return ComponentWrapper.RepositoryURL; }
        }

        public string CFA { get; private set; }

        public ComponentWrapper ComponentWrapper { get; private set; }
    }

    /// <summary>
    /// A folder under a component's "Unresolved" node: the folder's local changes and conflicts,
    /// its component and sandbox.
    /// </summary>
    public class PcUnresolvedFolderNodeWrapper : Wrapper
    {
        public PcUnresolvedFolderNodeWrapper(string cfa, ComponentWrapper componentWrapper, UnresolvedFolderSyncDTO folder)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            CFA = cfa;
            ComponentWrapper = componentWrapper;
            Folder = folder;
        }

        public override string RepositoryURL
        {
            get { return ComponentWrapper.RepositoryURL; }
        }

        public string CFA { get; private set; }

        public ComponentWrapper ComponentWrapper { get; private set; }

        public UnresolvedFolderSyncDTO Folder { get; private set; }
    }

    /// <summary>
    /// The "Outgoing" node of a component in the pending changes view (its outgoing change sets).
    /// </summary>
    public class PcOutgoingNodeWrapper : Wrapper
    {
        public PcOutgoingNodeWrapper(string cfa, ComponentWrapper componentWrapper)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            CFA = cfa;
            ComponentWrapper = componentWrapper;
        }

        public override string RepositoryURL
        {
            get { return ComponentWrapper.RepositoryURL; }
        }

        public string CFA { get; private set; }

        public ComponentWrapper ComponentWrapper { get; private set; }
    }
}
