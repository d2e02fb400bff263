namespace com.ibm.team.feeds.model
{
    /// <summary>Selects the label provider a channel's items are shown with (stored by name in feeds.prefs).</summary>
    public enum FeedTypes
    {
        DEFAULT,
        USER_FEED
    }
}
