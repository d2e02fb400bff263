/*
 * Wraps one of two baseline sources, a BaselineDTO or a BaselineHierarchyDTO, together with a
 * component id and name, and presents baseline id, item id, name and repository URL through one
 * set of getters. The first two constructors fill only the BaselineDTO and the third fills only
 * the hierarchy DTO. Each getter reads whichever source is present, checking the BaselineDTO
 * first.
 */
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.common
{
    public class BaselinedComponent
    {
        private BaselineDTO Baseline { get; set; }
        private BaselineHierarchyDTO HierarchyDto { get; set; }
        public string ComponentId { get; set; }
        public string ComponentName { get; set; }

        public BaselinedComponent(BaselineDTO baseline, Component component)
        {
            Baseline = baseline;
            // Id and name are read from the Component once here, so later changes to that
            // Component are not reflected.
            ComponentId = component.ItemId;
            ComponentName = component.Name;
        }

        public BaselinedComponent(BaselineDTO baseline, string componentId, string componentName)
        {
            Baseline = baseline;
            ComponentId = componentId;
            ComponentName = componentName;
        }

        public BaselinedComponent(BaselineHierarchyDTO baselineHierarchyDto)
        {
            HierarchyDto = baselineHierarchyDto;
            ComponentId = baselineHierarchyDto.ComponentItemId;
            ComponentName = baselineHierarchyDto.ComponentName;
        }

        /// <summary>
        /// Yields null when neither source is set; BaselineName and RepositoryUrl use the same
        /// fallback order.
        /// </summary>
        public string BaselineItemId
        {
            get
            {
                if (Baseline != null)
                {
                    return Baseline.ItemId;
                }
                if (HierarchyDto != null)
                {
                    return HierarchyDto.ItemId;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns 0 when neither source is set, for example when the first or second constructor
        /// received a null BaselineDTO.
        /// </summary>
        public int BaselineId
        {
            get
            {
                if (Baseline != null)
                {
                    return Baseline.Id;
                }
                if (HierarchyDto != null)
                {
                    return HierarchyDto.Id;
                }
                return 0;
            }
        }

        public string BaselineName
        {
            get
            {
                if (Baseline != null)
                {
                    return Baseline.Name;
                }
                if (HierarchyDto != null)
                {
                    return HierarchyDto.Name;
                }
                return null;
            }
        }

        public string RepositoryUrl
        {
            get
            {
                if (Baseline != null)
                {
                    return Baseline.RepositoryURL;
                }
                if (HierarchyDto != null)
                {
                    return HierarchyDto.RepositoryURL;
                }
                return null;
            }
        }
    }
}
