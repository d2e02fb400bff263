namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a Team Artifacts node contributed by source control; the tree shows it with its SCM
    /// node template.
    /// </summary>
    public interface IScmTreeItem
    {
    }
}
