/*
 * Drives the notification manager singleton end to end: a test registers an event category with
 * one type and a recording notifier, adds triggers that name category, type and notifier, sends
 * notifications by event type id, and reads back which trigger let each one through. Every test
 * uses its own id prefix, because categories, notifiers and triggers stay in the shared manager
 * for the rest of the run. The second test also saves a trigger through the preference manager and
 * feeds the loaded triggers back, to see which settings land on the trigger already registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.notificationframework.preferences;
using Xunit;

namespace Client.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Keeps each delivery as "triggerId:title", in arrival order, so a test can compare the
        /// whole sequence at once.
        /// </summary>
        private class RecordingNotifier : Notifier
        {
            public readonly List<string> Received = new List<string>();

            public RecordingNotifier(string id)
            {
                Id = id;
                Name = id;
            }

            public override void notify(string eventCategoryId, string eventTypeId, string triggerId, NotificationInfo notification)
            {
                Received.Add(triggerId + ":" + notification.Title);
            }
        }

        /// <summary>
        /// The event type is not kept in a local; the sends below address it only by its id, prefix
        /// + ".type".
        /// </summary>
        private static RecordingNotifier Register(string prefix)
        {
            EventCategory category = new EventCategory(prefix + ".cat", "Cat");
            new EventType(category, prefix + ".type", "Type");
            NotificationManager.Instance.AddEventCategory(category);
            RecordingNotifier notifier = new RecordingNotifier(prefix + ".notifier");
            NotificationManager.Instance.NotifierAdded(notifier);
            return notifier;
        }

        private static NotificationInfo Info(string title, int severity, int priority, string message = null)
        {
            return new NotificationInfo { Title = title, Severity = severity, Priority = priority, Message = message };
        }

        [Fact]
        public void TriggersDecideWhichEventsReachTheNotifier()
        {
            RecordingNotifier notifier = Register("t1");
            // On the type: errors and warnings of normal priority or more.
            NotificationManager.Instance.AddTrigger(new NotificationTrigger("t1.type", "t1.cat", "t1.type", "t1.notifier")
            {
                Enabled = true, MinPriority = 3, ShowError = true, ShowWarning = true
            });
            // On the whole category: any severity, with "deliver" in title or message.
            NotificationManager.Instance.AddTrigger(new NotificationTrigger("t1.all", "t1.cat", null, "t1.notifier")
            {
                Enabled = true, MinPriority = 1, ShowError = true, ShowWarning = true, ShowInfo = true, TextFilter = "DELIVER"
            });
            NotificationManager.Instance.AddTrigger(new NotificationTrigger("t1.off", "t1.cat", "t1.type", "t1.notifier")
            {
                Enabled = false, MinPriority = 1, ShowError = true, ShowWarning = true, ShowInfo = true
            });

            // Traced against the triggers above: "error" (severity 0, priority 4) passes t1.type;
            // "low warning" has priority 2, below 3, and no match for the filter; "info" is not
            // shown by t1.type, but its message holds "deliver" in lower case, so the upper-case
            // filter matches it through t1.all; the unknown type reaches no trigger, and t1.off is
            // disabled.
            Notification.send("t1.type", Info("error", 0, 4));
            Notification.send("t1.type", Info("low warning", 1, 2));
            Notification.send("t1.type", Info("info", 2, 5, "changes delivered"));
            Notification.send("t1.unknown", Info("error elsewhere", 0, 5));

            Assert.Equal(new[] { "t1.type:error", "t1.all:info" }, notifier.Received);
        }

        [Fact]
        public void SavedTriggerSettingsAreMergedIntoTheContributedTrigger()
        {
            RecordingNotifier notifier = Register("t2");
            NotificationTrigger contributed = new NotificationTrigger("t2.trigger", "t2.cat", "t2.type", "t2.notifier")
            {
                Name = "Contributed", Enabled = true, MinPriority = 3, ShowInfo = true, Contributed = true
            };
            NotificationManager.Instance.AddTrigger(contributed);

            NotificationPreferenceManager.Instance.SaveTrigger(new NotificationTrigger("t2.trigger", "t2.cat", "t2.type", "t2.notifier")
            {
                Name = "Saved", Enabled = true, MinPriority = 5, ShowInfo = true, TextFilter = "build"
            });
            // The loaded trigger shares its id with the contributed one, so the manager keeps the
            // contributed object and its name but takes the saved MinPriority 5 and the "build"
            // filter: "build done" at priority 3 is dropped, and "build failed" at 5 gets through.
            NotificationManager.Instance.ConfigureTriggers(NotificationPreferenceManager.Instance.LoadTriggers());

            Assert.Same(contributed, NotificationManager.Instance.GetTrigger("t2.trigger"));
            Assert.Equal("Contributed", contributed.Name);
            Notification.send("t2.type", Info("build done", 2, 3));
            Notification.send("t2.type", Info("build failed", 2, 5));
            Assert.Equal(new[] { "t2.trigger:build failed" }, notifier.Received);
        }
    }
}
