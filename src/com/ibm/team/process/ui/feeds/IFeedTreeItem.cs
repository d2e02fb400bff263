namespace com.ibm.team.process.ui.feeds
{
    /// <summary>Marks the feed nodes of the Team Artifacts tree (the tree picks their template by it).</summary>
    public interface IFeedTreeItem
    {
    }
}
