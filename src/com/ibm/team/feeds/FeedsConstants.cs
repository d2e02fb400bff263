/*
 * Holds the shared names the feeds code agrees on: command ids, event category ids, icon file
 * names, provider values and query parameter names for feed URLs, display colours, XML namespace
 * and tag names, severity values and default feed titles. Members marked const are copied into the
 * code that uses them when that code is compiled, while the static fields are read when the
 * program runs. The non-readonly static fields can be reassigned by any code at run time. A few
 * values repeat under more than one name, such as the user placeholder and the "itemId" tag.
 */
using System;
using System.Drawing;
using System.Web;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds {
    public class FeedsConstants {

        /// <summary>
        /// Command and action ids compared as plain strings; const, so changing one needs every
        /// assembly that uses it to be rebuilt.
        /// </summary>
        public const String QUERY_FEED_PROVIDER = "provider";
        public const String NEW_TEAM_EVENT_SUBSCRIPTION = "NewTeamEventSubscription"; 
        public const String REFRESH = "Refresh";
        public const String OPEN = "Open";
        public const String DELETE = "Delete";
        public const String MARK_READ = "MarkRead";
        public const String PROPERTIES = "Properties";
        
        public const String NEW_FEED_SUBSCRIPTION = "NewFeedSubscription";
        public const String PROCESS_NAMESPACE_URI = "com.ibm.team.process";
        public const String FEED_EXTENSION_ITEMID = "itemId";

        /// <summary>
        /// Unlike the other members these are instance fields, so reading them needs an object of
        /// this class; all three start as empty strings.
        /// </summary>
        public readonly String CATEGORY_WORKITEM = "";
        public readonly String CATEGORY_BUILD = "";
        public readonly String CATEGORY_CHANGESET = "";

        /// <summary>
        /// Event category ids that news items carry, matched exactly against a NewsItem's category
        /// text.
        /// </summary>
        public const String MESSAGE_EVENT_CATEGORY = "com.ibm.team.feeds.messagesAtMe";
        public const String EVENT_CONNECTOR_INFO            = "com.ibm.team.interop.event.info";
        public const String EVENT_CONNECTOR_ERROR           = "com.ibm.team.interop.event.error";
        public const String EVENT_CONNECTOR_SUCCESS         = "com.ibm.team.interop.event.success";
        public const String EVENT_NEW_REPORT_TEMPLATE          = "com.ibm.team.reports.eventCategory.createTemplate";
        public const String EVENT_MODIFY_REPORT_TEMPLATE       = "com.ibm.team.reports.eventCategory.modifyTemplate";
        public const String EVENT_DELETE_REPORT_TEMPLATE       = "com.ibm.team.reports.eventCategory.deleteTemplate";
        public const String EVENT_DELETE_REPORT                = "com.ibm.team.reports.eventCategory.deleteReport";
        
        /// <summary>
        /// Icon file names only, with no folder; code that shows them must resolve them against an
        /// image location.
        /// </summary>
        public static readonly String WORKITEM_ICON = "workitem.gif";
        public static readonly String BUILD_ICON = "build_result.gif";
        public static readonly String STREAM_ICON = "stream.gif"; 
        public static readonly String COMPONENT_ICON = "component.gif";
        public static readonly String CHANGE_EXPLORER_ICON = "compchange_obj.gif";
        public static readonly String BASELINE_ICON = "baseline.gif";
        public static readonly String NEWS_ICON = "news.gif";
        public static readonly String BLANK_ICON = "blank.gif";
        public static readonly String BLANK_OVER_ICON = "blank_ov.gif";
        public static readonly String ERROR_ICON = "error_co.gif";
        public static readonly String PROGRESS_ICON = "progress.gif";
        public static readonly String READ_NEWSITEM_ICON = "feeditem_read.gif";
        public static readonly String UNREAD_NEWSITEM_ICON = "feeditem_unread.gif";
        public static readonly String FEED_TITLE_ICON = "feeds_title_obj.gif";

        /// <summary>
        /// File names for the icons of newly created project areas, team areas and generic
        /// approvals.
        /// </summary>
        public static readonly String PA_CREATED = "create_pa_co.gif";
        public static readonly String TA_CREATED = "create_ta_co.gif";
        public static readonly String APPR_GENERIC = "appr_generic.gif";
        
        /// <summary>
        /// Service interface name given as a fully qualified type name string.
        /// </summary>
        public static readonly String FEED_SERVICE_NAME = "com.ibm.team.repository.common.internal.IFeedService"; 
        /// <summary>
        /// Separators for building feed request URIs: "?" before the first parameter, "&amp;"
        /// between later ones and "/" between path parts.
        /// </summary>
        public static readonly String URI_PARAMETER_SEPARATOR = "?";
        public static readonly String URI_SEPARATOR = "/";
        public static readonly String PARAMETER_SEPARATOR = "&";

        /// <summary>
        /// Values for the provider query parameter, which chooses which kind of feed the server
        /// builds; the text must match what the server expects, including case such as "WorkItem".
        /// </summary>
        public static readonly string PROVIDER_BUILD = "build";
        public static readonly string PROVIDER_CONTRIBUTOR = "usermodified";
        public static readonly string PROVIDER_WORKITEM = "WorkItem";
        public static readonly string PROVIDER_SCM = "scmUserHistory";
        public static readonly string PROVIDER_TEAM = "team";

        /// <summary>
        /// Names of query parameters in feed URLs; PROVIDER_NAME holds the same text as the const
        /// QUERY_FEED_PROVIDER.
        /// </summary>
        public static readonly string PROVIDER_NAME = "provider";
        public static readonly string ITEM_TYPE_NAME = "itemType";        
        public static readonly string PROJECT_AREA_NAME = "project_area";   
        public static readonly string PROJECT_AREA_ID = "project_area_id";
        public static readonly string TEAM_NAME = "team";
        public static readonly string TEAM_AREA_NAME = "team_area";       
        public static readonly string TEAM_AREA_ID = "team_area_id";
        public static readonly string USER_NAME = "user";
        public static readonly string SERVICE = "service";    
        
        /// <summary>
        /// Same placeholder text as USER_VARIABLE below and as FeedTimeStampManager's private copy,
        /// which replaces it with a user name to build its key; if these differ, URLs built with
        /// one are not resolved by the other.
        /// </summary>
        public static readonly string USER_PARAMETER = "{$user}";
        
        /// <summary>
        /// System.Drawing colours and a font family name for drawing feed titles, outlines,
        /// gradients and the side bar.
        /// </summary>
        public static readonly Color TITLE_COLOR = Color.RoyalBlue;
        public static readonly Color OUTLINE_COLOR = Color.LightGray;
        public static readonly Color GRADIENT_COLOR = Color.LightBlue;
        public static readonly Color SIDEBAR_COLOR = Color.Black;
        public static readonly string TITLE_FONT = "Tahoma";
        
        /// <summary>
        /// XML namespace URIs and prefixes for feed extension elements; NS_URI and
        /// DEFAULT_EXTENSION_NAMESPACE_URI hold the same text, one as a const and one as a field
        /// that can change.
        /// </summary>
        public static string SYSTEM_FEED_CATEGORY = "com.ibm.team.feed.core.SystemFeed";
        public static string FEED_EXTENSION_NAMESPACE_URI = "http://www.ibm.com/team/Feed";
        public static string FEED_EXTENSION_PREFIX = "team.feed";   
        public const string NS_URI = "http://www.ibm.com/jazz/0.1.0/syndication";      
        public static string DEFAULT_EXTENSION_NAMESPACE_URI ="http://www.ibm.com/jazz/0.1.0/syndication";
        public static string DEFAULT_EXTENSION_PREFIX = "syndication";
        
        /// <summary>
        /// Words for how the current user relates to a news item's subject;
        /// FeedsUtils.GetSecondaryImageUri picks an icon from the owner, creator, modifier,
        /// subscriber and consumer values.
        /// </summary>
        public static string SUBJREL_UNKNOWN = "unknown";
        public static string SUBJREL_CREATOR = "creator";
        public static string SUBJREL_OWNER = "owner";
        public static string SUBJREL_SUBSCRIBER = "subscriber";
        public static string SUBJREL_MODIFIER = "modifier";
        public static string SUBJREL_CONSUMER = "consumer";
        public static string SUBJREL_CONTRIBUTOR = "contributor";

        public const string CUSTOM_TAG_RESOURCE_URL = "resourceURL";
        /// <summary>
        /// Static initializers run in the order they are written, so these copies get the SUBJREL
        /// values only because they come after them; moved above, they would be null. Later changes
        /// to the SUBJREL fields are not copied over.
        /// </summary>
        public static string CUSTOM_TAG_CREATOR = SUBJREL_CREATOR;
        public static string CUSTOM_TAG_OWNER = SUBJREL_OWNER;
        public static string CUSTOM_TAG_MODIFIER = SUBJREL_MODIFIER;

        /// <summary>
        /// Built once when the type is first set up: "consumer_", "consumer_count", "subscriber_"
        /// and "subscriber_count".
        /// </summary>
        public static string CUSTOM_TAG_CONSUMER_INDEXED = string.Concat(SUBJREL_CONSUMER, "_");
        public static string CUSTOM_TAG_CONSUMER_COUNT = string.Concat(SUBJREL_CONSUMER, "_count");
        public static string CUSTOM_TAG_SUBSCRIBER_INDEXED = string.Concat(SUBJREL_SUBSCRIBER, "_");
        public static string CUSTOM_TAG_SUBSCRIBER_COUNT = string.Concat(SUBJREL_SUBSCRIBER, "_count");

        public static string CUSTOM_TAG_WORKSPACE = "Workspace";        
        public static string CUSTOM_TAG_ITEM_ID = "itemId";
        public static string CUSTOM_TAG_COMPONENT = "Component";

        /// <summary>
        /// Tag name and the values it can take, from the mildest severity to the worst.
        /// </summary>
        public static string CUSTOM_TAG_SEVERITY = "severity";
        public static string SEVERITY_MINOR = "minor";
        public static string SEVERITY_NORMAL = "normal";
        public static string SEVERITY_MAJOR = "major";
        public static string SEVERITY_CRITICAL = "critical";
        public static string SEVERITY_BLOCKER = "blocker";
        
        /// <summary>
        /// Names of the default tags that identify an item: repository, type, item id, state id and
        /// reference types.
        /// </summary>
        public static string CUSTOM_TAG_DEFAULT_REPOSITORY_URL = "repositoryURL";
        public static string CUSTOM_TAG_DEFAULT_TYPE_NAMESPACE = "typeNamespace";
        public static string CUSTOM_TAG_DEFAULT_TYPE_NAME = "typeName";
        public static string CUSTOM_TAG_DEFAULT_ITEMID = "itemId";
        public static string CUSTOM_TAG_DEFAULT_TAG_STATEID = "stateId";
        public static string CUSTOM_TAG_DEFAULT_REFTYPES = "reference_types";
        public static string USER_VARIABLE = "{$user}";

        /// <summary>
        /// Feed titles are read from the resource class once, when this type is first set up, and
        /// kept from then on, even if the resources would give a different string later.
        /// </summary>
        public static string DEFAULT_ENCODING = "utf-8";
        public static string DEAFULT_BUILD_FEED_TITLE = FeedsLibraryResources.Title_Build_Feed;
        public static string DEFAULT_WORKITEM_FEED_TITLE = FeedsLibraryResources.Title_Workitem_Feed;
    }
}
