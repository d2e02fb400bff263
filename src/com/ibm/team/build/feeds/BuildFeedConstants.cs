/*
 * Holds the string keys shared by the build feed classes: the provider id and definition query
 * parameter used in channel URLs, the namespace and custom-attribute keys read from news items,
 * and the news category for build result changes.
 */
namespace com.ibm.team.build.feeds
{
    internal class BuildFeedConstants
    {
        /// <summary>
        /// Appended after "provider=" in definition channel URLs, which produces the
        /// "provider=build" text that BuildNewsListener tests for.
        /// </summary>
        public const string BUILD_FEED_PROVIDER_ID = "build";

        public const string BUILD_NAMESPACE = "com.ibm.team.build";
        public const string BUILD_PREFIX = "build";

        public const string QUERY_PARAMETER_BUILD_STATE = "buildState";
        public const string QUERY_PARAMETER_BUILD_STATUS = "buildStatus";
        public const string QUERY_PARAMETER_BUILD_DEFINITION = "buildDefinition";
        public const string QUERY_PARAMETER_BUILD_DEFINITION_UUID = "buildDefinitionUUID";

        /// <summary>
        /// Passed as the namespace together with ITEMID or KEY_BUILD_STATUS to getCustomAttribute
        /// on news items.
        /// </summary>
        public const string NS_URI = "http://www.ibm.com/jazz/0.1.0/syndication";

        /// <summary>
        /// This is the only category that BuildNewsListener turns into notifications.
        /// BuildFilterProvider also registers an icon and a filter for it.
        /// </summary>
        public const string BUILD_RESULT_CHANGED_EVENT_CATEGORY = "com.ibm.team.build.category.BuildResultChanged";

        public const string KEY_BUILD_STATE = "build.IBuildResult.state";
        public const string KEY_BUILD_STATUS = "build.IBuildResult.status";
        public const string KEY_OLD_BUILD_STATE = "build.IBuildResult.state.old";
        public const string KEY_BUILD_DEFINITION_ID = "build.IBuildResult.buildDefinitionId";
        public const string KEY_BUILD_LABEL = "build.IBuildResult.label";
        public const string ITEMID = "itemId";
    }
}
