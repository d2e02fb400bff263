namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    /// <summary>
    /// Both limits are per request: 256 change set ids, and 512 ids across workspaces, snapshots
    /// and baselines together.
    /// </summary>
    public class ParmsGetChangeSetLocations : IParameterWrapper {
        /*  max number of changeset ids */
        public const int MAX_CHANGESETS = 256;

        /*  max number of target ids (snapshots, workspaces, and baselines) */
        public const int MAX_TARGETS = 512;

        public String[] changeSetItemIds;
        public String[] workspaceItemIds;
        public String[] snapshotItemIds;
        public String[] baselineItemIds;
        /// <summary>
        /// Boxed Boolean, so it can be null.
        /// </summary>
        public Boolean includePorts;
    }
}
