namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Represents the channel info in a form that can be easily serialized
    /// </summary>
    public class PersistedEventChannelInfo
    {
        /// <summary>
        /// Create a new persisted channel info, with the RTC specific properties
        /// </summary>
        public PersistedEventChannelInfo(string id, string pArea, string url)
        {
            // Values are stored as given, with no null or format check, so callers must supply the
            // identifiers the repository expects.
            ChannelId = id;
            ProjectAreaId = pArea;
            // All three properties have private setters, so an instance cannot change after
            // construction.
            RepositoryUrl = url;
        }

        /// <summary>
        /// Channel Id property.
        /// </summary>
        public string ChannelId { get; private set; }

        /// <summary>
        /// ProjectArea Id property.
        /// </summary>
        public string ProjectAreaId { get; private set; }

        /// <summary>
        /// Repository url property.
        /// </summary>
        public string RepositoryUrl { get; private set; }
    }
}
