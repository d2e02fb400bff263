/*
 * Exposes a fixed set of feed UI strings as static readonly fields, so callers can refer to them
 * through this class; each value is read from FeedsResources once, when this type is initialized.
 */
namespace com.ibm.team.feeds.resources
{
    /// <summary>
    /// Provides key to the resource information
    /// </summary>
    public class FeedsResourceProvider
    {
        /// <summary>
        /// Each field keeps the value it read at type initialization and does not follow later
        /// changes in FeedsResources.
        /// </summary>
        public static readonly string CanNotCreateWindow = FeedsResources.CanNotCreate;
        public static readonly string OpenFeedError      = FeedsResources.Open_Feed_Error;
        public static readonly string OpenFeed           = FeedsResources.Open_Feed;
        public static readonly string PROPERTIES         = FeedsResources.PROPERTIES;
        public static readonly string FeedsPropertiesError = FeedsResources.FeedsPropertiesError;
        public static readonly string Feed_Error_Dialog_Title = FeedsResources.Feed_Error_Dialog_Title;
        public static readonly string Feed_Creation_Error = FeedsResources.Feed_Creation_Error;
        public static readonly string Delete_Feed_Dialog_Box_Msg = FeedsResources.Delete_Feed_Dialog_Box_Msg;
        public static readonly string Delete_Feed = FeedsResources.Delete_Feed;
    }
}
