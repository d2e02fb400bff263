namespace com.ibm.team.feeds.notifications
{
    /// <summary>The notifications manager used until a host sets its own.</summary>
    public class DefaultNotificationsManager : INotificationsManager
    {
    }
}
