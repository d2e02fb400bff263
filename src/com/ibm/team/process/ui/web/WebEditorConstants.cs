/*
 * Holds string constants used to build and recognise web URLs: action fragments, query parameter
 * pairs, item type identifiers, hover and preview selectors, OIDC paths and HTML tag and attribute
 * values. The class has only const fields and no methods, so it carries no state and needs no
 * order of calls.
 */
using System;

using System.Windows.Forms;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// The WebEditorConstants.
    /// </summary>
    public class WebEditorConstants
    {
        //link types for URIType.LINKS
        public const String LINKS_TAB = "tab=com.ibm.team.workitem.tab.links";

        // URT actions
        public const String ACTION = "#action";
        /// <summary>
        /// Ends with "itemId=" so that an item id appended directly becomes the parameter's value.
        /// </summary>
        public const String USER_VIEW_ACTION = "#action=com.ibm.team.repository.viewUserProfile&itemId=";
        public const String USER_ACTION = "/users/";

        //project area editor actions
        public const String PROJECT_EDIT_ACTION = "#action=com.ibm.team.process.editProjectArea";

        //work item actions
        public const String WORK_ITEM_ACTION = "#action=com.ibm.team.workitem.viewWorkItem";

        //change set viewers
        public const String CHANGE_SET_TYPE = "com.ibm.team.scm.ChangeSet";
        /// <summary>
        /// Like the other constants that begin with "#action=", this is a URL fragment naming a web
        /// action, with no parameters attached.
        /// </summary>
        public const String CHANGE_SET_ACTION = "#action=com.ibm.team.scm.viewChangeSet";

        /// <summary>
        /// LAYOUT_QUERY_PARAM starts a query string with ? and LAYOUT_PARAM adds the same pair
        /// after existing parameters with &amp;. Both spell out the key and value given separately
        /// below.
        /// </summary>
        public const String LAYOUT_QUERY_PARAM = "?layout" + "=" + "contentOnly";
        public const String LAYOUT_PARAM = "&layout" + "=" + "contentOnly";


        public const String LAYOUT_QUERYPARAM_KEY = "layout";
        public const String LAYOUT_QUERYPARAM_VALUE = "contentOnly";

        /// <summary>
        /// Bare key=value forms with no leading ? or &amp;, so the same text can follow either
        /// separator.
        /// </summary>
        public const String LAYOUT_EQUALS_CONTENTONLY = "layout" + "=" + "contentOnly"; 
        public const String RICHCLIENT_EQUALS_TRUE = "richclient" + "=" + "true";

        // Query info
        public const String QUERY_TYPE_NAME = "com.ibm.team.workitem.query.QueryDescriptor";

        // Work Item
        public const String WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem";
        public const String VIEW_WORK_ITEM = "com.ibm.team.workitem.viewWorkItem";
        public const String NEW_WORK_ITEM = "com.ibm.team.workitem.newWorkItem";

        public const String NEW_WORK_ITEM_ACTION = "#action=com.ibm.team.workitem.newWorkItem";
        /// <summary>
        /// Unlike the bare action fragments, this one also carries an id parameter after &amp;.
        /// </summary>
        public const String WORK_ITEM_HOME_ACTION = "#action=jazz.viewPage&id=com.ibm.team.workitem";
        public const String WORK_ITEM_TYPE = "com.ibm.team.workitem.WorkItem";

        // Cross-project Picker
        public const String OSLC_RRC_PICKER = "com.ibm.rdm.web.RRCPicker";

        public const String WEB_BLANKHTML = "web/dojo/resources/blank.html";

        // Work item
        public const String OSLC_WORK_ITEM_PICKER = "pickers/com.ibm.team.workitem.WIPicker";
        public const String OSLC_RQM_PICKER = "com.ibm.rqm.oslc.TestCasePicker";
        /// <summary>
        /// Two path prefixes for a work item resource: one is followed by an item name, the other
        /// by an item object id.
        /// </summary>
        public const String RESOURCE_ITEMNAME_STYLE_WORKITEM_PREFIX = "/resource/itemName/com.ibm.team.workitem.WorkItem/";
        public const String OSLC_STYLE_WORKITEM_PREFIX = "/resource/itemOid/com.ibm.team.workitem.WorkItem/";
        public const String WORKITEM_PICKER_TYPE = "com.ibm.team.workitem.WIPicker";
        public const String WORKITEM_CREATION_DIALOG_TYPE = "com.ibm.team.workitem.WICreationDialog";
        public const String NEW_QUERY = "com.ibm.team.workitem.newQuery";
        public const String EDIT_QUERY = "com.ibm.team.workitem.editQuery";
        public const String PROJECT_AREA_PREFIX = "web/projects/";
        public const String ABOUT_BLANK = "about:blank";
        public const String JAVASCRIPT = "javascript";
        public const String AMPERSAND = "&";
        public const String QUESTION = "?";
        public const String EQUAL = "=";
        public const String HREF = "href";
        public const String QUERY_EDIT_ACTION = "#action=com.ibm.team.workitem.editQuery";
        public const String VIEW_QUERY_ACTION = "#action=com.ibm.team.workitem.viewQueries";
        public const String RUN_SAVED_QUERY_ACTION = "#action=com.ibm.team.workitem.runSavedQuery";
        /// <summary>
        /// Query parameter pairs and selectors for requesting compact, full, hover or preview
        /// renderings. SMALLPREVIEW and TOOLTIPPROVIDER contain no "=" and are bare words, not
        /// pairs.
        /// </summary>
        public const String RENDERING_COMPACT = "rendering=compact";
        public const String RENDERING_FULL = "rendering=full";
        public const String SMALL_HOVER = "_selector=smallhover";
        public const String HOVER = "_selector=hover";
        public const String HOVER_SMALL = "hover=small";

        public const String SMALLPREVIEW = "smallpreview";
        public const String LARGE_PREVIEW = "preview=large";
        public const String SMALLPREVIEW1 = "preview=small";
        public const String TOOLTIPPROVIDER = "tooltipprovider";

        // QM small preview
        public const String QM_SMALL_HOVER = "_selector=abbrevdocument";
        public const String QM_FULL_HOVER  = "_selector=fulldocument";

        public const String AUTH_REQUIRED = "/auth/authrequired";

        // Admin page link
        public const String ADMIN_PAGE = "/admin";
        /// <summary>
        /// Starts with &amp; so it follows an existing query string, and ends with = so text
        /// appended after it becomes the error value.
        /// </summary>
        public const String ERROR = "&error=";


        public const String TITLE_CONTEXT_MENU = "title-context-menu";

        public const String WORKITEM_SAVE_BUTTON_LABEL = "work-item-save";
        public const String WORKITEM_DUMMY_REVERSE_SAVE_LABEL = "dummy-reverse-save-button";

         // Action hint
        public const String ACTION_HINT_SAVE = "save";
        public const String ACTION_HINT_SAVE_AS = "saveAs";
        public const String ACTION_HINT_DELETE = "delete";
        public const String ACTION_HINT_RUN = "run";
        public const String ACTION_HINT_RUN_BY_ID = "runById";
        public const String ACTION_HINT_RUN_BY_EXPRESSION = "runByExpression";
        public const String ACTION_HINT_CANCEL = "cancel";

        // URI lookups
        public const String UNKNOWN_LINK_TYPE = "unknownLinkType";

        // QueryEditorPage actions
        public const String WORKITEM_HEADER_MENUITEMS = "workitemHeaderMenuItems";

        // link header
        public const string LINK_HEADER_NAME = "link";

        /// <summary>
        /// Two fragment prefixes that differ only in the "core-" segment, each ending with a
        /// hyphen.
        /// </summary>
        public const string OSLC_FRAGMENT1 = "#oslc-postMessage-";
        public const string OSLC_FRAGMENT2 = "#oslc-core-postMessage-";

        // url params
        public const string CREATE_ITEM_LINK_ID = "createItemLink";

        public const string WORKITEM_INTERNAL_COMMENT = "path=internalComments";

        /// <summary>
        /// A fully qualified service interface name held as a plain string, alongside the session
        /// iframe path and the endpoint fragments below.
        /// </summary>
        public const string OidcUiInterceptService = "com.ibm.team.repository.service.internal.oidc.IOidcUiInterceptService";
        public const string OidcSessionIFrame = "/jazzop/check_session_iframe";

        public const string OidcSessionContent = "jsa";
        public const string OidcEndPoint = "oidc/endpoint";

        //Various HTML tags
        public const string HTML_ANCHOR_TAG = "a";
     
        /// <summary>
        /// Tag names are lower case and have no angle brackets.
        /// </summary>
        public const string HTML_SCRIPT_TAG = "script";

        public const string HTML_BUTTON_TAG = "button";
      
        public const string HTML_BODY_TAG = "body";

        public const string HTML_HEAD_TAG = "head";

        public const string HTML_LINK_TAG = "link";

        public const string HTML_DIV_TAG = "div";

        public const string HTML_STYLE_TAG = "style";

        public const string HTML_META_TAG = "meta";

        //Some HTML values
        public const string HTML_META_TAG_REFRESH = "http-equiv=refresh";

        /// <summary>
        /// Attribute values held as plain strings. HTML_META_TAG_REFRESH above is instead an
        /// attribute=value pair without quotes.
        /// </summary>
        public const string HTML_TEXT_CSS_PROPERTY_VALUE = "text/css";

        public const string HTML_STYLE_SHEET_PROPERTY_VALUE = "stylesheet";

        public const string HTML_MEDIA_SCREEN_PROPERTY_VALUE = "screen";
    }
}
