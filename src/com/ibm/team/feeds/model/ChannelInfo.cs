namespace com.ibm.team.feeds.model
{
    /// <summary>
    /// Where a channel belongs: the repository, project area and team area it was made for.
    /// Ids not given are empty (feeds.prefs stores every one of them).
    /// </summary>
    public class ChannelInfo
    {
        public Level Level { get; set; }
        public string RepositoryId { get; set; } = string.Empty;
        public string RepositoryName { get; set; } = string.Empty;
        public string ProjectAreaId { get; set; } = string.Empty;
        public string TeamAreaId { get; set; } = string.Empty;
    }
}
