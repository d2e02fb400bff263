/*
 * Wraps one change set with its repository, workspace and component, its creator, comment,
 * modification date, linked work items and optional sync DTO, and builds a web address for it.
 * Each public constructor checks its key arguments and then calls one private field setter, so
 * every field is assigned in a single place. The DTO-less overload of that setter passes null for
 * the sync DTO. The first constructor reads repository, workspace and component values from an
 * existing ComponentWrapper, while the string-based constructor builds a ComponentWrapper itself
 * when it has enough data. GetWrapperData and GetWebURI read the stored identifiers after
 * construction.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;
using ChangeSetSyncDTO = com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO;

namespace com.ibm.team.scm.common.wrappers
{
    /// <summary>
    /// Carries one work item's numeric id, summary, item id and location as plain settable values
    /// for a change set's WorkItems list.
    /// </summary>
    public class WorkItemDataInChangeset
    {
        public int Id { get; set; }
        public string Summary { get; set; }
        public string WorkItemItemId { get; set; }
        public string Location { get; set; }
    }

    public class OslcLinkDataInChangeet
    {
        
    }
    

    public class ChangeSetWrapper : Wrapper
    {
        private string changeSetId;
        private string changeSetComment;
        private string creatorName;
        private string creatorId;
        private string lastModificationDate;
        private ChangeSet changeSetItem;
        private string componentId;
        private string componentName;
        private string workspaceId;
        private string repositoryURL;
        private ChangeSetSyncDTO changeSetDTO;
        /// <summary>
        /// Holds the list reference passed to the constructor, not a copy, so later changes to that
        /// list are visible here; it is null if the caller passed null.
        /// </summary>
        public List<WorkItemDataInChangeset> WorkItems { get; private set; }

        private readonly ComponentWrapper componentWrapper;
        /// <summary>
        /// Requires a non-null componentWrapper and a non-empty change set id. Repository URL,
        /// workspace id, component id and name are read from componentWrapper rather than passed
        /// separately, and describingDTO may be null.
        /// </summary>
        public ChangeSetWrapper(ComponentWrapper componentWrapper, string changeSetId,
            string changeSetComment,
            string creatorId, string creatorName, string lastDateModified,
            ChangeSet changeSetItem, ChangeSetSyncDTO describingDTO, WrapperContext? context, List<WorkItemDataInChangeset> workItems)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            AssertNotNullOrEmpty("changeSetId", changeSetId);

            this.componentWrapper = componentWrapper;
            SetChangeSetWrapperFields(componentWrapper.RepositoryURL, componentWrapper.WorkspaceId, componentWrapper.ComponentId,
                componentWrapper.ComponentName, changeSetId, changeSetComment,
                creatorId, creatorName, lastDateModified, changeSetItem, describingDTO, context, workItems);

        }

        /// <summary>
        /// Same as the first constructor with no sync DTO, so ChangeSetDTO returns null for
        /// wrappers built this way.
        /// </summary>
        public ChangeSetWrapper(ComponentWrapper componentWrapper, string changeSetId, string changeSetComment,
            string creatorId, string creatorName, string lastDateModified, ChangeSet changeSetItem, WrapperContext context, List<WorkItemDataInChangeset> workItems)

        : this(componentWrapper, changeSetId, changeSetComment,
            creatorId, creatorName, lastDateModified, changeSetItem, null, context, workItems)
        {

        }


        public ChangeSetWrapper(string repositoryURL, string workspaceId,
            string componentId, string componentName, string changeSetId,
            string changeSetComment, string creatorId, string creatorName,
            string lastDateModified, ChangeSet changeSetItem, WrapperContext context, List<WorkItemDataInChangeset> workItems)
        {
            AssertNotNull("repositoryURL", repositoryURL);
            AssertNotNullOrEmpty("changeSetId", changeSetId);

            // Stays null unless both component id and name are non-empty. For example, a null
            // component name leaves ComponentWrapper null even though ComponentId is still stored
            // from the argument.
            componentWrapper = null;
            if (!string.IsNullOrEmpty(componentId) && !string.IsNullOrEmpty(componentName))
            {
                // The new ComponentWrapper gets this change set's workspace id and no describing
                // DTO; its own constructor requires the same non-null repository URL checked
                // above.
                componentWrapper = new ComponentWrapper(repositoryURL, componentId, componentName, workspaceId, null);
            }
            SetChangeSetWrapperFields(repositoryURL, workspaceId, componentId, componentName, changeSetId,
                changeSetComment, creatorId, creatorName, lastDateModified, changeSetItem, context, workItems);
        }

        private void SetChangeSetWrapperFields(string repositoryUri, string workspaceId, string compId,
            string compName, string changesetId, string changesetComment, string creatorId, string creatorName,
            string lastDateModified, ChangeSet changesetItem, WrapperContext? context, List<WorkItemDataInChangeset> workItems)
        {
            SetChangeSetWrapperFields(repositoryUri, workspaceId, compId, compName, changesetId, changesetComment, creatorId, creatorName,
                lastDateModified, changesetItem, null, context, workItems);
        }

        private void SetChangeSetWrapperFields(string repositoryUri, string workspaceId,
            string compId, string compName, string changesetId,
            string changesetComment, string creatorId, string creatorName,
            string lastDateModified, ChangeSet changesetItem,
            ChangeSetSyncDTO changeSetSyncDTO,
            WrapperContext? context, List<WorkItemDataInChangeset> workItems)
        {
            this.repositoryURL = repositoryUri;
            this.workspaceId = workspaceId;
            this.componentId = compId;
            this.componentName = compName;
            this.changeSetId = changesetId;
            this.changeSetComment = changesetComment;
            this.changeSetItem = changesetItem;
            // ContextHint is inherited from Wrapper and is set directly from the context argument,
            // which may be null.
            this.ContextHint = context;
            this.creatorId = creatorId;
            this.creatorName = creatorName;
            this.lastModificationDate = lastDateModified;
            this.changeSetDTO = changeSetSyncDTO;
            this.WorkItems = workItems;
        }
        /// <summary>
        /// Uses the change set comment as the display name and sets no TypeId.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                ItemId = ChangeSetId, Name = ChangeSetComment, RepoURL = RepositoryURL
            };
        }

        public override string RepositoryURL => repositoryURL;

        public string WorkspaceId => workspaceId;

        public string ComponentId => componentId;

        public string ChangeSetId => changeSetId;

        public string ChangeSetComment => changeSetComment;

        public string ComponentName => componentName;

        public string CreatorName => creatorName;

        public string CreatorId => creatorId;

        public string LastModificationDate => lastModificationDate;

        public ChangeSet ChangeSetItem => changeSetItem;

        public ComponentWrapper ComponentWrapper => componentWrapper;

        public ChangeSetSyncDTO ChangeSetDTO => changeSetDTO;

        private const string CS_URI_FRG = "resource/itemOid/com.ibm.team.scm.ChangeSet/{1}";
        private const string WS_PARM = "?Workspace={0}";
        private const string CS_URI1 = "{0}resource/itemOid/com.ibm.team.scm.ChangeSet/{1}";
        private const string CS_URI2 = "{0}/resource/itemOid/com.ibm.team.scm.ChangeSet/{1}";

        /// <summary>
        /// Joins the repository URL and change set id with exactly one slash, then adds the
        /// workspace query parameter when a workspace id is set. For example, repository URL base/
        /// with change set id X and workspace W gives base/resource/itemOid/…/X?Workspace=W. A
        /// repository URL of base without the slash gives the same address, because CS_URI2 inserts
        /// the slash.
        /// </summary>
        public string GetWebURI()
        {
            string csURI;
            if (RepositoryURL.EndsWith("/"))
            { 
                csURI = string.Format(CS_URI1, RepositoryURL, ChangeSetId); 
            }
            else
            {
                csURI = string.Format(CS_URI2, RepositoryURL, ChangeSetId);
            }

            // A null or empty workspace id leaves out the query parameter, so only the item
            // address is returned.
            if (!string.IsNullOrEmpty(this.workspaceId))
            {
                csURI = csURI + string.Format(WS_PARM, this.workspaceId);
            }

            return csURI;           
            
        }
    }
}
