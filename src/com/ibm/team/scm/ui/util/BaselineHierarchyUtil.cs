/*
 * Turns baseline DTOs into trees of HierarchicalBaselineWorkingCopy objects and walks those trees.
 * A DTO with a Hierarchy is built depth-first, each node linked to its parent and given its
 * children as SubItems. A DTO without one becomes a single node. GetAllChildBaselines then
 * collects every descendant of a built node.
 */
namespace com.ibm.team.scm.ui.util
{
    using System.Collections.Generic;
    using System.Linq;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui.resources;

    /// <summary>
    /// This class is solely responsible for creating hierarchies of <see cref="HierarchicalBaselineWorkingCopy"/>s.
    /// </summary>
    public class BaselineHierarchyUtil
    {
        /// <summary>
        /// Creates a list of baseline hierarchies for a given set of baselines.
        /// </summary>
        /// <param name="repository">The repository connection.</param>
        /// <param name="baselineDtos">The <see cref="BaselineDTO"/> for this object.</param>
        /// <returns>A list of <see cref="HierarchicalBaselineWorkingCopy"/> objects.</returns>
        public static List<HierarchicalBaselineWorkingCopy> CreateBaselineHierarchy(ITeamRepository repository,
            BaselineDTO[] baselineDtos)
        {
            // A null input array gives an empty list; otherwise there is one root per DTO, in
            // input order.
            List<HierarchicalBaselineWorkingCopy> hierarchies = new List<HierarchicalBaselineWorkingCopy>();

            if (baselineDtos != null)
            {
                foreach (BaselineDTO baseline in baselineDtos)
                {
                    hierarchies.Add(CreateBaselineHierarchy(repository, baseline));
                }
            }

            return hierarchies;
        }

        /// <summary>
        /// Creates a baseline hierarchy, with all its baseline contributors, for a given <see cref="BaselineDTO"/>.
        /// </summary>
        /// <param name="repository">The repository connection.</param>
        /// <param name="baselineDto">The <see cref="BaselineDTO"/> for this stream.</param>
        public static HierarchicalBaselineWorkingCopy CreateBaselineHierarchy(ITeamRepository repository,
            BaselineDTO baselineDto)
        {
            // Without a hierarchy the result is a single node built from the BaselineDTO itself,
            // with no SubItems assigned and IsAccessible left at its default.
            if (baselineDto.Hierarchy != null)
            {
                return RecursivelyCreateBaselinesHierarchy(repository, baselineDto.Hierarchy);
            }
            return CreateWorkingCopyFromDto(repository, baselineDto);
        }

        /// <summary>
        /// Gets all child contributors for a given <see cref="HierarchicalBaselineWorkingCopy"/>.
        /// </summary>
        /// <param name="parent">The parent <see cref="HierarchicalBaselineWorkingCopy"/>.</param>
        /// <returns>The set of all child <see cref="HierarchicalBaselineWorkingCopy"/>s of the parent,
        /// or an empty list if the parent is not hierarchical.</returns>
        public static List<HierarchicalBaselineWorkingCopy> GetAllChildBaselines(HierarchicalBaselineWorkingCopy parent)
        {
            // The parent itself is never in the result.
            if (parent.HasSubItems)
            {
                List<HierarchicalBaselineWorkingCopy> children = new List<HierarchicalBaselineWorkingCopy>();
                GetAllChildBaselines(parent, children);
                return children;
            }

            return new List<HierarchicalBaselineWorkingCopy>(0);
        }

        /// <summary>
        /// Fills children in post-order, adding a sub item's descendants before the sub item
        /// itself. For A with children B and D, where B has child C, the list is C, B, D.
        /// </summary>
        private static void GetAllChildBaselines(HierarchicalBaselineWorkingCopy parent,
            List<HierarchicalBaselineWorkingCopy> children)
        {
            if (parent.HasSubItems)
            {
                foreach (IHierarchicalWorkingCopy subItem in parent.SubItems)
                {
                    if (subItem.HasSubItems)
                    {
                        GetAllChildBaselines(subItem as HierarchicalBaselineWorkingCopy, children);
                    }
                    children.Add(subItem as HierarchicalBaselineWorkingCopy);
                }
            }
        }

        /// <summary>
        /// Builds the node first so each child can point its ParentItem at it. SubItems is assigned
        /// only when there is at least one sub-baseline; otherwise it keeps whatever the new object
        /// had.
        /// </summary>
        private static HierarchicalBaselineWorkingCopy RecursivelyCreateBaselinesHierarchy(ITeamRepository repository,
            BaselineHierarchyDTO hierarchy)
        {
            HierarchicalBaselineWorkingCopy item = CreateWorkingCopyFromDto(repository, hierarchy);

            // Null and empty sub-baseline arrays are treated alike, and the node stays a leaf.
            if (hierarchy.Subbaselines != null && hierarchy.Subbaselines.Length > 0)
            {
                BaselineHierarchyDTO[] baselineArray = hierarchy.Subbaselines;
                // Process all child baselines
                List<HierarchicalBaselineWorkingCopy> childItemsList =
                    new List<HierarchicalBaselineWorkingCopy>(baselineArray.Length);
                foreach (BaselineHierarchyDTO childBaselineDto in baselineArray)
                {
                    HierarchicalBaselineWorkingCopy childItem =
                        RecursivelyCreateBaselinesHierarchy(repository, childBaselineDto);
                    childItem.ParentItem = item;
                    childItemsList.Add(childItem);
                }
                // Casts each child to the interface type so the list matches the element type of
                // SubItems.
                item.SubItems = childItemsList.Select(s => (IHierarchicalWorkingCopy) s).ToList();
            }

            return item;
        }

        private static HierarchicalBaselineWorkingCopy CreateWorkingCopyFromDto(ITeamRepository repository,
            BaselineHierarchyDTO hierarchyDto)
        {
            string name = hierarchyDto.Name;
            // An inaccessible baseline without a name gets a formatted placeholder built from its
            // ItemId; an accessible one with a null name keeps null.
            if (!hierarchyDto.Accessible && hierarchyDto.Name == null)
            {
                name = string.Format(SCMUILibraryResources.InaccessibleBaseline, hierarchyDto.ItemId);
            }
            var item = new HierarchicalBaselineWorkingCopy { Name = name };
            item.ComponentId = hierarchyDto.ComponentItemId;
            item.ComponentName = hierarchyDto.ComponentName;
            item.ItemId = hierarchyDto.ItemId;
            item.Id = hierarchyDto.Id.ToString();
            item.Handle = hierarchyDto;
            item.IsAccessible = hierarchyDto.Accessible;
            item.Repository = repository;
            return item;
        }
        /// <summary>
        /// Unlike the hierarchy overload, this one sets no IsAccessible value and applies no
        /// placeholder name, so a null Name stays null.
        /// </summary>
        private static HierarchicalBaselineWorkingCopy CreateWorkingCopyFromDto(ITeamRepository repository,
            BaselineDTO baselineDto)
        {
            var item = new HierarchicalBaselineWorkingCopy { Name = baselineDto.Name };
            item.ComponentId = baselineDto.ComponentItemId;
            item.ComponentName = baselineDto.ComponentName;
            item.ItemId = baselineDto.ItemId;
            item.Id = baselineDto.Id.ToString();
            item.Handle = baselineDto;
            item.Repository = repository;
            return item;
        }
    }
}
