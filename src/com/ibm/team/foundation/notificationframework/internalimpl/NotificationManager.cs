using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.notificationframework.alerts;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.notificationframework.internalimpl
{
    /// <summary>
    /// platform entity that manages all categories types and respective notification triggers to delive specific
    /// notification to a notifier.
    /// </summary>
    public class NotificationManager
    {
        #region static attributes
        private static NotificationManager instance;
        #endregion

        #region attributes
        private readonly Dictionary<string, EventCategory> fCategories;
        private readonly Dictionary<string, Notifier> fNotifiers;
        private readonly Dictionary<string, NotificationTrigger> fTriggers;
        /// <summary>
        /// Key of the default notifier. GetDefaultNotifier and GetNotifierWithDefault rely on an
        /// entry existing under this key.
        /// </summary>
        private const string ALERT_NOTIFIER = "com.ibm.team.jface.AlertNotifier";
        #endregion

        #region constructors & static methods
        /// <summary>
        /// Notification Manager singleton accessed through the static attribute Instance. Registers
        /// the AlertNotifier as the default notifier.
        /// </summary>
        private NotificationManager()
        {
            this.fCategories = new Dictionary<string, EventCategory>();
            this.fNotifiers = new Dictionary<String, Notifier>();
            this.fTriggers = new Dictionary<string, NotificationTrigger>();

            // Registered here so the default notifier is always present before any trigger is
            // routed.
            this.fNotifiers.Add(ALERT_NOTIFIER, new AlertNotifier());
        }

        /// <summary>
        /// Static field singleton instance
        /// </summary>
        /// <returns>the singleton instance of NotificationManager</returns>
        public static NotificationManager Instance
        {
            get
            {
                // Created on first access of Instance.
                return instance ?? (instance = new NotificationManager());
            }
        }

        /// <summary>
        /// Reports whether Instance has been read yet, without creating it.
        /// </summary>
        public static bool isInstantiated()
        {
            return instance != null;
        }

        #endregion

        #region services

        /// <summary>
        /// Configure the platform NotificationManager. Triggers added are respectively coming from users configuration
        /// preferences. If a trigger is already defined in the NotificationManager it is then merged with the new trigger attributes.
        /// </summary>
        /// <param name="triggers">List of user defined triggers</param>
        public void ConfigureTriggers(List<NotificationTrigger> triggers)
        {
            // A trigger whose Id is already known is merged into the registered instance, so that
            // object stays the one held here. Triggers with new Ids are added.
            foreach (NotificationTrigger t in triggers)
            {
                if (fTriggers.ContainsKey(t.Id))
                    fTriggers[t.Id].Merge(t);
                else AddTrigger(t);
            }
        }

        /// <summary>
        /// Register a new trigger if it is not already defined.
        /// </summary>
        /// <param name="trigger"></param>
        public void AddTrigger(NotificationTrigger trigger)
        {
            // A duplicate Id is ignored and the first registered trigger is kept.
            if (!fTriggers.ContainsKey(trigger.Id))
                fTriggers.Add(trigger.Id, trigger);
        }

        /// <summary>
        /// Remove a trigger from the manager.
        /// </summary>
        /// <param name="trigger"></param>
        public void RemoveTrigger(NotificationTrigger trigger)
        {
            // An unregistered Id leaves the registry unchanged.
            fTriggers.Remove(trigger.Id);
        }

        /// <summary>
        /// Return the user defined trigger from its identifier
        /// </summary>
        /// <param name="id">identifer of the trigger</param>
        /// <returns>the trigger impacted by this identifier or null if not defined</returns>
        public NotificationTrigger GetTrigger(string id)
        {
            // Returns null when no registered trigger has this Id, including when id is null.
            foreach (NotificationTrigger trigger in fTriggers.Values)
                if (trigger.Id.Equals(id)) return trigger;

            return null;
        }

        /// <summary>
        /// returns the user defined triggers linked to this EventType. Types trigger may be defined by on event id, category id,
        /// a minimum priority and specific text.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>an array filled up with all its linked triggers</returns>
        public NotificationTrigger[] GetTriggerForType(EventType type)
        {
            // belongsTo decides which triggers match. The result follows dictionary enumeration
            // order and is empty when none match.
            List<NotificationTrigger> selectedTriggers = new List<NotificationTrigger>();
            foreach (NotificationTrigger trigger in this.fTriggers.Values)
            {
                if (trigger.belongsTo(type))
                    selectedTriggers.Add(trigger);
            }

            return selectedTriggers.ToArray();
        }

        /// <summary>
        /// returns the user defined triggers linked to this EventCategory. Types trigger may be defined by on event id, category id,
        /// a minimum priority and specific text.
        /// </summary>
        /// <param name="category">the event category to filter the triggers on</param>
        /// <returns>an array filled up with all its linked triggers</returns>
        public NotificationTrigger[] GetTriggerForCategory(EventCategory category)
        {
            List<NotificationTrigger> selectedTriggers = new List<NotificationTrigger>();
            foreach (NotificationTrigger trigger in this.fTriggers.Values)
            {
                if (trigger.belongsTo(category))
                    selectedTriggers.Add(trigger);
            }
            return selectedTriggers.ToArray();
        }


        /// <summary>
        /// This function starts the notification processing.
        /// <para>Use cases :
        /// this function can be called by contributor code when
        /// triggered from an external event (e.g. scheduled query...), coherent with this platform API.
        /// </para>
        /// <para>
        /// The notification is made through 2 levels.</para>
        /// 1/ For each EventType there are two levels in the fitering of notifications process : 
        ///   - eventtype filtering, by checking registered triggers based on the type identifier
        ///   - category filtering, by checking the registered trigger on the category upper level
        /// 2/ If triggers are matching the notification definition, on each trigger
        /// <para> 2.1/ checking the minimum priority
        /// </para> 
        /// <para> 2.2/ checking on the matching text with the message to be notified.
        /// </para> Text search managed by the notification trigger.
        /// </summary>
        /// <param name="eventTypeId"></param>
        /// <param name="info"> a NotificationInfo entity (Title and Message)  in order to have :
        /// <list type="bullet">
        /// <item>the Type identifier matchine the text to be notified.</item>
        /// <item>the Category identifier matching the text to be notified.</item>
        /// </list> 
        /// </param>
        /// <seealso cref="NotificationInfo"/>
        /// <seealso cref="NotificationTrigger"/>
        /// <seealso cref="EventCategory"/>
        /// <seealso cref="EventType"/>
        public void SendNotification(String eventTypeId, NotificationInfo info)
        {
            // An unknown type Id is only traced as a warning. No notifier is called for it.
            EventType eventType = GetEventType(eventTypeId);
            if (eventType == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "No event type found for eventTypeId: " + eventTypeId);
                return;
            }

            EventCategory category = eventType.Category;
            /* first search if there is a trigger defined for the category */
            NotificationTrigger[] categoryTriggers = GetTriggerForCategory(category);

            /* second search if there is a trigger defined for this notification type */
            NotificationTrigger[] typeTriggers = GetTriggerForType(eventType);

            // Category triggers are placed before type triggers, so their notifiers are called
            // first.
            List<NotificationTrigger> triggers = new List<NotificationTrigger>();
            foreach (NotificationTrigger trigger in categoryTriggers)
                triggers.Add(trigger);
            foreach (NotificationTrigger trigger in typeTriggers)
                triggers.Add(trigger);

            // Fills in the caller's info object before the triggers run, so shouldHandle and the
            // notifiers see the type name as the title.
            if (info.Title == null)
            {
                info.Title = eventType.Name;
            }

            /* now send several notification to some defined notifiers :
             * in the 2 case, there is no filter available on NOTIFIER, we have to notify all those that are defined.
             */
            foreach (NotificationTrigger trigger in triggers)
            {
                // Disabled triggers are skipped. Each matching trigger calls its own notifier
                // once, and a trigger without a known notifier goes to the alert notifier.
                if (trigger.Enabled && trigger.shouldHandle(category.Id, eventType.Id, info))
                {
                    this.GetNotifierWithDefault(trigger.NotifierId).notify(
                            category.Id, eventType.Id, trigger.Id, info);
                }
            }
        }

        /// <summary>
        /// Return the event type from a type identifier otherwise null if not defined.
        /// </summary>
        /// <param name="eventTypeId"></param>
        /// <returns></returns>
        public EventType GetEventType(string eventTypeId)
        {
            // Searches every category and returns the first type with this Id, or null when none
            // has it.
            foreach (EventCategory cat in this.fCategories.Values)
            {
                foreach (EventType type in cat.getEventTypes())
                {
                    if (type.Id.Equals(eventTypeId))
                        return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Return all registered event categories
        /// </summary>
        /// <returns>EventCategory array</returns>
        public EventCategory[] GetCategories()
        {
            EventCategory[] categories = new EventCategory[fCategories.Count]; 
            fCategories.Values.CopyTo(categories, 0);
            return categories;
        }


        /// <summary>
        /// Return a registered EventCategory with a specific identifier.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>the associated EventCategory or null if not defined.</returns>
        public EventCategory GetCategory(string id)
        {
            foreach (EventCategory cat in this.fCategories.Values)
            {
                if (cat.Id.Equals(id))
                    return cat;
            }
            return null;
        }

        /// <summary>
        /// Returns all registered notifiers in the NotificationManager 
        /// </summary>
        /// <param name="sorted">if true it means notifiers needs to be sorted.</param>
        /// <returns>an array of registered notifiers, sorted by name when requested.</returns>
        public Notifier[] GetNotifier(bool sorted)
        {
            // Callers get a copy, so changes to the array do not affect the registry. Unsorted
            // results follow dictionary order.
            Notifier[] notifiers = new Notifier[this.fNotifiers.Count];
            this.fNotifiers.Values.CopyTo(notifiers, 0);
            if (!sorted)
            {
                return notifiers;
            }

            // Uses string.CompareTo, which compares names with the current culture.
            Array.Sort(notifiers, delegate(Notifier notifier1, Notifier notifier2)
            {
                return notifier1.Name.CompareTo(notifier2.Name);
            });

            return notifiers;
        }

        /// <summary>
        /// Return a Notifier from its identifier if defined, otherwise the default notifier AlertNotifier.
        /// </summary>
        /// <param name="notifierId"></param>
        /// <returns>a notifier or the default AlertNotifier</returns>
        public Notifier GetNotifierWithDefault(string notifierId)
        {
            Notifier selectedNotifier;
            // A null Id, an unknown Id, or an entry registered as null all fall back to the
            // default notifier.
            if (notifierId != null && this.fNotifiers.TryGetValue(notifierId, out selectedNotifier)
                && selectedNotifier != null) return selectedNotifier;

            /* return default notifier: AlertNotifier */
            return GetDefaultNotifier();
        }

        public void AddEventCategory(EventCategory category)
        {
            if (this.fCategories != null)
            {
                // ContainsValue uses EventCategory.Equals, which compares Id only. A category with
                // a known Id therefore adds its types to the registered instance rather than
                // replacing it.
                if (!this.fCategories.ContainsValue(category))
                    this.fCategories.Add(category.Id, category);
                else
                {
                    EventCategory existingCat = fCategories[category.Id];

                    foreach (EventType type in category.getEventTypes())
                    {
                        existingCat.addEventType(type);
                    }
                }
            }
        }

        public Notifier GetDefaultNotifier()
        {
            // Indexes the dictionary directly. The constructor registers this key and nothing in
            // this class removes it.
            return this.fNotifiers[ALERT_NOTIFIER];
        }


        #endregion

        #region events notifications methods

        public void TriggerAdded(NotificationTrigger trigger)
        {
            // The trigger's Id must not already be registered under a different trigger object, or
            // Dictionary.Add throws.
            if ((this.fTriggers != null) && !this.fTriggers.ContainsValue(trigger))
                this.fTriggers.Add(trigger.Id, trigger);
        }

        public void TriggerRemoved(List<NotificationTrigger> removed)
        {
        }

        public void NotifierAdded(Notifier notifier)
        {
            // The notifier's Id must not already be registered under a different notifier object,
            // or Dictionary.Add throws.
            if ((this.fNotifiers != null) && !this.fNotifiers.ContainsValue(notifier))
                this.fNotifiers.Add(notifier.Id, notifier);
        }

        public void NotifierRemoved(List<Notifier> removed)
        {
        }

        #endregion



    }

}
