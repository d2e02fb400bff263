namespace com.ibm.team.scm.common.events
{
    /// <summary>
    /// Category ids are matched as exact strings, so changing one breaks any listener that filters
    /// on the old value.
    /// </summary>
    public class ScmEventConstants
    {
        /**
		 * The id of the change event category that is raised when a
		 * stream is deleted.
         */
        public const string EVENT_CATEGORY_DELETESTREAM = "com.ibm.team.scm.eventCategory.deleteStream";
		
		/**
		 * The id of the change event category that is raised when the
		 * properties of a stream are changed.
		 */
		public const string EVENT_CATEGORY_STREAM_PROPERTYCHANGES = "com.ibm.team.scm.eventCategory.stream.propertyChange";
	
		/**
		 * The id of the change event category that is raised when a
		 * stream is created.
		 */
		public const string EVENT_CATEGORY_NEWSTREAM = "com.ibm.team.scm.eventCategory.newStream";

		/**
		 * The id of the change event category that is raised when a
		 * component is added to a stream.
		 */
		public const string EVENT_CATEGORY_STREAM_COMPONENTADDITION = "com.ibm.team.scm.eventCategory.stream.component.add";

		/**
		 * The id of the change event category that is raised when a
		 * component is removed from a stream.
		 */
		public const string EVENT_CATEGORY_STREAM_COMPONENTREMOVAL = "com.ibm.team.scm.eventCategory.stream.component.drop";

		/**
		 * The id of the change event category that is raised when a
		 * component in a stream is replaced with a different component.
		 */
		public const string EVENT_CATEGORY_STREAM_COMPONENTREPLACED = "com.ibm.team.scm.eventCategory.stream.component.replace";

		/**
		 * The id of the change event category that is raised when a
		 * new component is created.
		 */
		public const string EVENT_CATEGORY_STREAM_NEW_COMPONENT = "com.ibm.team.scm.eventCategory.newComponent";

		/** 
		 * The id of the change event category that is raised when a
		 * change set is delivered from one stream to another.
		 */
		public const string EVENT_CATEGORY_DELIVERY = "com.ibm.team.scm.eventCategory.delivery";

		/** 
		 * The id of the change event category that is raised when a baseline set is
		 * delivered from one stream to another.
		 */
		public const string EVENT_CATEGORY_BASELINEDELIVERY = "com.ibm.team.scm.eventCategory.baselineDelivery";

		/**
		 * The id of the change event category that is raised when a
		 * new snapshot is created on a stream.
		 */
		public const string EVENT_CATEGORY_SNAPSHOT_ADD = "com.ibm.team.scm.eventCategory.stream.baselineset.add";

		/**
		 * The id of the change event category that is raised when a
		 * snapshot is removed from a stream.
		 */
		public const string EVENT_CATEGORY_SNAPSHOT_REMOVE = "com.ibm.team.scm.eventCategory.stream.baselineset.remove";

        /** 
		 * The id of the lock acquire event category.
		 */
		public const string EVENT_CATEGORY_LOCK_ACQUIRE = "com.ibm.team.scm.eventCategory.stream.lock.acquire";

		/** 
		 * The id of the lock release event category.
		 */
		public const string EVENT_CATEGORY_LOCK_RELEASE = "com.ibm.team.scm.eventCategory.stream.lock.release";
    }
}
