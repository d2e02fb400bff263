namespace com.ibm.team.feeds.notifications
{
    /// <summary>The notifications manager the Visual Studio packages set for feed notifications.</summary>
    public class VisualStudioNotificationsManager : INotificationsManager
    {
    }
}
