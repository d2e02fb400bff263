/*
 * Registers the build notification category with its finished and abandoned event types. It then
 * registers one enabled trigger for each of those event types, and both triggers share the same
 * alert notifier and name. Categories are added before triggers, so each trigger names a category
 * and event type the manager already holds.
 */
using com.ibm.team.build.resources;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.build.notifications
{
	internal class NotificationContributions
	{
		public static void Contribute() {
			ContributeCategories();
			ContributeTriggers();
		}

		private static void ContributeCategories() {
			var eventCategory = new EventCategory(BuildNotification.EVENT_CATEGORY_BUILD, BuildUIResources.NotificationCategoryBuild);
			eventCategory.addEventType(new EventType(eventCategory, BuildNotification.EVENT_TYPE_BUILD_FINISHED, BuildUIResources.NotificationBuildFinishedEvent));
            eventCategory.addEventType( new EventType( eventCategory, BuildNotification.EVENT_TYPE_BUILD_ABANDONED, BuildUIResources.NotificationBuildAbandonedEvent ) );
			NotificationManager.Instance.AddEventCategory(eventCategory);
		}

		private static void ContributeTriggers() {
			var trigger1 = new NotificationTrigger("com.ibm.team.build.trigger.BuildFinishedAlert", BuildNotification.EVENT_CATEGORY_BUILD, BuildNotification.EVENT_TYPE_BUILD_FINISHED, "com.ibm.team.jface.AlertNotifier")
			{
				Name = BuildUIResources.NotificationBuildTrigger,
				Enabled = true,
				MinPriority = 3,
				ShowInfo = true,
				ShowWarning = true,
				ShowError = true,
				Contributed = true
			};
			NotificationManager.Instance.AddTrigger(trigger1);

			// Mirrors the first trigger but listens for the abandoned event type, and uses the
			// same display name.
			var trigger2 = new NotificationTrigger( "com.ibm.team.build.trigger.BuildAbandonedAlert", BuildNotification.EVENT_CATEGORY_BUILD, BuildNotification.EVENT_TYPE_BUILD_ABANDONED, "com.ibm.team.jface.AlertNotifier" )
			               	{
			               		Name = BuildUIResources.NotificationBuildTrigger,
			               		Enabled = true,
			               		MinPriority = 3,
			               		ShowInfo = true,
			               		ShowWarning = true,
			               		ShowError = true,
			               		Contributed = true
			               	};
			NotificationManager.Instance.AddTrigger( trigger2 );
		}
	}
}
