/*
 * Adds tree placement and cycle data to a baseline working copy so it can sit in a hierarchy
 * beside component entries. Cycle flags and the ancestor path are read on demand from Handle,
 * which may hold a BaselineHierarchyDTO, or a BaselineDTO whose Hierarchy may be null. Any other
 * Handle, or none, yields false or null. Equality uses the baseline item id together with the
 * component id, and hashing uses the item id alone.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.common
{
    public class HierarchicalBaselineWorkingCopy : BaselineWorkingCopy, IHierarchicalWorkingCopy
    {
        /// <summary>
        ///     Whether this baseline is accessible (permitted) to the current user.
        /// </summary>
        private bool isAccessible = true;

        public string Name { get; set; }

        public string ComponentName { get; set; }
        public object Handle { get; set; }

        public List<IHierarchicalWorkingCopy> SubItems { get; set; }

        /// <summary>
        ///     Boolean to specify if the current component has nested components.
        /// </summary>
        public bool HasSubItems
        {
            // Both a null list and an empty list count as having no children.
            get { return SubItems != null && SubItems.Count > 0; }
        }

        public bool IsAccessible
        {
            get { return isAccessible; }
            set { isAccessible = value; }
        }

        public IHierarchicalWorkingCopy ParentItem { get; set; }

        public bool BranchContainsCycles
        {
            get
            {
                if (Handle != null)
                {
                    // A hierarchy DTO carries the flag directly, while a BaselineDTO needs its
                    // nested Hierarchy and has no cycle data when that is null; InCycle and
                    // AncestorPath follow the same pattern.
                    if (Handle is BaselineHierarchyDTO)
                    {
                        return (Handle as BaselineHierarchyDTO).BranchContainsCycles;
                    }
                    if (Handle is BaselineDTO)
                    {
                        if ((Handle as BaselineDTO).Hierarchy == null)
                        {
                            return false;
                        }
                        return (Handle as BaselineDTO).Hierarchy.BranchContainsCycles;
                    }
                }
                return false;
            }
        }

        public bool InCycle
        {
            get
            {
                if (Handle != null)
                {
                    if (Handle is BaselineHierarchyDTO)
                    {
                        return (Handle as BaselineHierarchyDTO).InCycle;
                    }
                    if (Handle is BaselineDTO)
                    {
                        if ((Handle as BaselineDTO).Hierarchy == null)
                        {
                            return false;
                        }
                        return (Handle as BaselineDTO).Hierarchy.InCycle;
                    }
                }
                return false;
            }
        }

        public string[] AncestorPath
        {
            get
            {
                if (Handle != null)
                {
                    if (Handle is BaselineHierarchyDTO)
                    {
                        return (Handle as BaselineHierarchyDTO).AncestorPath;
                    }
                    if (Handle is BaselineDTO)
                    {
                        if ((Handle as BaselineDTO).Hierarchy == null)
                        {
                            return null;
                        }
                        return (Handle as BaselineDTO).Hierarchy.AncestorPath;
                    }
                }
                // Null when neither handle type supplies hierarchy data.
                return null;
            }
        }

        /// <summary>
        ///     Used hashing in maps
        /// </summary>
        /// <param name="obj">Another baseline working copy</param>
        /// <returns>True, baselines are equal</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is HierarchicalBaselineWorkingCopy))
            {
                return false;
            }

            var entry = obj as HierarchicalBaselineWorkingCopy;
            // ItemId must be non-null, so an entry without one is unequal even to itself.
            // Component ids match when both are null or when they are equal, so the same baseline
            // id under two different component ids gives two distinct entries.
            var componentsEqual = (ItemId != null && ItemId.Equals(entry.ItemId)) &&
                                  ((ComponentId == null && entry.ComponentId == null) ||
                                   (ComponentId != null && ComponentId.Equals(entry.ComponentId)));
            return componentsEqual;
        }

        /// <summary>
        ///     Generates a hashcode based on the UUID of the baseline
        /// </summary>
        /// <returns>Hashcode as int</returns>
        public override int GetHashCode()
        {
            // Hashing on ItemId alone stays consistent with Equals, because equal entries always
            // share ItemId; without an ItemId the base hash is used.
            if (ItemId == null)
            {
                return base.GetHashCode();
            }
            return ItemId.GetHashCode();
        }
    }
}
