using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// Decides which events of one category reach a notifier: all its types when typeId is null,
    /// else that one type; then a minimum priority, the severities shown and an optional text the
    /// title or message must contain.
    /// </summary>
    public class NotificationTrigger
    {
        public NotificationTrigger(string id, string categoryId, string typeId, string notifierId)
        {
            Id = id;
            CategoryId = categoryId;
            TypeId = typeId;
            NotifierId = notifierId;
        }

        public string Id { get; private set; }

        public string CategoryId { get; private set; }

        /// <summary>
        /// Null for a trigger on every type of the category.
        /// </summary>
        public string TypeId { get; private set; }

        public string NotifierId { get; private set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// 1 (lowest) to 5 (highest): events of lower priority are not handled.
        /// </summary>
        public int MinPriority { get; set; }

        public bool ShowInfo { get; set; }

        public bool ShowWarning { get; set; }

        public bool ShowError { get; set; }

        /// <summary>
        /// Registered by a part rather than made by the user: its Name is the part's.
        /// </summary>
        public bool Contributed { get; set; }

        public string TextFilter { get; set; }

        /// <summary>
        /// A trigger on this very type (category triggers are found by category, so no event is
        /// handled twice by one trigger).
        /// </summary>
        public bool belongsTo(EventType type)
        {
            return TypeId != null && TypeId.Equals(type.Id) && type.Category != null && type.Category.Id.Equals(CategoryId);
        }

        public bool belongsTo(EventCategory category)
        {
            return TypeId == null && category.Id.Equals(CategoryId);
        }

        public bool shouldHandle(string categoryId, string typeId, NotificationInfo info)
        {
            if (!CategoryId.Equals(categoryId) || (TypeId != null && !TypeId.Equals(typeId)))
                return false;
            if (info.Priority < MinPriority)
                return false;
            bool shown = info.Severity == 0 ? ShowError : info.Severity == 1 ? ShowWarning : ShowInfo;
            if (!shown)
                return false;
            return string.IsNullOrEmpty(TextFilter) || Contains(info.Title) || Contains(info.Message);
        }

        private bool Contains(string text)
        {
            return text != null && text.IndexOf(TextFilter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Takes the user's settings of a trigger with the same Id (saved preferences). A
        /// contributed trigger keeps its own name.
        /// </summary>
        public void Merge(NotificationTrigger trigger)
        {
            Enabled = trigger.Enabled;
            MinPriority = trigger.MinPriority;
            ShowInfo = trigger.ShowInfo;
            ShowWarning = trigger.ShowWarning;
            ShowError = trigger.ShowError;
            TextFilter = trigger.TextFilter;
            NotifierId = trigger.NotifierId ?? NotifierId;
            if (!Contributed && trigger.Name != null)
                Name = trigger.Name;
        }

        /// <summary>
        /// What the trigger lets through, for the settings list.
        /// </summary>
        public string Description
        {
            get
            {
                if (!Enabled)
                    return CoreResources.NotificationTrigger_TRIGGER_DISABLED;
                List<string> parts = new List<string>();
                if (TypeId == null)
                    parts.Add(CoreResources.NotificationTrigger_TRIGGER_ALL_TYPES);
                if (ShowError)
                    parts.Add(CoreResources.NotificationTrigger_TRIGGER_ERRORS);
                if (ShowWarning)
                    parts.Add(CoreResources.NotificationTrigger_TRIGGER_WARNINGS);
                if (ShowInfo)
                    parts.Add(CoreResources.NotificationTrigger_TRIGGER_INFOS);
                parts.Add(MatchText());
                return string.Join(", ", parts);
            }
        }

        private string MatchText()
        {
            bool hasTextFilter = !string.IsNullOrEmpty(TextFilter);
            string match;
            if (MinPriority >= 5)
                match = hasTextFilter ? CoreResources.NotificationTrigger_MATCH_N_ON_M_HIGHEST_PRIO : CoreResources.NotificationTrigger_MATCH_HIGHEST_PRIO;
            else if (MinPriority == 4)
                match = hasTextFilter ? CoreResources.NotificationTrigger_MATCH_N_ON_M_HIGH_PRIO : CoreResources.NotificationTrigger_MATCH_HIGH_PRIO;
            else if (MinPriority == 3)
                match = hasTextFilter ? CoreResources.NotificationTrigger_MATCH_N_ON_M_NORMAL_PRIO : CoreResources.NotificationTrigger_MATCH_NORMAL_PRIO;
            else if (MinPriority == 2)
                match = hasTextFilter ? CoreResources.NotificationTrigger_MATCH_N_ON_M_LOW_PRIO : CoreResources.NotificationTrigger_MATCH_LOW_PRIO;
            else
                match = hasTextFilter ? CoreResources.NotificationTrigger_MATCH_N_ON_M : CoreResources.NotificationTrigger_TRIGGER_DEFAULT;
            return hasTextFilter ? string.Format(match, TextFilter, Name) : match;
        }

        public override string ToString()
        {
            return Name ?? Description;
        }
    }
}
