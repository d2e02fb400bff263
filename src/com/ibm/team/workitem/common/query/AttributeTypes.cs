using System;
using System.Collections.Generic;

namespace com.ibm.team.workitem.common.query
{
	/// <summary>
	/// Attribute types, which are used to map the type of a static attribute.
	/// </summary>
	public class AttributeTypes
	{

		/// <summary>
		/// String with a maximum length of 80 Unicode characters.
		/// </summary>
		public const String SMALL_STRING = "smallString"; //$NON-NLS-1$
		/// <summary>
		/// String with a maximum length of 256 Unicode characters.
		/// </summary>
		public const String MEDIUM_STRING = "mediumString"; //$NON-NLS-1$
		/// <summary>
		/// String with a maximum length of 2000 Unicode characters.
		/// </summary>
		public const String LARGE_STRING = "string"; //$NON-NLS-1$
		/// <summary>
		/// HTML with a maximum length of 500000 characters.
		/// </summary>
		public const String MEDIUM_HTML = "mediumHtml"; //$NON-NLS-1$
		/// <summary>
		/// HTML with unlimited length.
		/// </summary>
		public const String LARGE_HTML = "html"; //$NON-NLS-1$
		/// <summary>
		/// Time stamp, such as those created by the date/time control.
		/// </summary>
		public const String TIMESTAMP = "timestamp"; //$NON-NLS-1$
		/// <summary>
		/// Project area.
		/// </summary>
		public const String PROJECT_AREA = "projectArea"; //$NON-NLS-1$
		/// <summary>
		/// Team area.
		/// </summary>
		public const String TEAM_AREA = "teamArea"; //$NON-NLS-1$
		/// <summary>
		/// Process area.
		/// </summary>
		public const String PROCESS_AREA = "processArea"; //$NON-NLS-1$
		/// <summary>
		/// Category.
		/// </summary>
		public const String CATEGORY = "category"; //$NON-NLS-1$
		/// <summary>
		/// Priority.
		/// </summary>
		public const String PRIORITY = "priority"; //$NON-NLS-1$
		/// <summary>
		/// Plan item.
		/// </summary>
		public const String ITERATION = "interval"; //$NON-NLS-1$
		/// <summary>
		/// Contributor.
		/// </summary>
		public const String CONTRIBUTOR = "contributor"; //$NON-NLS-1$
		/// <summary>
		/// Numeric value with optional decimal mark and sign.
		/// </summary>
		public const String INTEGER = "integer"; //$NON-NLS-1$
		public const String FLOAT = "float"; //$NON-NLS-1$
		public const String DECIMAL = "decimal"; //$NON-NLS-1$
		/// <summary>
		/// Severity.
		/// </summary>
		public const String SEVERITY = "severity"; //$NON-NLS-1$
		/// <summary>
		/// Deliverable.
		/// </summary>
		public const String DELIVERABLE = "deliverable"; //$NON-NLS-1$
		/// <summary>
		/// Long.
		/// </summary>
		public const String LONG = "long"; //$NON-NLS-1$
		/// <summary>
		/// Boolean.
		/// </summary>
		public const String BOOLEAN = "boolean"; //$NON-NLS-1$
		/// <summary>
		/// Comments.
		/// </summary>
		public const String COMMENTS = "comments"; //$NON-NLS-1$
		/// <summary>
		/// Subscriptions.
		/// </summary>
		public const String SUBSCRIPTIONS = "subscriptions"; //$NON-NLS-1$
		/// <summary>
		/// Approval descriptors.
		/// </summary>
		public const String APPROVAL_DESCRIPTORS = "approvalDescriptors"; //$NON-NLS-1$
		/// <summary>
		/// Approvals.
		/// </summary>
		public const String APPROVALS = "approvals"; //$NON-NLS-1$
		/// <summary>
		/// Work Item.
		/// </summary>
		public const String WORK_ITEM = "workItem"; //$NON-NLS-1$
		/// <summary>
		/// Tag.
		/// </summary>
		public const String TAG = "tag"; //$NON-NLS-1$
		/// <summary>
		/// Type.
		/// </summary>
		public const String TYPE = "type"; //$NON-NLS-1$
		/// <summary>
		/// Custom Attribute.
		/// </summary>
		public const String CUSTOM_ATTRIBUTE = "customAttribute"; //$NON-NLS-1$
		/// <summary>
		/// Approval State.
		/// </summary>
		public const String APPROVAL_STATE = "approvalState"; //$NON-NLS-1$
		/// <summary>
		/// Approval Type.
		/// </summary>
		public const String APPROVAL_TYPE = "approvalType"; //$NON-NLS-1$
		/// <summary>
		/// Duration.
		/// </summary>
		public const String DURATION = "duration"; //$NON-NLS-1$
		/// <summary>
		/// Content.
		/// </summary>
		public const String CONTENT = "content"; //$NON-NLS-1$
		/// <summary>
		/// FileSize.
		/// </summary>
		public const String FILE_SIZE = "fileSize"; //$NON-NLS-1$
		/// <summary>
		/// Reference.
		/// </summary>
		public const String REFERENCE = "reference"; //$NON-NLS-1$
		/// <summary>
		/// Tags.
		/// </summary>
		public const String TAGS = "tags"; //$NON-NLS-1$
		/// <summary>
		/// Work item links.
		/// </summary>
		public const String WORK_ITEM_LIST = "workItemList"; //$NON-NLS-1$
		/// <summary>
		/// Contributors list.
		/// </summary>
		public const String CONTRIBUTOR_LIST = "contributorList"; //$NON-NLS-1$
		/// <summary>
		/// Process area list.
		/// </summary>
		public const String PROCESS_AREA_LIST = "processAreaList"; //$NON-NLS-1$
		/// <summary>
		/// Project area list.
		/// </summary>
		public const String PROJECT_AREA_LIST = "projectAreaList"; //$NON-NLS-1$
		/// <summary>
		/// Team area list.
		/// </summary>
		public const String TEAM_AREA_LIST = "teamAreaList"; //$NON-NLS-1$

		/// <summary>
		/// Wiki type definition, which is used for the SchemaHelper which defines wiki attributes
		/// which are not really existing in the database.
		/// </summary>
		public const String WIKI_TYPE = "wiki"; //$NON-NLS-1$

		/// <summary>
		/// List of the custom attributes.
		/// </summary>
		/// <seealso cref="List{String}"/>
		public static readonly List<String> CUSTOM_ATTRIBUTE_TYPES = new List<string> { SMALL_STRING, MEDIUM_STRING, LARGE_STRING, MEDIUM_HTML, LARGE_HTML, INTEGER, LONG, DECIMAL, BOOLEAN, TIMESTAMP, TAGS, DURATION };
	}
}
