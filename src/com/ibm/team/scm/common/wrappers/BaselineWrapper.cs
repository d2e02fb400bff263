/*
 * Wraps one baseline as an immutable value for the foundation Wrapper framework. It records the
 * baseline's item id, optional number and name, the component, workspace and repository it belongs
 * to, and an optional Baseline item and describing DTO. CompositeName combines a baseline number
 * with the name, taking the number from the first of several sources that has one. GetWrapperData
 * exports the item id, name and repository URL, tagged with the baseline context type.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.common.wrappers 
{
    public class BaselineWrapper : Wrapper
    {
        private readonly string baselineItemId;
        private readonly int? baselineId;
        private readonly string name;
        private readonly Baseline baselineItem;
        private readonly Value describingDTO;
        
        private readonly string componentId;
        private readonly string componentName;
        private readonly string workspaceId;
        private readonly string repositoryURL;
        
        /// <summary>
        /// Copies the component, workspace and repository details from the component wrapper; only
        /// the wrapper, the item id and the name are checked here, and the copied values are not
        /// checked.
        /// </summary>
        public BaselineWrapper(ComponentWrapper componentWrapper, int? baselineId, string baselineItemId, string name, Baseline baselineItem, Value describingDTO)
        {
            Wrapper.AssertNotNull("componentWrapper", componentWrapper); 
            Wrapper.AssertNotNullOrEmpty("baselineItemId",  baselineItemId);
            Wrapper.AssertNotNull("name", name);
            
            this.componentId = componentWrapper.ComponentId;
            this.componentName = componentWrapper.ComponentName;
            this.workspaceId = componentWrapper.WorkspaceId;
            this.repositoryURL = componentWrapper.RepositoryURL;

            this.baselineItemId = baselineItemId;
            this.baselineId = baselineId;
            this.name = name; 
            this.baselineItem = baselineItem;
            this.describingDTO = describingDTO;
        }

        /// <summary>
        /// Also requires a non-empty repository URL and component id; componentName and workspaceId
        /// may be null.
        /// </summary>
        public BaselineWrapper(string baselineItemId, string repositoryURL, int? baselineId, string name, string componentId, string componentName, string workspaceId, Baseline baselineItem, Value describingDTO)
        {
            Wrapper.AssertNotNullOrEmpty("baselineItemId", baselineItemId);
            Wrapper.AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            Wrapper.AssertNotNullOrEmpty("componentId", componentId);
            Wrapper.AssertNotNull("name", name);

            this.componentId = componentId;
            this.componentName = componentName;
            this.workspaceId = workspaceId;
            this.repositoryURL = repositoryURL;

            this.baselineItemId = baselineItemId;
            this.baselineId = baselineId;
            this.name = name; 
            this.baselineItem = baselineItem;
            this.describingDTO = describingDTO;
        }

        /// <summary>
        /// Goes through the second constructor, so its repository URL and component id checks apply
        /// to the copy as well.
        /// </summary>
        public BaselineWrapper(BaselineWrapper wrapper) 
            : this(wrapper.baselineItemId, wrapper.repositoryURL, wrapper.baselineId, wrapper.name, wrapper.componentId, wrapper.componentName, wrapper.workspaceId, wrapper.baselineItem, wrapper.describingDTO)
        { }
        
        public override string RepositoryURL { get { return repositoryURL;} }
        public string WorkspaceId { get { return workspaceId; } }
        public string ComponentId { get { return componentId; } }
        public string BaselineItemId { get { return baselineItemId; } }
        public int? BaselineId { get { return baselineId; } }
        public string Name { get { return name; } }
        
        public string ComponentName { get { return componentName;} }

        public Baseline BaselineItem { get { return baselineItem; } }

        public Value DescribingDTO { get { return describingDTO; } }

        public string CompositeName { get { return GetCompositeName(this.GetBaselineNumber(), this.name); } }

        /// <summary>
        /// Example: number 3 and name "Initial" give "3:Initial"; with no number, the name is
        /// returned alone.
        /// </summary>
        public static string GetCompositeName(int? baselineId, string baselineName)
        {
            if (!baselineId.HasValue)
                return baselineName;
            return string.Format("{0}:{1}", baselineId, baselineName);
        }

        /// <summary>
        /// Takes the first available number in this order: the id passed to the constructor, the
        /// Baseline item's Id, then the Id of a BaselineDTO or the BaselineId of a BaselineSyncDTO
        /// describing value; returns null if none applies.
        /// </summary>
        private int? GetBaselineNumber()
        {
            int? nbaselineId = this.baselineId;
            if (nbaselineId != null)
                return nbaselineId.Value;
            if (this.baselineItem != null)
                return this.baselineItem.Id;
            if (this.describingDTO is BaselineDTO)
                return ((BaselineDTO)this.describingDTO).Id;
            if (this.describingDTO is BaselineSyncDTO)
                return ((BaselineSyncDTO)this.describingDTO).BaselineId;
            return null;
        }

        /// <summary>
        /// TypeId is BASELINE_CONTEXT, the same canonical spelling that
        /// ScmCommonConstants.MapContextTypeId returns for any casing of "baseline".
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            return new WrapperData() { ItemId = BaselineItemId, Name = Name, RepoURL = RepositoryURL, TypeId = ScmCommonConstants.BASELINE_CONTEXT};
        }
    }
}
