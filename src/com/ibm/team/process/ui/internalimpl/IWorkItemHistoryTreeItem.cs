namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a work item history node contributed to the Team Artifacts tree; the tree shows it
    /// with the WorkItemHistoryObjectDataTemplate.
    /// </summary>
    public interface IWorkItemHistoryTreeItem
    {
    }
}
