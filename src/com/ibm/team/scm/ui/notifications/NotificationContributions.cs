/*
 * Registers the delivery notification setup with the notification manager. Contribute first adds a
 * deliver category holding one event type, then a trigger that names that category and event type
 * by their id strings. The event type id is the same string that feed news items carry as their
 * category for change-set deliveries. The ids passed to the trigger must match the ones registered
 * in ContributeCategories exactly.
 */
using com.ibm.team.feeds;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.notifications
{
  public class NotificationContributions
  {
    /// <summary>
    /// Contributes the category and trigger defined in this
    /// assembly to the notification manager.
    /// </summary>
    public static void Contribute()
    {
      ContributeCategories();
      ContributeTriggers();
    }

    private static void ContributeCategories()
    {
      // The category id given here is repeated as the second argument of the trigger below;
      // renaming one without the other breaks the link.
      EventCategory deliverCategory = new EventCategory("com.ibm.team.filesystem.notificationCategory.deliver", ScmUIResources.NotificationCategoryDeliver);
      // Only the change-set delivery event type is registered here; the baseline delivery category
      // that news items can also carry gets no event type of its own.
      deliverCategory.addEventType(new EventType(deliverCategory, "com.ibm.team.scm.eventCategory.delivery", ScmUIResources.NotificationEventChangeSetDelivered));

      NotificationManager.Instance.AddEventCategory(deliverCategory);
    }

    private static void ContributeTriggers()
    {
      // The second and third strings are the category and event type ids registered above, and the
      // trigger is created already enabled and marked as contributed.
      NotificationTrigger deliverTrigger = new NotificationTrigger("com.ibm.team.filesystem.notification.trigger", "com.ibm.team.filesystem.notificationCategory.deliver", "com.ibm.team.scm.eventCategory.delivery", "com.ibm.team.jface.AlertNotifier") {
                                                                                                                                                                                  Name = ScmUIResources.NOTIFICATION_DELIVER_TRIGGER,
                                                                                                                                                                                  Enabled = true,
                                                                                                                                                                                  MinPriority = 3,
                                                                                                                                                                                  ShowInfo = true,
                                                                                                                                                                                  ShowWarning = true,
                                                                                                                                                                                  ShowError = true,
                                                                                                                                                                                  Contributed = true
                                                                                                                                                                                };
      // The trigger is added after the category, so its ids refer to entries that are already
      // registered.
      NotificationManager.Instance.AddTrigger(deliverTrigger);
    }
  }
}
