/*
 * Compares team-area working copies by item id and repository URI, for use in hash-based
 * collections.
 */
namespace com.ibm.team.process.common
{
    using System;
    using System.Collections.Generic;

    public class TeamAreaComparer : EqualityComparer<TeamAreaWorkingCopy>
    {
        // Equal if they have same UUID & Repository URI
        public override bool Equals(TeamAreaWorkingCopy x, TeamAreaWorkingCopy y)
        {
            // Both copies need a Repository with ConnectionInfo, because both URIs are read before
            // comparing.
            return string.Equals(x.ItemId, y.ItemId) & string.Equals(x.Repository.ConnectionInfo.RepositoryURI, y.Repository.ConnectionInfo.RepositoryURI);
        }

        public override int GetHashCode(TeamAreaWorkingCopy obj)
        {
            // Hashes the item id alone, which stays consistent with Equals. A null id hashes to 0.
            return obj.ItemId == null ? 0 : obj.ItemId.GetHashCode();
        }
    }
}
