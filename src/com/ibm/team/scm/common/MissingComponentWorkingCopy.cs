/*
 * Stands in the component hierarchy for a component known only from a ComponentHierarchyDTO, and
 * answers name, id, cycle, access and workspace questions from that DTO. It is always a leaf:
 * HasSubItems is false and SubItems is null. Two entries are equal when both item id and name
 * match.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class MissingComponentWorkingCopy : IHierarchicalComponentWorkingCopy
    {
        /// <summary>
        /// Every DTO-backed property dereferences this field, so the constructor must receive a
        /// non-null DTO.
        /// </summary>
        private readonly ComponentHierarchyDTO hierarchyDto;

        public string Name
        {
            get { return hierarchyDto.Name; }
        }

        public string DisplayName
        {
            // The display name is the plain DTO name, with no baseline, owner or visibility
            // decoration.
            get { return hierarchyDto.Name; }
        }

        public string ItemId
        {
            get { return hierarchyDto.ComponentItemId; }
        }

        public ITeamRepository Repository { get; private set; }

        public Workspace Parent { get; private set; }

        public bool BranchContainsCycles
        {
            get { return hierarchyDto.BranchContainsCycles; }
        }

        public bool IsAccessible
        {
            get { return hierarchyDto.Accessible; }
        }

        public bool InCycle
        {
            get { return hierarchyDto.InCycle; }
        }

        public bool InWorkspace
        {
            get { return hierarchyDto.InWorkspace; }
        }

        public string[] AncestorPath
        {
            get { return hierarchyDto.AncestorPath; }
        }

        public IHierarchicalWorkingCopy ParentItem { get; set; }

        public bool HasSubItems
        {
            get { return false; }
        }

        public List<IHierarchicalWorkingCopy> SubItems
        {
            get { return null; }
        }

        public MissingComponentWorkingCopy(ITeamRepository repository, Workspace workspace, ComponentHierarchyDTO hierarchyDto)
        {
            Repository = repository;
            Parent = workspace;
            this.hierarchyDto = hierarchyDto;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is MissingComponentWorkingCopy))
            {
                return false;
            }
            var entry = obj as MissingComponentWorkingCopy;
            // Names match when both are null or when they are equal; ItemId must be non-null,
            // since Equals is called on it.
            return ItemId.Equals(entry.ItemId) && ((Name == null && entry.Name == null) || (Name != null && entry.Name != null && Name.Equals(entry.Name)));
        }

        public override int GetHashCode()
        {
            // Hashing on ItemId alone agrees with Equals, because equal entries always share the
            // same ItemId.
            return ItemId.GetHashCode();
        }
    }
}
