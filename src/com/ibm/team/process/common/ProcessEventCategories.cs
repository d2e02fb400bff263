namespace com.ibm.team.process.common
{
    /// <summary>
    /// Event category names for process changes that are published by the server.
    /// </summary>
    public class ProcessEventCategories
    {
        // Event for the process configration change
        public const string CUSTOMIZATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.processCustomizationChanged";

        // Event for the process specifcation change
        public const string SPECIFICATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.processSpecificationChanged";

        // Event for current iteration change
        public const string CURRENT_ITERATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.currentIterationChanged";

        // Event for Project Area created
        public const string PROJECTAREA_CREATED_EVENT_CATEGORY = "com.ibm.team.process.service.projectAreaCreated";

        // Event for Project Area deleted
        public const string PROJECTAREA_DELETED_EVENT_CATEGORY = "com.ibm.team.process.service.projectAreaDeleted";

        // Event for Team Area created
        public const string TEAMAREA_CREATED_EVENT_CATEGORY = "com.ibm.team.process.service.teamAreaCreated";

        // Event for Team Area deleted
        public const string TEAMAREA_DELETED_EVENT_CATEGORY = "com.ibm.team.process.service.teamAreaDeleted";

        // Events for membership changed (based on membership added, removed or modify individual membership of a Group/Role)
        public const string MEMBERSHIP_CHANGED_EVENT_CATEGORY = "com.ibm.team.process.service.membershipChanged";

        // Events for ProcessArea Archived/Unarchived 
        public const string PROCESS_ARCHIVE_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.processAreaArchivedChanged";

        /// <summary>
        /// The categories grouped as change events. Membership and archive changes are not in this
        /// array.
        /// </summary>
        public static string[] CHANGE_EVENT_CATEGORIES = { CUSTOMIZATION_CHANGE_EVENT_CATEGORY, SPECIFICATION_CHANGE_EVENT_CATEGORY, CURRENT_ITERATION_CHANGE_EVENT_CATEGORY,PROJECTAREA_CREATED_EVENT_CATEGORY,PROJECTAREA_DELETED_EVENT_CATEGORY,TEAMAREA_CREATED_EVENT_CATEGORY,TEAMAREA_DELETED_EVENT_CATEGORY};

    }
}
