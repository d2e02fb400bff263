namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a contributed Team Artifacts node whose children are dropped on collapse and computed
    /// again (through the mediator's node-expanded event) on the next expand.
    /// </summary>
    public interface IRecalculableChildrenTATreeItem
    {
    }
}
