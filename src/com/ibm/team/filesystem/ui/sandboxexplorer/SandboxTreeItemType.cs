namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>The kinds of node in the Sandbox Explorer: the sandbox, its folders and files.</summary>
    public enum SandboxTreeItemType
    {
        SANDBOX,
        FOLDER,
        FILE
    }
}
