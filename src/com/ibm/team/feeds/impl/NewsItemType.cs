namespace com.ibm.team.feeds.impl
{
    /// <summary>What a NewsItemWrapper node stands for: a news item, or a piece of its expanded content.</summary>
    public enum NewsItemType
    {
        NEWSITEM,
        FRAME,
        ITEM_HEADING,
        ITEM_PARAGRAPH
    }
}
