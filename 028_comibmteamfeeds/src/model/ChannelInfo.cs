namespace com.ibm.team.feeds.model
{
    /// <summary>Where a channel belongs: the repository, project area and team area it was made for.</summary>
    public class ChannelInfo
    {
        public Level Level { get; set; }
        public string RepositoryId { get; set; }
        public string RepositoryName { get; set; }
        public string ProjectAreaId { get; set; }
        public string TeamAreaId { get; set; }
    }
}
