/*
 * Turns a feed news item about a build result into a desktop notification. The constructor reads
 * the state, previous state, status, definition id and label from the item's custom attributes. It
 * rejects items without a definition id and substitutes a default label when none is given.
 * DisplayPopup sends a notification only on a change of state to completed or incomplete, and
 * GetNotificationInfo derives the title, severity and priority. The news item travels with the
 * notification as its detail.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.feeds.notifications;

namespace com.ibm.team.build.notifications
{
	/// <summary>
	/// Notification prototype for Team news.
	/// </summary>
	internal class BuildNotification
	{
		/// <summary>
		/// These ids are also used by NotificationContributions to register the category, event
		/// types and triggers, so a change here must match there.
		/// </summary>
		public const string EVENT_CATEGORY_BUILD = "com.ibm.team.build.eventcategory.Build";
		public const string EVENT_TYPE_BUILD_FINISHED = "com.ibm.team.build.eventtype.BuildFinished";
        public const string EVENT_TYPE_BUILD_ABANDONED = "com.ibm.team.build.eventtype.BuildAbandoned";

		private const string SYNDICATION_NAMESPACE = "http://www.ibm.com/jazz/0.1.0/syndication";

		private readonly string fBuildState;
        private readonly string fOldBuildState;
		private readonly BuildStatus fBuildStatus;
		private readonly string fBuildLabel;
		private readonly string fBuildDefinitionId;
		private Uri fImageUrl;

		private readonly Dispatcher fDispatcher;

		private readonly NewsItem fNewsItem;

		/// <summary>
		/// Throws ArgumentException when the item has no definition id, so callers must handle
		/// items that cannot become notifications.
		/// </summary>
		public BuildNotification(NewsItem newsItem, Dispatcher dispatcher)
		{
			fDispatcher = dispatcher;
			fNewsItem = newsItem;

			fBuildState = GetBuildState(newsItem);
            fOldBuildState = GetOldBuildState(newsItem);
			fBuildStatus = GetBuildStatus(newsItem);
			fBuildDefinitionId = GetBuildDefinitionId(newsItem);
			if (string.IsNullOrEmpty(fBuildDefinitionId))
			{
				throw new ArgumentException(BuildUIResources.BuildNotification_NO_BUILD_DEFINITION);
			}
			
			fImageUrl = BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON);

			string buildLabel = GetBuildLabel(newsItem);
			fBuildLabel = !String.IsNullOrEmpty(buildLabel) ? buildLabel : BuildUIResources.Unlabeled;
		}

		public void DisplayPopup() {
            string eventTypeId = null;
            NotificationInfo notificationInfo = null;

            // Nothing is sent when the previous state is missing or equals the new one. A changed
            // state sends a finished event if the new state is completed and an abandoned event if
            // it is incomplete.
            if (fOldBuildState != null && fOldBuildState != fBuildState) {
                if (fBuildState == BuildResultWrapper.STATE_COMPLETED) {
                    eventTypeId = EVENT_TYPE_BUILD_FINISHED;
                    notificationInfo = GetNotificationInfo();
                } else if (fBuildState == BuildResultWrapper.STATE_INCOMPLETE) {
                    eventTypeId = EVENT_TYPE_BUILD_ABANDONED;
                    notificationInfo = GetNotificationInfo();
                }
            }

            // Any other new state leaves notificationInfo null, so no notification is sent.
            if (notificationInfo != null) {
                SendNotification(eventTypeId, notificationInfo);
            }
		}

		protected void SendNotification(string eventTypeId, NotificationInfo notificationInfo) {
			Notification.send(eventTypeId, notificationInfo);
		}

		private NotificationInfo GetNotificationInfo() {
			var notificationInfo = new BuildNotificationInfo();

            int severity = 2;
            int priority = 3;
			string title = null;

            if (fBuildState == BuildResultWrapper.STATE_COMPLETED) {
                // Traced: an ERROR status gives the errors title, severity 0 and priority 4.
                // WARNING gives severity 1 and priority 3. OK, INFO and UNKNOWN give severity 2
                // and priority 3, and INFO and UNKNOWN use the plain completed title.
                title = GetBuildFinishedTitle(fBuildStatus);
                severity = GetBuildFinishedSeverity(fBuildStatus);
                if (fBuildStatus == BuildStatus.ERROR) {
                    priority = 4;
                }
            }
            else if (fBuildState == BuildResultWrapper.STATE_INCOMPLETE) {
                title = BuildUIResources.BuildNotification_ABANDONED;
                severity = 1;
                priority = 3;
            }
                
            // The resource format receives the definition id first and the label second.
            string message = string.Format(BuildUIResources.BuildNotification_DEFINITION_LABEL, fBuildDefinitionId, fBuildLabel);

			notificationInfo.Title = title;
			notificationInfo.Severity = severity;
			notificationInfo.Priority = priority;
			notificationInfo.Message = message;

			notificationInfo.Dispatcher = fDispatcher;
			notificationInfo.ImageUrl = fImageUrl;
			notificationInfo.Detail = fNewsItem;
			notificationInfo.OpenNotificationEventHandler = OpenNotificationEventHandler.Instance;

			return notificationInfo;
		}

		private string GetBuildState(NewsItem newsItem) {
			return (newsItem.getCustomAttribute(SYNDICATION_NAMESPACE, "build.IBuildResult.state"));
		}

        private string GetOldBuildState( NewsItem newsItem ) {
            return (newsItem.getCustomAttribute( SYNDICATION_NAMESPACE, "build.IBuildResult.state.old" ));
        }

		private BuildStatus GetBuildStatus(NewsItem newsItem) {
			var value = (newsItem.getCustomAttribute(SYNDICATION_NAMESPACE, "build.IBuildResult.status"));
			if (string.IsNullOrEmpty(value)) {
				return BuildStatus.UNKNOWN;
			}

			try {
				// Parses by enum member name. An empty or missing value, or one that Enum.Parse
				// rejects, yields UNKNOWN instead of an exception.
				return (BuildStatus) Enum.Parse(typeof (BuildStatus), value);
			}
			catch (Exception) {
			    // Do nothing.
			}
			return BuildStatus.UNKNOWN;
		}

		private string GetBuildDefinitionId(NewsItem newsItem) {
			return (newsItem.getCustomAttribute(SYNDICATION_NAMESPACE, "build.IBuildResult.buildDefinitionId"));
		}

		private string GetBuildLabel(NewsItem newsItem) {
			return (newsItem.getCustomAttribute(SYNDICATION_NAMESPACE, "build.IBuildResult.label"));
		}

		private string GetBuildFinishedTitle(BuildStatus buildStatus) {
			if (buildStatus == BuildStatus.ERROR) {
				return BuildUIResources.BuildNotification_COMPLETE_ERRORS;
			}
			if (buildStatus == BuildStatus.WARNING) {
				return BuildUIResources.BuildNotification_COMPLETE_WARNINGS;
			}
			if (buildStatus == BuildStatus.OK) {
				return BuildUIResources.BuildNotification_COMPLETE_SUCCESS;
			}
			return BuildUIResources.BuildNotification_COMPLETE;
		}

		private int GetBuildFinishedSeverity(BuildStatus buildStatus) {
			if (buildStatus == BuildStatus.ERROR) {
				return 0;
			}
			if (buildStatus == BuildStatus.WARNING) {
				return 1;
			}
			return 2;
		}

		private class BuildNotificationInfo : NotificationInfo
		{
			/// <summary>
			/// Reports every notification as equal to any other, whatever its content.
			/// </summary>
			public override bool IsSameTo(NotificationInfo e) {
				return true;
			}
		}

		private enum BuildStatus
		{
			OK,
			INFO,
			WARNING,
			ERROR,
			UNKNOWN
		};
	}
}
