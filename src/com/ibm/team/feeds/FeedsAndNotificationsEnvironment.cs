/*
 * Holds one static notifications manager for the process, creating a DefaultNotificationsManager
 * on first read unless one has already been set.
 */
using com.ibm.team.feeds.notifications;

namespace com.ibm.team.feeds
{
    public class FeedsAndNotificationsEnvironment
    {
        private static INotificationsManager manager;

        public static INotificationsManager CurrentNotificationsManager {
            get {
                if (manager == null)
                {
                    manager = new DefaultNotificationsManager();
                }
                return manager;
            }
            set { 
                // Setting null makes the next read create a new default manager.
                manager = value; 
            }
        }
    }
}
