/*
 * Builds navigation targets for work item and query pages. Project-scoped actions become
 * ProjectLocation objects carrying an action id and optional key=value parameters, while item
 * views and query runs become ResourceLocation objects addressed by namespace, type name and id.
 * The returned Location supplies the final Uri through WebURL or PublicWebURL. Project-based
 * methods take the repository from projectArea.Parent and the project name from
 * projectArea.DTO.Name, so projectArea must be non-null.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.workitem.common.resources;
using com.ibm.team.workitem.common.web.location;

namespace com.ibm.team.workitem.common.web
{
    /// <summary>
    /// Common navigation targets available as {@link com.ibm.team.workitem.common.web.location.Location locations} and/or
    /// as a {@link System.Uri}.
    /// </summary>
    public static class WorkItemWebUrl
    {
		public const string BASIC_AUTHENTICATION_TYPE = "Basic";
        public const string DEFAULT_WEB_URI = "https://jazz.net";

        // Mappings
        // web          : http://localhost:9443/ccm/web/projects/sampleproject
        // repository   : http://localhost:9443/ccm/jts/process/project-areas/_Jns6sBwyEd6PmPneTkLZ3Q
        // project area : http://localhost:9443/ccm/process/project-areas/_Jns6sBwyEd6PmPneTkLZ3Q
        // work item    : http://localhost:9443/ccm/resource/itemOid/com.ibm.team.workitem.WorkItem/7

        public const string ITEM_NAME_NS = "itemName";
        /// <summary>
        /// Item namespace segments placed between the resource prefix and the type name in a
        /// ResourceLocation path.
        /// </summary>
        public const string ITEM_PATH_NS = "itemPath";
        public const string ITEM_COL_NS = "itemCol";
        public const string ITEM_OID_NS = "itemOid";
        public const string VIRTUAL_NS = "virtual";
        public const string VIRTUAL_PATH_NS = "virtualPath";
        public const string VIRTUAL_COL_NS = "virtualCol";
        public const string CONTENT_NS = "content";
        
        public const string QUERY_TYPE_NAME = "com.ibm.team.workitem.query.QueryDescriptor";
        public const string WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem";

        public const string VIEW_WORK_ITEM = "com.ibm.team.workitem.viewWorkItem";
        public const string NEW_WORK_ITEM = "com.ibm.team.workitem.newWorkItem";
        public const string NEW_QUERY = "com.ibm.team.workitem.newQuery";
        public const string EDIT_QUERY = "com.ibm.team.workitem.editQuery";

		public static readonly String FORWARD_SLASH = WorkItemCommonResources.FORWARD_SLASH;
		public static readonly String BACKWARD_SLASH = WorkItemCommonResources.BACKWARD_SLASH;

		// querying
		public static Location GetCreateQueryWebUrl(ProjectAreaWorkingCopy projectArea, string timeStamp)
		{
			// A null or empty timeStamp yields no parameters at all; otherwise one tq parameter is
			// passed. For project "My Project" and timeStamp "123", the relative path becomes
			// web/projects/My%20Project#action=com.ibm.team.workitem.newQuery&tq=123.
			string timeStampDefinition = null;
			if (!String.IsNullOrEmpty(timeStamp))
				timeStampDefinition = "tq=" + timeStamp;
			return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name,
				NEW_QUERY, timeStampDefinition != null
							? new[] { timeStampDefinition }
							: null);
		}

		public static Location GetEditQueryWebUrl(String queryItemId, ProjectAreaWorkingCopy projectArea)
		{
			// Always sends exactly one id parameter, appended without escaping. A null queryItemId
			// therefore becomes a bare id=.
			string queryDefinition = "id=" + queryItemId;
			return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name,
				EDIT_QUERY, new[] { queryDefinition });
		}

		public static Location GetRunQueryWebUrl(String queryItemId, ITeamRepository repository)
		{
            // Query runs address the descriptor by object id, as
            // resource/itemOid/com.ibm.team.workitem.query.QueryDescriptor/ followed by
            // queryItemId, with no query string.
            return new ResourceLocation(repository, ITEM_OID_NS, QUERY_TYPE_NAME, queryItemId, null);
		}

		// work items
		public static Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea)
		{
			return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name, NEW_WORK_ITEM, null);
		}

		public static Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea, string typeId, string timeStamp)
		{
			// The type parameter is always present and comes first. The timestamp uses the key ts
			// here, unlike tq for new queries.
			string specificType = "type=" + typeId;
			string timeStampDefinition = null;
			if (!String.IsNullOrEmpty(timeStamp))
				timeStampDefinition = "ts=" + timeStamp;
			String[] parameters = timeStampDefinition != null
									? new[] { specificType, timeStampDefinition }
									: new[] { specificType };
			return new ProjectLocation(projectArea.Parent, projectArea.DTO.Name,
				NEW_WORK_ITEM, parameters);
		}

        public static ResourceLocation GetViewWorkItemWebUrl(String workItemID,  ITeamRepository repository)
        {
            // Looks the work item up in the name namespace; for example, id 7 gives
            // resource/itemName/com.ibm.team.workitem.WorkItem/7. The method below uses the
            // object-id namespace instead.
            return new ResourceLocation(repository, ITEM_NAME_NS, WORK_ITEM_TYPE_NAME, workItemID, null);
        }

        public static ResourceLocation GetViewWorkItemWebUrlFromItemID(String ItemID, ITeamRepository repository)
        {
            return new ResourceLocation(repository, ITEM_OID_NS, WORK_ITEM_TYPE_NAME, ItemID, null);
        }
    }
    

}
