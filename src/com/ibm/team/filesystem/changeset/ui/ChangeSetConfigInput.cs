using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// What the Change Explorer is asked to show: change sets opened in a workspace or stream
    /// context, or two contexts (workspaces, streams, snapshots, baselines, operations) compared.
    /// </summary>
    public class ChangeSetConfigInput
    {
        /// <summary>
        /// The explorer sets up its input in one of two ways: it opens a list of change sets, or
        /// it compares two contexts. The names the callers of other parts use for these two ways
        /// are the same members under their names.
        /// </summary>
        public enum OpenMode
        {
            WORKSPACE,
            STREAM_CONTEXT,
            COMPARE,
            READWRITE = WORKSPACE,
            BaseSearchOn = WORKSPACE,
            CompareBaselines = COMPARE,
            COMPARE_CONTEXTS = COMPARE,
            BASELINE_AND_ONECOMPONENT = COMPARE
        }

        public string RepositoryURL { get; set; }
        public string ContextID { get; set; }
        public string ContextIDType { get; set; }
        public string[] ChangeSetIDs { get; set; }
        public bool IsInComing { get; set; }
        public OpenMode Mode { get; set; }
        public string ComponentID { get; set; }
        public string[] ComponentIDs { get; set; }
        public ParmsContext ContextA { get; set; }
        public ParmsContext ContextB { get; set; }
        public string ComponentContainerItemIdA { get; set; }
        public string ComponentContainerItemIdB { get; set; }
        public string OnlyInGroupNameA { get; set; }
        public string OnlyInGroupNameB { get; set; }
        public string WorkspaceStreamContextID { get; set; }
    }
}
