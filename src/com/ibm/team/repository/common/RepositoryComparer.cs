/*
 * Treats two repositories as equal when their connection-info URIs match under ordinal ignore-case
 * rules, and hashes with the same comparer so equal URIs land in the same bucket.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.repository.common
{
    public class RepositoryComparer : EqualityComparer<ITeamRepository>
    {
        public override bool Equals(ITeamRepository x, ITeamRepository y)
        {
            return x.ConnectionInfo.RepositoryURI.Equals(y.ConnectionInfo.RepositoryURI, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode(ITeamRepository obj)
        {
            string uri = obj.ConnectionInfo != null ? obj.ConnectionInfo.RepositoryURI : null;
            // A missing connection info or URI hashes to 0 instead of throwing.
            return uri == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(uri);
        }
    }
}
