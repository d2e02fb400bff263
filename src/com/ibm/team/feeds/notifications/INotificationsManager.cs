namespace com.ibm.team.feeds.notifications
{
    /// <summary>
    /// Shows feed notifications to the user. The host sets its own (FeedsAndNotificationsEnvironment);
    /// outside a host the DefaultNotificationsManager stands.
    /// </summary>
    public interface INotificationsManager
    {
    }
}
