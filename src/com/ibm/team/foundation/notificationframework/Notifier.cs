namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// A target of notifications: the NotificationManager hands it every event a trigger lets
    /// through. Name is what the trigger settings list shows.
    /// </summary>
    public abstract class Notifier
    {
        public string Name { get; set; }

        public string Id { get; protected set; }

        public abstract void notify(string eventCategoryId, string eventTypeId, string triggerId, NotificationInfo notification);
    }
}
