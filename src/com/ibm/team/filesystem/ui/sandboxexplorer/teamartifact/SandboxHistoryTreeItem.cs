using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    /// <summary>The kinds of node in the sandbox list: a group of sandboxes, a sandbox, an internal sandbox.</summary>
    public enum SandboxHistoryTreeItemType
    {
        Normal,
        SANDBOX,
        INTERNAL_SANDBOX
    }

    /// <summary>A node of the sandbox list; a sandbox node's handle is its SandboxWorkingCopy.</summary>
    public class SandboxHistoryTreeItem : TreeItem
    {
        public SandboxHistoryTreeItem(string name, SandboxHistoryTreeItemType type, TreeItem parent, object handle)
            : base(name, null, parent, handle)
        {
            Type = type;
        }

        public SandboxHistoryTreeItemType Type { get; private set; }
    }
}
