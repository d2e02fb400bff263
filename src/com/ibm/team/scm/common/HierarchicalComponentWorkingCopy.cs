using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    /// <summary>
    ///     Represents a component as it needs to be displayed in the browse components dialog.
    /// </summary>
    public class HierarchicalComponentWorkingCopy : ComponentWorkingCopy, IHierarchicalComponentWorkingCopy
    {
        /// <summary>
        /// May be null; every flag read from it then reports false and AncestorPath reports null.
        /// </summary>
        private readonly ComponentHierarchyDTO hierarchyDto;

        public List<IHierarchicalWorkingCopy> SubItems { get; private set; }

        /// <summary>
        /// Settable link to another hierarchical component; nothing shown here reads it.
        /// </summary>
        public HierarchicalComponentWorkingCopy fHierarchy { get; set; }

        public IHierarchicalWorkingCopy ParentItem { get; set; }

        public bool BranchContainsCycles
        {
            get { return hierarchyDto != null && hierarchyDto.BranchContainsCycles; }
        }

        /// <summary>
        /// Unlike the baseline node, which starts accessible, a component with no hierarchy record
        /// reads as inaccessible.
        /// </summary>
        public bool IsAccessible
        {
            get { return hierarchyDto != null && hierarchyDto.Accessible; }
        }

        public bool InCycle
        {
            get { return hierarchyDto != null && hierarchyDto.InCycle; }
        }

        public bool InWorkspace
        {
            get { return hierarchyDto != null && hierarchyDto.InWorkspace; }
        }

        public string[] AncestorPath
        {
            get
            {
                if (hierarchyDto == null)
                {
                    return null;
                }
                return hierarchyDto.AncestorPath;
            }
        }

        public HierarchicalComponentWorkingCopy(string componentId, string componentName, Workspace workspace, ITeamRepository repository,
            string ownerId, int baselineId, string baselineName, bool isAtBaseline, SourceArtifactVisibility visibility,
            List<IHierarchicalComponentWorkingCopy> subComponents, ComponentHierarchyDTO hierarchyDto)
            : base(componentId, componentName, workspace, repository, ownerId, baselineId, baselineName, isAtBaseline, visibility)
        {
            // Copies into a new list of the wider interface type, so later changes to the caller's
            // list do not show here; a null input stays null, so HasSubItems is false.
            SubItems = subComponents == null ? null : subComponents.Select(s => (IHierarchicalWorkingCopy)s).ToList();
            this.hierarchyDto = hierarchyDto;
        }

        /// <summary>
        ///     Boolean to specify if the current component has nested components.
        /// </summary>
        public bool HasSubItems
        {
            get { return SubItems != null && SubItems.Count > 0; }
        }


        /// <summary>
        ///     Update some properties of the current component.
        /// </summary>
        /// <param name="masterCopy">The new set of values that will be used.</param>
        public void UpdatePropertiesUsingMasterCopy(ComponentWorkingCopy masterCopy)
        {
            // The owner id is copied without going through the Owner setter, so LongDisplayName
            // keeps its old owner text.
            OwnerId = masterCopy.OwnerId;
            // SetName rebuilds every display name, including the lock and baseline text.
            SetName(masterCopy.Name);
            SetVisibility(masterCopy.SourceArtifactVisibility);
        }

        /// <summary>
        ///     Compare this component with obj and return true if they are the same component including the baseline.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is HierarchicalComponentWorkingCopy))
            {
                return false;
            }
            var entry = obj as HierarchicalComponentWorkingCopy;
            // Identity is the component plus baseline id, so one component at two baselines gives
            // two entries; a null ItemId throws.
            return ItemId.Equals(entry.ItemId) && BaselineId == entry.BaselineId;
        }

        /// <summary>
        ///     Used in hash based collections like maps, to determine equality of two WC objects
        /// </summary>
        /// <returns>Hash of component</returns>
        public override int GetHashCode()
        {
            // Component id and baseline id together, as Equals uses them. Example: BaselineId 3
            // gives 21 times the id hash; 0 or below gives 7 times.
            return ((BaselineId > 0) ? 7 * BaselineId : 7) * ItemId.GetHashCode();
        }
    }
}
