/*
 * Default notifier that turns an incoming notification into an alert popup. It ignores
 * notifications the user triggered. It also does nothing while notifications are disabled in
 * preferences. Otherwise it runs a background operation that wraps the notification in an InfoPop
 * tagged with the trigger id. That InfoPop goes to the InfoPopManager singleton, which stacks it
 * onto a live popup or queues it for display.
 */
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.notificationframework.resources;

namespace com.ibm.team.foundation.notificationframework.alerts
{
    class AlertNotifier : Notifier
    {
        
        public AlertNotifier()
        {
            Name = NotificationResources.AlertNotifier_Name;
        }

        override 
        public void notify(string eventCategoryId, string eventTypeId, string triggerId, NotificationInfo notification)
        {
            if (notification.TriggeredByUser)
            {
                return;
            }

            InfoPopManager popManager = InfoPopManager.Instance;
            if (!popManager.Stopped)
            {
                var alertRunner
                    = new OperationRunner<NotificationInfo, object>(new HiddenProgressViewer());
                /* throw notification at client */
                alertRunner.Run(
                    (NotificationInfo notificationInfo, IProgressMonitor monitor) =>
                    {
                        // A cancelled run returns before any InfoPop is built, so nothing reaches
                        // the manager.
                        if (monitor.Canceled) return null;
                        InfoPop infoPop = new InfoPop(notificationInfo);
                        infoPop.TriggerId = triggerId;

                        // Open either adds this event to a popup that is not yet disposed or
                        // queues the new InfoPop.
                        popManager.Open(infoPop);
                        monitor.Done();

                        return null;
                    },
                    notification,
                    (NotificationInfo notificationInfo, object result, bool isCancelled, System.Exception error) =>
                    {
                    });
            }
        }
    }
}
