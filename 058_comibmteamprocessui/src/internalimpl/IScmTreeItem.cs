namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a source control node contributed to the Team Artifacts tree; the tree shows it with
    /// the ScmNodeDataTemplate.
    /// </summary>
    public interface IScmTreeItem
    {
    }
}
