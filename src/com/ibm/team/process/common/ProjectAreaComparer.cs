/*
 * Compares project-area working copies by item id together with repository URI, so hash-based
 * collections can deduplicate them across repositories.
 */
namespace com.ibm.team.process.common
{
    using System;
    using System.Collections.Generic;

    public class ProjectAreaComparer : EqualityComparer<ProjectAreaWorkingCopy>
    {
        // Equal if they have same UUID & Repository URI
        public override bool Equals(ProjectAreaWorkingCopy x, ProjectAreaWorkingCopy y)
        {
            // Both arguments need a non-null DTO, Parent and ConnectionInfo, because each is
            // dereferenced before comparing.
            return string.Equals(x.DTO.ItemId, y.DTO.ItemId) & string.Equals(x.Parent.ConnectionInfo.RepositoryURI, y.Parent.ConnectionInfo.RepositoryURI);
        }

        /// <summary>
        /// Hashes only the item id, so equal copies always share a hash. The same id in two
        /// repositories shares a bucket, but Equals still tells them apart. A missing DTO or id
        /// hashes to 0.
        /// </summary>
        public override int GetHashCode(ProjectAreaWorkingCopy obj)
        {
            return (obj.DTO == null || obj.DTO.ItemId == null) ? 0 : obj.DTO.ItemId.GetHashCode();
        }
    }
}
